/*
 * Checks movie levels: subtitle timing, what ends a movie and which level follows, and the
 * completion flags the two endings set. It also checks subtitle loading when the file is missing
 * or oddly spaced. Movie<T> builds each level as a root object with the MovieScreen subclass and a
 * 1024×768 video sprite. That sprite carries a 60-second movie texture and is set into the private
 * m_video field. Subtitle reads what the subtitle text object shows right now. The two MovieScreen
 * subclasses load subtitle files the tests control.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// A movie whose subtitle file is not there.
/// </summary>
public class UntitledMovie : MovieScreen
{
	public override void Awake()
	{
		// The one-second duration is set before base.Awake runs; with the finish handler loading
		// credits, the level moves on at about a second even without its subtitle file.
		m_duration = 1;
		base.Awake();
		LoadSubtitles("no_such_movie.srt");
		m_onFinish += () => { App.LoadLevel("credits"); };
	}
}

/// <summary>
/// A movie whose subtitle file starts with a blank line and has two between its entries.
/// </summary>
public class SpacedMovie : MovieScreen
{
	public override void Awake()
	{
		base.Awake();
		LoadSubtitles("spaced_movie.srt");
	}
}

public class MovieTests
{
	/// <summary>
	/// A movie level as its scene holds it: the screen and its full-screen video sprite.
	/// </summary>
	internal static (string, Action) Movie<T>(string id) where T : MovieScreen
	{
		// Returned as the (level name, builder) pair Host.Boot and Shore.Boot take, so the scene
		// is only built when the level loads.
		return (id, () =>
		{
			GameObject root = new GameObject(id);
			T movie = root.AddComponent<T>();
			Sprite video = Host.Sprite<Sprite>("video", root.transform, 512, 384, 0, 1024, 768);
			video.texture = new MovieTexture { duration = 60 };
			EngineHost.SetField(movie, "m_video", video);
		});
	}

	/// <summary>
	/// The subtitle on screen, empty when none shows.
	/// </summary>
	static string Subtitle()
	{
		GameObject go = GameObject.Find("Subtitle text");
		// An absent object and a disabled renderer both count as no subtitle; trailing whitespace
		// is trimmed so the line ends don't affect comparisons.
		return go != null && go.renderer.enabled ? go.GetComponent<TextMesh>().text.TrimEnd() : "";
	}

	[Fact]
	public void TheIntroShowsItsSubtitlesInTimeAndGoesToTheShoreAtItsEnd()
	{
		Host.Boot(Movie<Scene_00_intro>("00_intro"), Shore.Level("01_shore"));
		App.LoadLevel("00_intro");
		Host.Step(2);
		Assert.Empty(Subtitle());

		// Times add up from the load: the first line shows at about 2.5 s, is gone by 7.7 s, and
		// the second line shows by 8.7 s.
		Host.Wait(2.5f);
		Assert.Equal("The letter came on a grey morning.", Subtitle());
		Host.Wait(5.2f);
		Assert.Empty(Subtitle());
		Host.Wait(1f);
		Assert.Equal("My uncle wrote that the lighthouse\nhad gone dark for the first time in years.", Subtitle());

		// 52.3 s in, the intro is still playing; half a second later it has handed over to the
		// shore.
		Host.Wait(43.6f);
		Assert.Equal("00_intro", Application.loadedLevelName);
		Host.Wait(0.5f);
		Assert.Equal("01_shore", Application.loadedLevelName);
	}

	[Fact]
	public void TheTitleMovieEndsOnAClickOrOnEscapeAndOpensTheMenuASecondLater()
	{
		// The same run is repeated once with a mouse click and once with Escape, rebooting each
		// time.
		foreach (bool click in new[] { true, false })
		{
			Host.Boot(Movie<IntroScreen>("intro"), Shore.Level("main_menu"));
			App.LoadLevel("intro");
			Host.Step(2);
			Assert.False(GameObject.Find("button_skip").GetComponent<Button>().visible);

			if (click)
				Host.Click(512, 384);
			else
				Host.Key(KeyCode.Escape);
			// 0.9 s after the movie ends, the menu is not loaded yet; by 1.1 s it is.
			Host.Wait(0.9f);
			Assert.Equal("intro", Application.loadedLevelName);
			Host.Wait(0.2f);
			Assert.Equal("main_menu", Application.loadedLevelName);
		}
	}

	[Fact]
	public void TheSkipButtonEndsTheMovie()
	{
		Host.Boot(Movie<Scene_100_intro>("100_intro"), Shore.Level("101_upside_down"));
		App.LoadLevel("100_intro");
		Host.Step(2);
		Host.Click(GameObject.Find("button_skip").GetComponent<Button>());
		Host.Step();
		Assert.Equal("101_upside_down", Application.loadedLevelName);
	}

	/// <summary>
	/// Each ending runs for its length with its subtitles, marks the game complete and goes on.
	/// </summary>
	[Fact]
	public void TheEndingsMarkTheGameCompleteAndGoToTheCredits()
	{
		// length is the ending's running time in seconds, and flag is the state key it sets when
		// it starts.
		var endings = new (string id, (string, Action) level, float length, string flag)[] {
			("77_outro", Movie<Scene_77_outro>("77_outro"), 42, "STANDART_GAME_HAS_COMPLETE"),
			("177_outro", Movie<Scene_177_outro>("177_outro"), 24, "COLLECTORS_GAME_HAS_COMPLETE"),
		};
		foreach (var ending in endings)
		{
			Shore.Boot(GameType.Expert, ending.level, Shore.Level("credits"));
			try
			{
				Profiles.current.lastLevel = "30_mg_signs";
				Tools.Add("01_key");
				App.LoadLevel(ending.id);
				Host.Step(2);
				Assert.True(GameState.Has(ending.flag));
				Host.Wait(10);
				Assert.NotEmpty(Subtitle());

				// 10 + (length - 10.2) places the check 0.2 s before the ending's length, so 41.8
				// s for 77_outro; 0.5 s later credits are loaded.
				Host.Wait(ending.length - 10.2f);
				Assert.Equal(ending.id, Application.loadedLevelName);
				Host.Wait(0.5f);
				Assert.Equal("credits", Application.loadedLevelName);
				// Only the standard ending is checked for clearing the last level and for putting
				// 01_key's state back to 0.
				if (ending.id == "77_outro")
				{
					Assert.Equal(string.Empty, Profiles.current.lastLevel);
					Assert.Equal(0, Tools.Get("01_key").state);
				}
			}
			finally
			{
				Shore.End();
			}
		}
	}

	[Fact]
	public void AMovieWithoutItsSubtitleFilePlaysWithoutSubtitles()
	{
		Host.Boot(Movie<UntitledMovie>("untitled"), Shore.Level("credits"));
		App.LoadLevel("untitled");
		Host.Wait(1.2f);
		Assert.Empty(EngineHost.exceptions);
		Assert.Equal("credits", Application.loadedLevelName);
	}

	[Fact]
	public void BlankLinesAroundTheSubtitlesAreSkipped()
	{
		Host.Boot(Movie<SpacedMovie>("spaced"));
		string file = Path.Combine(EngineHost.resourcesPath, Localization.rootDirectory, "spaced_movie.srt.txt");
		// A leading blank line and two blank lines between entries; the file name is the one
		// SpacedMovie asks for, with .txt added.
		File.WriteAllText(file, "\n1\n00:00:01,000 --> 00:00:02,000\nOne\n\n\n2\n00:00:03,000 --> 00:00:04,000\nTwo\n");
		try
		{
			App.LoadLevel("spaced");
			// 3.5 s falls inside the second entry's 3.0 to 4.0 s window.
			Host.Wait(3.5f);
			Assert.Equal("Two", Subtitle());
		}
		finally
		{
			File.Delete(file);
		}
	}
}
