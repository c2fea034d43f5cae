/*
 * Checks startup and the main menu. The first frame loads the text tables and the profiles and
 * applies the current profile's volumes, New Game resets a profile, and Continue returns to its
 * last level. Each test first writes a profile from a reset engine, then boots a fresh engine that
 * reads it back, and removes the profile in finally.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class StartTests
{
	static (string, System.Action) Level(string name)
	{
		return (name, () => new GameObject(name));
	}

	static (string, System.Action) Menu()
	{
		return ("main_menu", () => new GameObject("main_menu").AddComponent<MainMenu>());
	}

	static void SaveProfile(string name, System.Action<Profile> setUp)
	{
		// The reset comes before loading, so the profile is added to a clean list and then written
		// out by Save for the later boot to find.
		EngineHost.Reset();
		Profiles.Load();
		Profiles.AddProfile(name, true);
		Profiles.SetCurrent(name);
		// setUp runs while the new profile is current, so GameState.Set, Tools.Add and the journal
		// page in the second test are stored in that profile.
		setUp(Profiles.current);
		Profiles.Save();
	}

	[Fact]
	public void TheFirstFrameLoadsTheTablesAndTheProfilesAndAppliesTheCurrentOne()
	{
		SaveProfile("test_boot", (p) => { p.options.musicVolume = 0.3f; p.options.voiceVolume = 0.7f; });
		try
		{
			// Setting the volume to 1 first means the asserted 0.3 can only come from the saved
			// profile.
			AudioSystem.MusicVolume = 1;
			Host.Boot();

			Assert.Equal("Well done!", Localization.GetString("well_done"));
			Assert.Equal("test_boot", Profiles.current.name);
			Assert.Equal(0.3f, AudioSystem.MusicVolume);
			Assert.Equal(0.7f, AudioSystem.VoiceVolume);
		}
		finally
		{
			Profiles.Remove("test_boot");
		}
	}

	[Fact]
	public void NewGameStoresTheGameTypeAndStartsTheIntroWithOnlyTheCompletionFlagsKept()
	{
		SaveProfile("test_new_game", (p) =>
		{
			GameState.Set("07_gate_open");
			GameState.Set("STANDART_GAME_HAS_COMPLETE");
			GameState.Set("COLLECTORS_GAME_HAS_COMPLETE");
			Tools.Add("01_key");
			Tools.Add("01_stone");
			p.journal.AddPage("page_01");
		});
		try
		{
			Host.Boot(Menu(), Level("00_intro"));
			App.LoadLevel("main_menu");
			Host.Step(2);
			// Continue is hidden for this profile, whose last level was never set.
			Assert.False(GameObject.Find("button_continue").GetComponent<Button>().visible);

			Host.Click(GameObject.Find("button_new_expert").GetComponent<Button>());
			Host.Step();
			Assert.Equal("00_intro", Application.loadedLevelName);
			Assert.Equal(GameType.Expert, Profiles.current.options.gameType);
			Assert.Equal("00_intro", Profiles.current.lastLevel);
			// The keys are sorted so the order is fixed. Of the three saved flags only the two
			// completion flags survive, and 07_gate_open is cleared.
			Assert.Equal(new[] { "COLLECTORS_GAME_HAS_COMPLETE", "STANDART_GAME_HAS_COMPLETE" },
				new SortedSet<string>(Profiles.current.states.Keys));
			Assert.Empty(Profiles.current.GetTools());
			Assert.Equal(0, Profiles.current.journal.PagesCount);
		}
		finally
		{
			Profiles.Remove("test_new_game");
		}
	}

	[Fact]
	public void ContinueGoesToTheLastLevel()
	{
		SaveProfile("test_continue", (p) => { p.lastLevel = "05_house_inside"; });
		try
		{
			Host.Boot(Menu(), Level("05_house_inside"));
			App.LoadLevel("main_menu");
			Host.Step(2);

			Host.Click(GameObject.Find("button_continue").GetComponent<Button>());
			Host.Step();
			Assert.Equal("05_house_inside", Application.loadedLevelName);
		}
		finally
		{
			Profiles.Remove("test_continue");
		}
	}
}
