/*
 * Builds the dialogs and screens the tests need in code, each builder handed to Host.Boot as a
 * name and an action, and checks that dialogs show their text, call back with the answer and leave
 * the screen stack as they found it. UI keeps the most recently built parts in static fields so
 * assertions can reach them, and adds and removes the profiles a test plays with. Each test boots
 * first, then opens a level or dialog, steps frames and clicks.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Parts of the screens and the dialogs as their scenes hold them, and the profiles the screen
/// tests play with.
/// </summary>
public static class UI
{
	/// <summary>
	/// Set each time a builder below runs, so they hold the parts of the most recently built
	/// dialog.
	/// </summary>
	public static Button s_yes, s_no, s_messageOk;
	public static TextMesh s_question, s_message;

	public static TextMesh Text(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.AddComponent<MeshRenderer>();
		return go.AddComponent<TextMesh>();
	}

	public static Button Button(string name, Transform parent, float x, float y)
	{
		return Host.Sprite<Button>(name, parent, x, y, -10);
	}

	public static ColorPlane Fade(Transform parent)
	{
		// Covers the whole 1024 by 768 area around its centre at 512, 384, at depth 0, while the
		// buttons sit at -10.
		return Host.Sprite<ColorPlane>("fade", parent, 512, 384, 0, 1024, 768);
	}

	public static (string, Action) Message()
	{
		return ("message_dialog", () =>
		{
			GameObject root = new GameObject("message_dialog");
			MessageDialog dialog = root.AddComponent<MessageDialog>();
			dialog.m_fade = Fade(root.transform);
			dialog.m_textMesh = s_message = Text("text", root.transform);
			dialog.m_btnOk = s_messageOk = Button("ok", root.transform, 512, 250);
		});
	}

	public static (string, Action) YesNo()
	{
		return ("yesno_dialog", () =>
		{
			GameObject root = new GameObject("yesno_dialog");
			YesNoDialog dialog = root.AddComponent<YesNoDialog>();
			dialog.m_fade = Fade(root.transform);
			dialog.m_textMesh = s_question = Text("text", root.transform);
			dialog.m_btnOk = s_yes = Button("yes", root.transform, 412, 250);
			dialog.m_btnCancel = s_no = Button("no", root.transform, 612, 250);
		});
	}

	public static string Top()
	{
		Screen top = App.screenStack.Top();
		return top != null ? top.name : null;
	}

	/// <summary>
	/// A fresh profile made the current one and applied.
	/// </summary>
	public static void UseProfile(string name)
	{
		Profiles.AddProfile(name, true);
		Profiles.SetCurrent(name);
		Profiles.ApplyCurrent();
	}

	public static string SaveFile(string name)
	{
		return Path.Combine(Profiles.GetSavePath(), name + ".xml");
	}

	/// <summary>
	/// Removes each profile and deletes its save file; tests call it in finally so that a failing
	/// test leaves neither behind.
	/// </summary>
	public static void DropProfiles(params string[] names)
	{
		foreach (string name in names)
		{
			Profiles.Remove(name);
			File.Delete(SaveFile(name));
		}
	}
}

public class DialogTests
{
	[Fact]
	public void DialogsShowTheirTextAndCallBackWithTheAnswer()
	{
		Host.Boot(UI.Message(), UI.YesNo());
		// The 12 is the character size that the next assertions read back from the text mesh.
		MessageDialog.DoShow("message_dialog", "Saved.", null, 12);
		Host.Step(2);
		Assert.Equal("Saved.", UI.s_message.text);
		Assert.Equal(12, UI.s_message.characterSize);
		Host.Click(UI.s_messageOk);

		bool? answer = null;
		RequestDialog<bool>.DoShow("yesno_dialog", (d) => { answer = d.result; }, "Leave?");
		Host.Step(2);
		Assert.Equal("Leave?", UI.s_question.text);
		Host.Click(UI.s_no);
		Assert.False(answer);
		Host.Wait(0.5f);

		RequestDialog<bool>.DoShow("yesno_dialog", (d) => { answer = d.result; }, "Leave?");
		Host.Step(2);
		Host.Click(UI.s_yes);
		Assert.True(answer);
		// No level was loaded in this test, so once the dialog closes the stack is empty.
		Assert.Null(UI.Top());
	}

	[Fact]
	public void APuzzlesHelpButtonShowsItsHelpTextUntilTheWindowIsClosed()
	{
		MinigamePanel panel = null;
		InfoWindowScreen window = null;
		Host.Boot(
			("04_mg_snake", () =>
			{
				new GameObject("04_mg_snake").AddComponent<Screen>();
				GameObject go = new GameObject("minigame_panel");
				panel = go.AddComponent<MinigamePanel>();
				panel.m_helpButton = UI.Button("help", go.transform, 900, 100);
				panel.m_skipButton = UI.Button("skip", go.transform, 800, 100);
				panel.m_skipLightSmall = Host.Sprite<Sprite>("light", go.transform, 800, 150, -10);
			}),
			("info_window", () =>
			{
				GameObject root = new GameObject("info_window");
				window = root.AddComponent<InfoWindowScreen>();
				window.m_fade = UI.Fade(root.transform);
				window.m_content = UI.Text("content", root.transform);
				window.m_closeButton = UI.Button("close", root.transform, 512, 250);
			}));
		UI.UseProfile("test_h5_help");
		try
		{
			App.LoadLevel("04_mg_snake");
			Host.Step(2);
			MinigamePanel.Show();
			Host.Click(panel.m_helpButton);
			Host.Step();
			Assert.Equal("info_window", UI.Top());
			Assert.Equal("Drag the chain through every free cell of the board.", window.m_content.text.TrimEnd());
			// The help button stays disabled while its window is open and is enabled again when
			// the window closes.
			Assert.False(panel.m_helpButton.enabled);

			Host.Click(window.m_closeButton);
			Assert.Equal("04_mg_snake", UI.Top());
			Assert.True(panel.m_helpButton.enabled);
		}
		finally
		{
			UI.DropProfiles("test_h5_help");
		}
	}
}
