/*
 * Drives the options screen that Boot builds: four sliders and two check boxes set on an
 * OptionsScreen kept in s_screen, plus apply and cancel buttons and a message dialog. Drag moves a
 * slider in hand-like steps. The tests check that changes take effect at once, that Apply saves
 * them into the test profile, and that Escape restores the values from opening. They also check
 * that full screen can't be left on a 1024×768 display. Each test drops its test profile in a
 * finally block.
 */
using UnityEngine;
using Xunit;

public class OptionsScreenTests
{
	/// <summary>
	/// Set by the scene builder each time the options level is built, so it points at the latest
	/// screen.
	/// </summary>
	static OptionsScreen s_screen;

	static ScrollBar Slider(string name, Transform parent, float y)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(512, y, -10);
		ScrollBar scroll = go.AddComponent<ScrollBar>();
		scroll.bar = Host.Sprite<Sprite>("bar", go.transform, 0, 0, 0, 200, 10);
		// The track is 200 wide and centred on the slider object, and the knob starts at -100, its
		// left end.
		scroll.slider = Host.Sprite<Sprite>("slider", go.transform, -100, 0, -1, 20, 20);
		return scroll;
	}

	static CheckBox Box(string name, Transform parent, float x)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, 300, -10);
		CheckBox box = go.AddComponent<CheckBox>();
		box.box = Host.Sprite<Sprite>("box", go.transform, 0, 0, 0, 20, 20);
		box.check = Host.Sprite<Sprite>("check", go.transform, 0, 0, -1, 20, 20);
		return box;
	}

	static void Boot()
	{
		Host.Boot(("options", () =>
		{
			GameObject root = new GameObject("options");
			s_screen = root.AddComponent<OptionsScreen>();
			s_screen.m_fade = UI.Fade(root.transform);
			s_screen.m_btnApply = UI.Button("apply", root.transform, 412, 150);
			s_screen.m_btnCancel = UI.Button("cancel", root.transform, 612, 150);
			s_screen.musicScroll = Slider("music", root.transform, 500);
			s_screen.soundScroll = Slider("sound", root.transform, 450);
			s_screen.ambientScroll = Slider("ambient", root.transform, 400);
			s_screen.voiceScroll = Slider("voice", root.transform, 350);
			s_screen.fullScreenBox = Box("fullscreen", root.transform, 422);
			s_screen.customCursorBox = Box("cursor", root.transform, 615);
		}), UI.Message());
	}

	/// <summary>
	/// Drags the slider sideways by dx, a few pixels a frame as a hand does.
	/// </summary>
	static void Drag(ScrollBar scroll, float dx)
	{
		Vector3 p = scroll.slider.transform.position;
		EngineHost.SetMousePosition(new Vector2(p.x, p.y));
		Host.Step();
		EngineHost.SetMouseButton(0, true);
		Host.Step();
		// Each of the ten frames moves a tenth of dx, so a drag of 60 passes 6, 12, … 60 pixels.
		for (int i = 1; i <= 10; i++)
		{
			EngineHost.SetMousePosition(new Vector2(p.x + dx * i / 10, p.y));
			Host.Step();
		}
		EngineHost.SetMouseButton(0, false);
		Host.Step();
	}

	[Fact]
	public void SlidersAndBoxesTakeEffectAtOnceAndApplySavesThem()
	{
		Boot();
		UI.UseProfile("test_h5_options");
		try
		{
			App.LoadScreen("options");
			Host.Step(2);
			// The sliders rest at the left end of their tracks; the profile's volume of 0.5 centres them.
			Assert.Equal(0f, s_screen.musicScroll.slider.transform.localPosition.x);
			// On a 200-pixel track, one pixel is 1/200 of volume. From 0.5 at the centre, +60
			// gives 0.8, -60 gives 0.2, +40 gives 0.7 and -40 gives 0.3.
			Drag(s_screen.musicScroll, 60);
			Drag(s_screen.soundScroll, -60);
			Drag(s_screen.ambientScroll, 40);
			Drag(s_screen.voiceScroll, -40);
			Assert.Equal(0.8f, AudioSystem.MusicVolume, 3);
			Assert.Equal(0.2f, AudioSystem.SoundVolume, 3);
			Assert.Equal(0.7f, AudioSystem.InternoiseVolume, 3);
			Assert.Equal(0.3f, AudioSystem.VoiceVolume, 3);
			// Each box click takes effect at once: full screen goes off and the system cursor goes
			// on.
			Host.Click(s_screen.fullScreenBox.box);
			Host.Click(s_screen.customCursorBox.box);
			Assert.False(UnityEngine.Screen.fullScreen);
			Assert.True(App.useSystemCursor);

			// Apply closes the screen and writes the profile; reading the file into a fresh
			// Profile shows what was saved.
			Host.Click(s_screen.m_btnApply);
			Assert.Null(UI.Top());
			Profile saved = new Profile();
			Assert.True(saved.Load(UI.SaveFile("test_h5_options")));
			Assert.Equal(0.8f, saved.options.musicVolume, 3);
			Assert.Equal(0.3f, saved.options.voiceVolume, 3);
			Assert.False(saved.options.fullScreen);
			Assert.False(saved.options.customCursor);
		}
		finally
		{
			UI.DropProfiles("test_h5_options");
		}
	}

	[Fact]
	public void EscapePutsBackWhatWasThereOnOpening()
	{
		Boot();
		UI.UseProfile("test_h5_options");
		try
		{
			App.LoadScreen("options");
			Host.Step(2);
			Drag(s_screen.soundScroll, 60);
			Host.Click(s_screen.customCursorBox.box);
			// A window mode changed outside the screen shows in its box.
			UnityEngine.Screen.fullScreen = false;
			Host.Step();
			Assert.False(s_screen.fullScreenBox.Value);

			// Escape brings back the values from opening, even for a setting changed outside the
			// screen, so full screen comes back on.
			Host.Key(KeyCode.Escape);
			Assert.Null(UI.Top());
			Assert.Equal(0.5f, AudioSystem.SoundVolume);
			Assert.Equal(0.5f, Profiles.current.options.soundVolume);
			Assert.False(App.useSystemCursor);
			Assert.True(UnityEngine.Screen.fullScreen);
		}
		finally
		{
			UI.DropProfiles("test_h5_options");
		}
	}

	[Fact]
	public void OnADisplayNoLargerThanTheGameFullScreenStays()
	{
		Boot();
		UI.UseProfile("test_h5_options");
		Resolution display = UnityEngine.Screen.currentResolution;
		try
		{
			// A display of exactly 1024×768 counts as no larger than the game; the real resolution
			// is put back in finally.
			UnityEngine.Screen.currentResolution = new Resolution { width = 1024, height = 768 };
			App.LoadScreen("options");
			Host.Step(2);
			Assert.True(UnityEngine.Screen.fullScreen);
			Host.Click(s_screen.fullScreenBox.box);
			Host.Step();
			Assert.Equal("message_dialog", UI.Top());
			Assert.Equal(Localization.GetString("fullscreen_change_forbidden"), UI.s_message.text);
			Assert.True(s_screen.fullScreenBox.Value);
			Assert.True(UnityEngine.Screen.fullScreen);
		}
		finally
		{
			UnityEngine.Screen.currentResolution = display;
			UI.DropProfiles("test_h5_options");
		}
	}
}
