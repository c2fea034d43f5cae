/*
 * Drives the extras screen through the test host. Boot registers a main menu, an outro movie level
 * and a hand-built extras level; that level's build action wires its buttons, labels, lock sprites
 * and four sound panels into the Extras component kept in s_extras. Tests reach the screen through
 * OpenFromTheMenu, which loads the main menu and clicks its extras button. The music test writes
 * temporary wave files under the resources path for the panels to play, then deletes them in
 * finally, along with their folder if it is left empty. A last test checks TabControll selection
 * and removal on its own level.
 */
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

public class ExtrasTests
{
	/// <summary>
	/// Assigned inside the extras level's build action, so it refers to the Extras built by the
	/// latest load of that level.
	/// </summary>
	static Extras s_extras;

	static LocalizedText Label(string name, Transform parent)
	{
		TextMesh text = UI.Text(name, parent);
		// The LocalizedText goes on the same object as the TextMesh that UI.Text made, so the test
		// can read back the Text that Extras sets.
		return text.gameObject.AddComponent<LocalizedText>();
	}

	static void Boot()
	{
		Host.Boot(("main_menu", () => new GameObject("main_menu").AddComponent<MainMenu>()),
			MovieTests.Movie<Scene_178_outro>("178_outro"), ("extras", () =>
		{
			GameObject root = new GameObject("extras");
			Transform t = root.transform;
			s_extras = root.AddComponent<Extras>();
			s_extras.m_menuButton = UI.Button("menu", t, 100, 50);
			s_extras.m_musicButton = UI.Button("music", t, 200, 700);
			s_extras.m_wallButton = UI.Button("wall", t, 400, 700);
			s_extras.m_scrsrvButton = UI.Button("scrsrv", t, 600, 700);
			s_extras.m_conceptButton = UI.Button("concept", t, 800, 700);
			s_extras.m_extraPlayButton = UI.Button("play", t, 900, 50);
			s_extras.m_extraText = Label("extra_text", t);
			s_extras.m_winText = Label("win_text", t);
			// The panels hang under a child named musicAndNotes, because PanelButton looks buttons
			// up by the path musicAndNotes/SoundPanelN/name.
			GameObject music = new GameObject("musicAndNotes");
			music.transform.parent = t;
			// Builds panels 1 to 4 at x = 200 * i, so each lock sits under the extra button of the
			// same column: i = 2 gives x = 400, the wall button's x.
			for (int i = 1; i < 5; i++)
			{
				Host.Sprite<Sprite>("lock" + i, t, 200 * i, 650, -20);
				GameObject panel = new GameObject("SoundPanel" + i);
				panel.transform.parent = music.transform;
				UI.Button("buttonPlay", panel.transform, 200 * i, 500);
				UI.Button("buttonStopMusic", panel.transform, 200 * i, 400);
				UI.Button("buttonShowNotes", panel.transform, 200 * i, 300);
				Sprite note = Host.Sprite<Sprite>("note", panel.transform, 200 * i, 200, -10);
				// The save button is a child of the note sprite, placed 50 units below it.
				UI.Button("buttonSaveNote", note.transform, 0, -50);
			}
		}));
	}

	static Button PanelButton(string path)
	{
		// Throws if the path is missing, so a renamed panel or button fails the test at the
		// lookup.
		return s_extras.transform.FindChild("musicAndNotes/" + path).GetComponent<Button>();
	}

	/// <summary>
	/// A one-second wave at the resources path; the game ships no music.
	/// </summary>
	static string WriteTrack(string path)
	{
		// The name keeps its folders and gets .wav appended, so music/mayak_killer_1 becomes
		// music/mayak_killer_1.wav under the resources path.
		string file = Path.Combine(EngineHost.resourcesPath, path + ".wav");
		// Creates the music folder when it does not exist; the test's finally removes it again
		// only if nothing else is in it.
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		using (BinaryWriter w = new BinaryWriter(File.Create(file)))
		{
			w.Write(Encoding.ASCII.GetBytes("RIFF"));
			// The RIFF size counts everything after this field: 4 bytes of WAVE, 24 of the fmt
			// chunk and 8 of the data header make 36, plus the 100 data bytes.
			w.Write(36 + 100);
			w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
			// A 16-byte fmt chunk follows: format 1 (PCM), then 1 channel.
			w.Write(16);
			w.Write((short)1);
			w.Write((short)1);
			// A sample rate of 100 and a byte rate of 100, with a block align of 1 and 8 bits per
			// sample, make each byte one sample, so the 100 data bytes last one second.
			w.Write(100);
			w.Write(100);
			w.Write((short)1);
			w.Write((short)8);
			w.Write(Encoding.ASCII.GetBytes("data"));
			w.Write(100);
			w.Write(new byte[100]);
		}
		return file;
	}

	static AudioSource Music()
	{
		// Returns the first AudioSource on AudioSystem that has a clip, or null when none does.
		foreach (AudioSource source in GameObject.Find("AudioSystem").GetComponents<AudioSource>())
			if (source && source.clip != null)
				return source;
		return null;
	}

	static void OpenFromTheMenu()
	{
		App.LoadLevel("main_menu");
		Host.Step(2);
		Host.Click(GameObject.Find("button_extras").GetComponent<Button>());
		Host.Step(2);
	}

	[Fact]
	public void ExtrasStayLockedUntilTheBonusChapterEndsThenTheMusicPanelsPlayAndStop()
	{
		// The tracks are written before Boot, so they exist before any panel can be clicked.
		string[] tracks = { WriteTrack("music/mayak_killer_1"), WriteTrack("music/mayak_killer_2") };
		Boot();
		UI.UseProfile("test_h5_extras");
		try
		{
			OpenFromTheMenu();
			// Before the outro has played, the first lock shows and the music button is hidden,
			// but the extra play button is already visible.
			Assert.True(s_extras.GetObject<Sprite>("lock1").visible);
			Assert.False(s_extras.m_musicButton.visible);
			Assert.True(s_extras.m_extraPlayButton.visible);

			// Playing the outro level is what unlocks the extras; reopening the screen afterwards
			// shows the music button and the new title.
			App.LoadLevel("178_outro");
			Host.Step(2);
			OpenFromTheMenu();
			Assert.False(s_extras.GetObject<Sprite>("lock1").visible);
			Assert.True(s_extras.m_musicButton.visible);
			Assert.Equal("Music and notes", s_extras.m_winText.Text);

			// Play hides its own button and Stop shows it again; Music finds the playing source
			// each time, so the last check sees panel 2's clip on whichever source holds it.
			Host.Click(PanelButton("SoundPanel1/buttonPlay"));
			Assert.Equal("mayak_killer_1", Music().clip.name);
			Assert.True(Music().isPlaying);
			Assert.False(PanelButton("SoundPanel1/buttonPlay").visible);
			Host.Click(PanelButton("SoundPanel1/buttonStopMusic"));
			Assert.False(Music().isPlaying);
			Assert.True(PanelButton("SoundPanel1/buttonPlay").visible);
			Host.Click(PanelButton("SoundPanel2/buttonPlay"));
			Assert.Equal("mayak_killer_2", Music().clip.name);
			Assert.True(Music().isPlaying);
		}
		finally
		{
			UI.DropProfiles("test_h5_extras");
			foreach (string track in tracks)
				File.Delete(track);
			string folder = Path.GetDirectoryName(tracks[0]);
			// The folder is removed only when both tracks were its last entries, so files placed
			// there by other means survive.
			if (Directory.GetFileSystemEntries(folder).Length == 0)
				Directory.Delete(folder);
		}
	}

	[Fact]
	public void BackReturnsToTheOneMainMenu()
	{
		Boot();
		UI.UseProfile("test_h5_extras_back");
		try
		{
			OpenFromTheMenu();
			Host.Click(s_extras.m_menuButton);
			// Host.Wait steps whole frames of 1/30 s, giving the back transition time to finish
			// before the counts are checked.
			Host.Wait(0.6f);
			Assert.Single(Object.FindObjectsOfType(typeof(MainMenu)));
			Assert.Empty(Object.FindObjectsOfType(typeof(Extras)));
			Assert.IsType<MainMenu>(App.screenStack.Top());
		}
		finally
		{
			UI.DropProfiles("test_h5_extras_back");
		}
	}

	[Fact]
	public void ATabButtonShowsItsPageOnce()
	{
		TabControll tabs = null;
		Host.Boot(("tabs", () =>
		{
			tabs = new GameObject("tabs").AddComponent<TabControll>();
			for (int i = 0; i < 2; i++)
			{
				GameObject go = new GameObject("tab" + i);
				go.transform.parent = tabs.transform;
				TabPage tab = go.AddComponent<TabPage>();
				// m_button and m_page are set through EngineHost.SetField, since the test cannot
				// assign them directly.
				EngineHost.SetField(tab, "m_button", UI.Button("button", go.transform, 200 + 200 * i, 700));
				GameContainer page = new GameObject("page").AddComponent<GameContainer>();
				page.transform.parent = go.transform;
				Host.Sprite<Sprite>("picture", page.transform, 512, 384, -10);
				EngineHost.SetField(tab, "m_page", page);
			}
		}));
		Application.LoadLevel("tabs");
		Host.Step(2);
		TabPage first = tabs.GetTabPage(0), second = tabs.GetTabPage(1);
		int selected = 0;
		// The handler is added after the level has loaded, so the initial selection of tab 0 is
		// not counted.
		tabs.onSelecting += (page) => { selected++; };
		Assert.True(first.page.GetObject<Sprite>().visible);
		Assert.False(second.page.GetObject<Sprite>().visible);

		Host.Click(second.button);
		// A second click on the tab that is already selected must not raise onSelecting again, so
		// the count stays at 1.
		Host.Click(second.button);
		Assert.Equal(1, selected);
		Assert.Same(second, tabs.SelectedTab);
		Assert.True(second.page.GetObject<Sprite>().visible);

		// Removing a tab that is not selected leaves the selection unchanged.
		tabs.Remove(first);
		Assert.Same(second, tabs.SelectedTab);
	}
}
