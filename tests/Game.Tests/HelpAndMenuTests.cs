/*
 * Checks the help screen's page turning, the in-game menu opened with Escape, and the pause screen
 * shown while the window has no focus. BootInScene registers a bare scene, a hand-built
 * ingame_menu whose buttons are stored in s_menu, a yes/no dialog, placeholder options and help
 * levels, and an empty main_menu level. It then selects a test profile and loads the scene, and
 * each test drops that profile in finally. The tests compare UI.Top with level names to see which
 * screen is in front, and PopTop closes the front screen of App.screenStack.
 */
using System;
using UnityEngine;
using Xunit;

public class HelpAndMenuTests
{
	static IngameMenuScreen s_menu;

	/// <summary>
	/// Builds a level whose only object carries a plain Screen, enough for it to be pushed and
	/// popped.
	/// </summary>
	static (string, Action) Bare(string name)
	{
		return (name, () => { new GameObject(name).AddComponent<Screen>(); });
	}

	static void BootInScene()
	{
		Host.Boot(
			("05_house_inside", () => { new GameObject("05_house_inside").AddComponent<Scene>(); }),
			("ingame_menu", () =>
			{
				GameObject root = new GameObject("ingame_menu");
				s_menu = root.AddComponent<IngameMenuScreen>();
				s_menu.m_fade = UI.Fade(root.transform);
				s_menu.m_btnContinue = UI.Button("continue", root.transform, 512, 500);
				s_menu.m_btnOptions = UI.Button("options", root.transform, 512, 440);
				s_menu.m_btnHelp = UI.Button("help", root.transform, 512, 380);
				s_menu.m_btnMainMenu = UI.Button("main_menu", root.transform, 512, 320);
			}),
			UI.YesNo(), Bare("options"), Bare("help"), ("main_menu", () => { new GameObject("main_menu"); }));
		UI.UseProfile("test_h5_menu");
		App.LoadLevel("05_house_inside");
		Host.Step(2);
	}

	static void PopTop()
	{
		App.screenStack.Pop(App.screenStack.Top());
		// Waits 0.5 s so the closing screen is gone before the next menu button is clicked.
		Host.Wait(0.5f);
	}

	[Fact]
	public void HelpPagesTurnForwardAndBack()
	{
		Button left = null, right = null;
		TextMesh text = null;
		Host.Boot(("help", () =>
		{
			GameObject root = new GameObject("help");
			Help help = root.AddComponent<Help>();
			EngineHost.SetField(help, "m_fade", UI.Fade(root.transform));
			EngineHost.SetField(help, "m_btnClose", UI.Button("close", root.transform, 900, 700));
			EngineHost.SetField(help, "m_textMesh", text = UI.Text("text", root.transform));
			EngineHost.SetField(help, "m_btnLeft", left = UI.Button("left", root.transform, 300, 100));
			EngineHost.SetField(help, "m_btnRight", right = UI.Button("right", root.transform, 700, 100));
			// With 3 pages, left is disabled on page 1, and right is disabled after two clicks
			// bring the screen to page 3.
			EngineHost.SetField(help, "m_pageCount", 3);
		}));
		App.LoadScreen("help");
		Host.Step(2);
		Assert.StartsWith("Explore the places", text.text);
		Assert.False(left.enabled);

		Host.Click(right);
		Host.Click(right);
		// Two clicks are made before waiting, so both page turns must take effect for the page-3
		// text to show.
		Host.Wait(0.3f);
		Assert.StartsWith("In a search scene", text.text);
		Assert.False(right.enabled);
		Host.Click(left);
		Host.Wait(0.3f);
		Assert.StartsWith("Pick up items", text.text);

		// Help was loaded on its own with LoadScreen, so closing it with Escape leaves no screen
		// in front.
		Host.Key(KeyCode.Escape);
		Assert.Null(UI.Top());
	}

	[Fact]
	public void EscapeInASceneOpensTheMenuWhoseButtonsLeadOnAndTheMainMenuAfterItsQuestion()
	{
		BootInScene();
		try
		{
			// The cursor override is cleared while the menu is open and comes back when Continue
			// returns to the scene.
			App.OverrideCursor(Cursor.Type.Hand);
			Host.Key(KeyCode.Escape);
			Assert.Equal("ingame_menu", UI.Top());
			Assert.Null(App.overridenCursor);
			Host.Click(s_menu.m_btnContinue);
			Assert.Equal("05_house_inside", UI.Top());
			Assert.Equal(Cursor.Type.Hand, App.overridenCursor);
			// Waits for the menu to close before Escape opens it again.
			Host.Wait(0.5f);

			Host.Key(KeyCode.Escape);
			Host.Click(s_menu.m_btnOptions);
			Host.Step();
			Assert.Equal("options", UI.Top());
			PopTop();
			Host.Click(s_menu.m_btnHelp);
			Host.Step();
			Assert.Equal("help", UI.Top());
			PopTop();

			Host.Click(s_menu.m_btnMainMenu);
			Host.Step();
			Assert.Equal("Do you want to leave to the main menu?", UI.s_question.text);
			// Yes on the question loads main_menu as a level rather than pushing a screen.
			Host.Click(UI.s_yes);
			Host.Step();
			Assert.Equal("main_menu", Application.loadedLevelName);
		}
		finally
		{
			UI.DropProfiles("test_h5_menu");
		}
	}

	[Fact]
	public void AMenuAnsweredNoStaysAndEscapeClosesIt()
	{
		BootInScene();
		try
		{
			Host.Key(KeyCode.Escape);
			Host.Click(s_menu.m_btnMainMenu);
			Host.Step();
			// No closes only the question: the menu stays in front and the level does not change.
			Host.Click(UI.s_no);
			Assert.Equal("ingame_menu", UI.Top());
			Assert.Equal("05_house_inside", Application.loadedLevelName);

			// A second Escape closes the menu itself, bringing the scene back to the front.
			Host.Key(KeyCode.Escape);
			Assert.Equal("05_house_inside", UI.Top());
		}
		finally
		{
			UI.DropProfiles("test_h5_menu");
		}
	}

	[Fact]
	public void TheGamePausesWhileTheWindowHasNoFocus()
	{
		Host.Boot(("05_house_inside", () => { new GameObject("05_house_inside").AddComponent<Scene>(); }),
			("pause", () => { new GameObject("pause").AddComponent<PauseScreen>(); }));
		UI.UseProfile("test_h5_pause");
		try
		{
			App.LoadLevel("05_house_inside");
			Host.Step(2);
			// Losing focus pushes the pause screen within two frames, and PauseScreen.instance is
			// the screen on top.
			EngineHost.SetFocus(false);
			Host.Step(2);
			Assert.Equal("pause", UI.Top());
			Assert.Same(App.screenStack.Top(), PauseScreen.instance);

			EngineHost.SetFocus(true);
			Host.Step();
			// Regaining focus takes one frame to remove the pause screen and clear its instance.
			Assert.Null(PauseScreen.instance);
			Assert.Equal("05_house_inside", UI.Top());
		}
		finally
		{
			UI.DropProfiles("test_h5_pause");
		}
	}
}
