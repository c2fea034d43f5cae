/*
 * Drives the tutorial on the shore level: each test boots the shore with the levels and screens it
 * needs, loads 01_shore, clicks through dialogs and portals, and ends the shore in a finally
 * block. In the adventure game the first visit asks a yes/no question. Yes opens the tutorial
 * window, while no clears the tutorial flag and the question is not asked again. While a tutorial
 * step is active, the forward portal keeps the player on the shore until the tutorial is skipped.
 */
using UnityEngine;
using Xunit;

public class TutorialTests
{
	/// <summary>
	/// Clicks the centre of the named object's collider bounds, so the object must exist and carry
	/// a Collider.
	/// </summary>
	static void Click(string name)
	{
		Vector3 p = GameObject.Find(name).GetComponent<Collider>().bounds.center;
		Host.Click(p.x, p.y);
	}

	static string Top()
	{
		return App.screenStack.Top().name;
	}

	[Fact]
	public void TheShoreOffersTheTutorialWhoseFirstStepLetsOnlyTheHiddenObjectsBeClicked()
	{
		Shore.Boot(GameType.ADVENTURE, Shore.Level("01_shore_ho"), Shore.Level("02_stairway"), ("tool_found_screen", SceneBuilder.ToolFoundScreen));
		try
		{
			App.LoadLevel("01_shore");
			Host.Step(2);
			Host.Wait(0.6f);
			Assert.Equal("yesno_dialog", Top());
			Assert.Equal(Localization.GetString("want_tutorial"), Shore.s_question.text);

			Host.Click(Shore.s_yes);
			Host.Wait(0.6f);
			TutorialWindow window = Tutorial.GetCurrent();
			Assert.True(window.window.visible);
			Assert.Equal(Localization.GetString("ho_sparkles", "tutorial"), window.text.text);
			Assert.Equal(Localization.GetString("ho_click", "tutorial"), window.actionText.text);

			// The window hides over the journal, and is back on the shore though a found tool was
			// shown between.
			EngineHost.RegisterPrefab("journal/story_page_1", () => new GameObject("story_page_1"));
			GameState.Set("t_Journal");
			App.LoadScreen("journal");
			Host.Wait(1);
			ToolFoundScreen.Show(Tools.Add("02_cork"));
			SceneBuilder.TakeFoundTool();
			Host.Click(Shore.s_journal.m_btnClose);
			Host.Wait(1.5f);
			Assert.True(window.window.visible);

			// During the hidden-object step the forward portal leaves the level unchanged, while
			// the hidden-object portal loads 01_shore_ho.
			Click("portal_forward");
			Host.Step();
			Assert.Equal("01_shore", Application.loadedLevelName);
			Click("portal_ho");
			Host.Step();
			Assert.Equal("01_shore_ho", Application.loadedLevelName);
		}
		finally
		{
			Shore.End();
		}
	}

	[Fact]
	public void BackFromTheHiddenObjectsWithTheStoneTheKeyZoomIsShownUntilTheTutorialIsSkipped()
	{
		Shore.Boot(GameType.ADVENTURE, Shore.Level("02_stairway"));
		try
		{
			// With these flags set and the stone owned, loading the shore shows the zoom step in
			// the tutorial window.
			foreach (string key in new[] { "ask_tutorial", "t_need_tutorial", "t_HOInfo", "01_shore_ho_visited" })
				GameState.Set(key);
			Tools.Add("01_stone");
			App.LoadLevel("01_shore");
			Host.Step(2);
			Host.Wait(1);
			TutorialWindow window = Tutorial.GetCurrent();
			Assert.Equal(Localization.GetString("you_can_zoom", "tutorial"), window.text.text);
			Click("portal_forward");
			Assert.Equal("01_shore", Application.loadedLevelName);

			Click("btn_skipTutorial");
			Assert.False(GameState.Has("t_need_tutorial"));
			Assert.True(GameState.Has("t_tutorial_closed"));
			Host.Wait(1.5f);
			Assert.False(window.window.visible);
			Click("portal_forward");
			Host.Step();
			Assert.Equal("02_stairway", Application.loadedLevelName);
		}
		finally
		{
			Shore.End();
		}
	}

	/// <summary>
	/// Only the easier game asks, and only once whatever the answer.
	/// </summary>
	[Fact]
	public void TheTutorialIsOfferedOnceAndOnlyInTheEasierGame()
	{
		// Each game type boots and ends its own shore, and the continue in the Expert case still
		// runs the finally block.
		foreach (int gameType in new[] { GameType.Expert, GameType.ADVENTURE })
		{
			Shore.Boot(gameType, Shore.Level("02_stairway"));
			try
			{
				App.LoadLevel("01_shore");
				Host.Step(2);
				Host.Wait(0.6f);
				if (gameType == GameType.Expert)
				{
					Assert.Equal("01_shore", Top());
					continue;
				}
				Host.Click(Shore.s_no);
				Host.Wait(1);
				Assert.False(GameState.Has("t_need_tutorial"));
				Assert.False(Tutorial.GetCurrent().window.visible);

				// A second load after answering no must go straight to the shore without the
				// question.
				App.LoadLevel("01_shore");
				Host.Step(2);
				Host.Wait(0.6f);
				Assert.Equal("01_shore", Top());
				Click("portal_forward");
				Host.Step();
				Assert.Equal("02_stairway", Application.loadedLevelName);
			}
			finally
			{
				Shore.End();
			}
		}
	}
}
