/*
 * Checks the profile store on disk: adding, removing and reloading profiles while the current one
 * stays current. It also checks that saved game progress reads back after Load, and that a
 * hand-edited save is deleted and listed as corrupt. Each test resets the engine host first and
 * removes its test profiles in finally. SaveFile gives the XML path a profile is written to.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class ProfileTests
{
	static string SaveFile(string name)
	{
		return Path.Combine(Profiles.GetSavePath(), name + ".xml");
	}

	[Fact]
	public void SavedProfilesLoadBackWithTheCurrentOne()
	{
		EngineHost.Reset();
		try
		{
			Assert.True(Profiles.AddProfile("test_first", false));
			Assert.True(Profiles.AddProfile("test_second", true));
			Assert.Equal("test_second", Profiles.current.name);
			// Adding a name that already exists returns false and changes nothing.
			Assert.False(Profiles.AddProfile("test_second", false));
			// A profile before the current one goes: the current one stays current.
			Profiles.Remove("test_first");
			Assert.Equal("test_second", Profiles.current.name);
			Assert.True(Profiles.AddProfile("test_first", false));
			Profiles.Save();

			Assert.True(Profiles.Load());
			Assert.Equal("test_second", Profiles.current.name);
			Assert.True(Profiles.current.isCurrent);
			Assert.Contains("test_first", Profiles.GetProfileNames());

			Profiles.Remove("test_first");
			// Removing a profile also deletes its save file.
			Assert.False(File.Exists(SaveFile("test_first")));
			Assert.DoesNotContain("test_first", Profiles.GetProfileNames());
		}
		finally
		{
			Profiles.Remove("test_first");
			Profiles.Remove("test_second");
		}
	}

	[Fact]
	public void ProgressOfTheCurrentProfileSurvivesSaveAndLoad()
	{
		EngineHost.Reset();
		try
		{
			Profiles.AddProfile("test_progress", true);
			Profiles.SetCurrent("test_progress");
			// Goals are kept while the journal has no story page yet.
			Profiles.current.journal.GoalsAdd("goals_page_1_1");
			Profiles.Save();
			Assert.True(Profiles.Load());
			Assert.Equal(1, Profiles.current.journal.GoalsCount);

			GameState.Set("02_door_open", true);
			GameState.Set("hint_cooldown", 12.5f);
			GameState.Set("last_note", "note_a");
			Tools.Add("01_stone").state = Tool.State.PLACED;
			Tools.Add("102_cube").piecesFound = 2;
			Profiles.current.journal.AddPage("story_page_1");
			Profiles.current.journal.AddPage("story_page_2");
			Profiles.Save();

			// On reload the test expects the stone's state as 0 and the cube's two pieces. Pages
			// count from 0 in the order they were added, so story_page_2 is at 1.
			Assert.True(Profiles.Load());
			Assert.True((bool)GameState.Get("02_door_open"));
			Assert.Equal(12.5f, GameState.Get("hint_cooldown"));
			Assert.Equal("note_a", GameState.Get("last_note"));
			Assert.Equal(0, Tools.Get("01_stone").state);
			Assert.Equal(2, Tools.Get("102_cube").piecesFound);
			Assert.Equal(1, Profiles.current.journal.GetPageIndex("story_page_2"));
		}
		finally
		{
			Profiles.Remove("test_progress");
		}
	}

	[Fact]
	public void ASaveChangedByHandIsDeleted()
	{
		EngineHost.Reset();
		try
		{
			Profiles.AddProfile("test_tampered", true);
			Profiles.SetCurrent("test_tampered");
			Profiles.current.lastLevel = "01_shore";
			Profiles.Save();
			// Changing the level name in the saved text is enough for Load to reject the file.
			File.WriteAllText(SaveFile("test_tampered"), File.ReadAllText(SaveFile("test_tampered")).Replace("01_shore", "30_cave"));

			Profiles.Load();
			Assert.False(File.Exists(SaveFile("test_tampered")));
			Assert.Contains("test_tampered", Profiles.corruptProfiles);
			Assert.DoesNotContain("test_tampered", Profiles.GetProfileNames());
		}
		finally
		{
			Profiles.Remove("test_tampered");
		}
	}
}
