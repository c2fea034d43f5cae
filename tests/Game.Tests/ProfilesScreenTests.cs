/*
 * Drives the profile screen and the new-profile dialog through simulated typing, keys, clicks and
 * frames, and checks the labels, the current profile, the notifications and the save files on
 * disk. Boot registers two screens built by hand along with the message and yes/no dialogs. Each
 * test boots, acts, and then in finally drops the profiles it named so that later tests start
 * without them.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ProfilesScreenTests
{
	/// <summary>
	/// These are set by the builder lambdas when Host loads each screen, so they stay null until
	/// the first load and then point at the newest instance.
	/// </summary>
	static ProfilesScreen s_screen;
	static NewProfileScreen s_newProfile;

	static void Boot()
	{
		Host.Boot(
			("profiles", () =>
			{
				GameObject root = new GameObject("profiles");
				s_screen = root.AddComponent<ProfilesScreen>();
				s_screen.m_btnNew = UI.Button("new", root.transform, 300, 100);
				s_screen.m_btnDelete = UI.Button("delete", root.transform, 500, 100);
				s_screen.m_btnOk = UI.Button("ok", root.transform, 700, 100);
				// There are six text zones stacked 60 apart going down: zone 0 sits at y 700 and
				// zone 5 at y 400. The second test fills all six.
				for (int i = 0; i < 6; i++)
					Host.Sprite<Sprite>("textZone" + i, root.transform, 512, 700 - 60 * i, -10, 300, 50);
			}),
			("newProfile", () =>
			{
				GameObject root = new GameObject("newProfile");
				s_newProfile = root.AddComponent<NewProfileScreen>();
				s_newProfile.m_fade = UI.Fade(root.transform);
				s_newProfile.m_btnOk = UI.Button("ok", root.transform, 412, 250);
				s_newProfile.m_btnCancel = UI.Button("cancel", root.transform, 612, 250);
				GameObject edit = new GameObject("edit");
				edit.transform.parent = root.transform;
				s_newProfile.m_textEdit = edit.AddComponent<TextEdit>();
				s_newProfile.m_textEdit.editField = Host.Sprite<Sprite>("field", edit.transform, 512, 350, -10, 300, 40);
			}),
			UI.Message(), UI.YesNo());
	}

	static Sprite Zone(int index)
	{
		return s_screen.GetObject<Sprite>("textZone" + index);
	}

	/// <summary>
	/// This returns null when the zone holds no TextMesh, and the second test reads that as an
	/// empty slot.
	/// </summary>
	static string Label(int zone)
	{
		TextMesh label = Zone(zone).GetObject<TextMesh>();
		return label != null ? label.text : null;
	}

	/// <summary>
	/// Types the name in the open dialog and presses its OK, then lets the dialog go.
	/// </summary>
	static void Enter(string name)
	{
		EngineHost.TypeText(name);
		Host.Step();
		Host.Click(s_newProfile.m_btnOk);
		Host.Wait(0.5f);
	}

	[Fact]
	public void APlayerCreatesChoosesAndDeletesProfiles()
	{
		// The tests assert exact counts, so each notification must fire once per event and not
		// once per frame or per key.
		int chosen = 0, lastDeleted = 0;
		Action<Notification> onChosen = (n) => { chosen++; }, onLastDeleted = (n) => { lastDeleted++; };
		NotificationCenter.AddObserver("ProfileChoosed", onChosen);
		NotificationCenter.AddObserver("LastProfileDelete", onLastDeleted);
		Boot();
		try
		{
			App.LoadScreen("profiles");
			Host.Step(3);
			// With no profile a name must be given: Cancel takes no clicks.
			Assert.Equal("newProfile", UI.Top());
			Assert.False(s_newProfile.m_btnCancel.enabled);
			EngineHost.TypeText("Ann 1!");
			Host.Step();
			// The test types "Ann 1!" but later expects the label "Ann 1", so the "!" must not
			// reach the stored name.
			Host.Key(KeyCode.Return);
			// A second Return while the dialog goes gives no second answer.
			Host.Key(KeyCode.Return);
			Assert.Equal("profiles", UI.Top());
			Host.Wait(0.5f);
			Host.Click(s_screen.m_btnNew);
			Host.Step();
			Enter("Bob");
			// Labels here follow creation order: Ann 1 was entered first, then Bob.
			Assert.Equal("Ann 1", Label(0));
			Assert.Equal("Bob", Label(1));

			Host.Click(Zone(0));
			Host.Click(s_screen.m_btnOk);
			Assert.Equal("Ann 1", Profiles.current.name);
			Assert.Equal(1, chosen);
			Assert.True(File.Exists(UI.SaveFile("Ann 1")) && File.Exists(UI.SaveFile("Bob")));
			// After OK on a chosen profile, no screen is left on top.
			Assert.Null(UI.Top());
			Host.Wait(0.5f);

			// Deleting asks first; the next profile becomes the current one, and deleting the last
			// one asks for a new name.
			App.LoadScreen("profiles");
			Host.Step(2);
			Host.Click(s_screen.m_btnDelete);
			Host.Step();
			Assert.Equal("Do you want to delete this profile?", UI.s_question.text);
			Host.Click(UI.s_yes);
			// The file is already gone right after Yes, before any further frame.
			Assert.False(File.Exists(UI.SaveFile("Ann 1")));
			Assert.Equal("Bob", Profiles.current.name);
			Assert.Equal("Bob", Label(0));
			Host.Wait(0.5f);
			Host.Click(s_screen.m_btnDelete);
			Host.Step();
			Host.Click(UI.s_yes);
			Host.Step();
			// Deleting the last profile leaves no current one, fires LastProfileDelete once and
			// reopens the dialog with Cancel disabled again.
			Assert.Null(Profiles.current);
			Assert.Equal(1, lastDeleted);
			Assert.Equal("newProfile", UI.Top());
			Assert.False(s_newProfile.m_btnCancel.enabled);
		}
		finally
		{
			// These run in finally, so a failed assertion still unhooks the counters from the
			// shared notification center.
			NotificationCenter.RemoveObserver(onChosen);
			NotificationCenter.RemoveObserver(onLastDeleted);
			UI.DropProfiles("Ann 1", "Bob");
		}
	}

	[Fact]
	public void ATakenNameOrAFullListIsRefusedWithItsMessageAndADeclinedDeleteKeepsTheProfile()
	{
		Boot();
		// Only five of the six names are added directly; the dialog adds P6, which fills the sixth
		// zone.
		string[] names = { "Ann 1", "P2", "P3", "P4", "P5", "P6" };
		try
		{
			for (int i = 0; i < 5; i++)
				Profiles.AddProfile(names[i], false);
			App.LoadScreen("profiles");
			Host.Step(2);
			Host.Click(s_screen.m_btnNew);
			Host.Step();
			// "ANN 1" is refused against "Ann 1", so the taken-name check ignores case.
			Enter("ANN 1");
			Assert.Equal("message_dialog", UI.Top());
			Assert.Equal("This name is taken. Please choose another one.", UI.s_message.text);
			Assert.Null(Label(5));
			Host.Click(UI.s_messageOk);
			Host.Wait(0.5f);

			Host.Click(s_screen.m_btnNew);
			Host.Step();
			Enter("P6");
			Assert.Equal("P6", Label(5));
			// With six profiles listed, New shows the no-room message instead of the dialog.
			Host.Click(s_screen.m_btnNew);
			Host.Step();
			Assert.Equal("There is no room for another player. Delete a profile first.", UI.s_message.text);
			Host.Click(UI.s_messageOk);
			Host.Wait(0.5f);

			Host.Click(s_screen.m_btnDelete);
			Host.Step();
			Host.Click(UI.s_no);
			Assert.Equal("P6", Label(5));
			Assert.Contains("P6", Profiles.GetProfileNames());
		}
		finally
		{
			// All six names are dropped, including P6, which may not have been made if the test
			// failed early.
			UI.DropProfiles(names);
		}
	}
}
