/*
 * Tests of the journal screen, run through the engine host: each test boots a game, registers the
 * page prefabs, loads a level and opens the diary, then clicks the journal's buttons and checks
 * which pages exist by object name. Tests started with Shore.Boot call Shore.End in finally, so
 * the next test does not inherit their state. The last test only checks that a JournalPicture
 * passes its texture to its renderer's material.
 */
using UnityEngine;
using Xunit;

public class JournalTests
{
	/// <summary>
	/// Registers one prefab per story id under "journal/", plus the goals prefab that every journal
	/// needs; the instances carry the "(Clone)" suffix that the asserts look for.
	/// </summary>
	static void Pages(params string[] ids)
	{
		foreach (string id in ids)
			EngineHost.RegisterPrefab("journal/" + id, () => new GameObject(id));
		EngineHost.RegisterPrefab("journal/goals", () => new GameObject("goals"));
	}

	static bool Shown(string name)
	{
		// GameObject.Find returns only active objects, so a hidden page counts as not shown.
		return GameObject.Find(name) != null;
	}

	[Fact]
	public void TheDiaryOpensTheJournalWithTheShoresPageAndItsGoalsLeft()
	{
		Shore.Boot(GameType.Expert);
		try
		{
			Pages("story_page_1");
			Tools.Add("01_stone").state = Tool.State.PLACED;
			App.LoadLevel("01_shore");
			// Two frames pass so that the level's objects have started before the diary is used.
			Host.Step(2);

			Shore.OpenDiary();
			Assert.Equal("journal", App.screenStack.Top().name);
			Assert.True(Shown("story_page_1(Clone)"));

			// The goals tab replaces the story page, and only the second goals page of chapter 1
			// is present.
			Host.Click(Shore.s_journal.m_btnGoals);
			Assert.False(Shown("story_page_1(Clone)"));
			Assert.True(Shown("goals_page_1_1"));
			Assert.False(Shown("goals_page_1_0"));

			Host.Click(Shore.s_journal.m_btnClose);
			// The 0.6 seconds cover the screen's closing; after that the level is back on top and
			// the goals page is destroyed.
			Host.Wait(0.6f);
			Assert.Equal("01_shore", App.screenStack.Top().name);
			Assert.False(Shown("goals(Clone)"));
		}
		finally
		{
			Shore.End();
		}
	}

	/// <summary>
	/// The diary opens nothing while the journal is empty; a journal of goals only has no story
	/// tab; the newest page shows first, and the arrows stop at the first and the last page. The
	/// level is entered twice, so the panel met first is gone when the pages come.
	/// </summary>
	[Fact]
	public void TheJournalOpensOnTheNewestPageAndTheArrowsStopAtTheEnds()
	{
		Shore.Boot(GameType.Expert, ("05_house", () => { new GameObject("05_house").AddComponent<QuestScene>(); Shore.Panel(); }));
		try
		{
			Pages("story_page_1", "story_page_2", "story_page_3");
			App.LoadLevel("05_house");
			Host.Step(2);
			App.LoadLevel("05_house");
			Host.Step(2);
			Shore.OpenDiary();
			// While the journal is empty, opening the diary leaves the level on top.
			Assert.Equal("05_house", App.screenStack.Top().name);

			Journal journal = Profiles.current.journal;
			journal.GoalsAdd("goals_page_1_1");
			Host.Wait(1);
			Shore.OpenDiary();
			Assert.True(Shown("goals_page_1_1"));
			Assert.False(Shore.s_journal.m_btnStory.enabled);
			Host.Key(KeyCode.Escape);
			Host.Wait(0.6f);

			journal.AddPage("story_page_1");
			journal.AddPage("story_page_2");
			journal.AddPage("story_page_3");
			// Opened as a screen directly, this time without going through the diary.
			App.LoadScreen("journal");
			Host.Step(2);
			Assert.True(Shown("story_page_3(Clone)"));
			Assert.False(Shore.s_journal.m_btnNext.enabled);
			Host.Click(Shore.s_journal.m_btnPrev);
			Host.Click(Shore.s_journal.m_btnPrev);
			Assert.True(Shown("story_page_1(Clone)"));
			Assert.False(Shore.s_journal.m_btnPrev.enabled);
			Host.Click(Shore.s_journal.m_btnNext);
			Assert.True(Shown("story_page_2(Clone)"));
			Host.Click(Shore.s_journal.m_btnClose);
			Host.Wait(0.6f);

			// Reopening shows page 2, the page that was last viewed, not the newest page.
			App.LoadScreen("journal");
			Host.Step(2);
			Assert.True(Shown("story_page_2(Clone)"));

			// The last page, shown, is taken out: the one before it shows next time.
			Host.Click(Shore.s_journal.m_btnNext);
			Host.Click(Shore.s_journal.m_btnClose);
			Host.Wait(0.6f);
			journal.RemovePage("story_page_3");
			App.LoadScreen("journal");
			Host.Step(2);
			Assert.True(Shown("story_page_2(Clone)"));
		}
		finally
		{
			Shore.End();
		}
	}

	[Fact]
	public void TheTutorialsJournalStepHoldsTheJournalUntilItIsClickedAway()
	{
		Shore.Boot(GameType.Expert);
		try
		{
			Pages("story_page_1");
			GameState.Set("t_need_tutorial");
			App.LoadLevel("01_shore");
			Host.Step(2);
			Shore.OpenDiary();
			TutorialWindow window = Tutorial.GetCurrent();
			Assert.True(window.window.visible);
			Assert.Equal(Localization.GetString("journal", "tutorial"), window.text.text);

			// While the tutorial step is showing, this click does not switch tabs; once the window
			// has hidden after 1.5 seconds, the second click does.
			Host.Click(Shore.s_journal.m_btnGoals);
			Assert.True(Shown("story_page_1(Clone)"));
			Host.Wait(1.5f);
			Assert.False(window.window.visible);
			Host.Click(Shore.s_journal.m_btnGoals);
			Assert.True(Shown("goals_page_1_1"));
		}
		finally
		{
			Shore.End();
		}
	}

	[Fact]
	public void AJournalPictureDrawsTheTextureItIsGiven()
	{
		Host.Boot();
		JournalPicture picture = new GameObject("picture").AddComponent<JournalPicture>();
		Texture dot = (Texture)Resources.Load("journal/Textures/dot");
		picture.Texture = dot;
		Assert.Same(dot, picture.renderer.sharedMaterial.mainTexture);
	}
}
