/*
 * Walks the shore level through its portals and key zoom, and the secret room through its bed
 * zoom. Along the way it checks which screen is on top, which state flags are written, and when
 * zones show. Each test boots its levels from SceneBuilder, aliased B, and ends with B.End in a
 * finally block. 02_stairway is a bare object, so the forward portal has a level to load.
 */
using UnityEngine;
using Xunit;
using B = SceneBuilder;

public class NavigationTests
{
	static ActiveZone Find(string name)
	{
		// GameObject.Find returns null for an unknown name, so a missing zone fails the test here
		// with a NullReferenceException.
		return GameObject.Find(name).GetComponent<ActiveZone>();
	}

	[Fact]
	public void PortalsLoadTheirLevelAndZoomsOpenOnTopAndCloseByButtonOrOutside()
	{
		B.Boot(GameType.Normal, B.Shore(), B.ZoomKey(), ("02_stairway", () => new GameObject("02_stairway")));
		try
		{
			B.Load("01_shore");
			Assert.True(GameState.Has("01_shore_visited"));
			Assert.True(Find("portal_ho").visible);

			Host.Click(Find("zone_zoom_key"));
			Host.Wait(0.6f);
			Assert.Equal("01_zoom_key", UI.Top());
			Assert.True(GameState.Has("01_zoom_key_visited"));
			// A click in the middle of the zoom leaves it open. A click at (1000, 740) closes it
			// back to the shore, and so does a click at (830, 643) after reopening.
			Host.Click(512, 384);
			Assert.Equal("01_zoom_key", UI.Top());
			Host.Click(1000, 740);
			Host.Wait(0.6f);
			Assert.Equal("01_shore", UI.Top());

			Host.Click(Find("zone_zoom_key"));
			Host.Wait(0.6f);
			Host.Click(830, 643);
			Host.Wait(0.6f);
			Assert.Equal("01_shore", UI.Top());

			Host.Click(Find("portal_forward"));
			Host.Step();
			Assert.Equal("02_stairway", Application.loadedLevelName);
			Assert.Equal("02_stairway", Profiles.current.lastLevel);
			Assert.Empty(EngineHost.exceptions);
		}
		finally
		{
			B.End();
		}
	}

	[Fact]
	public void ADisabledZoomAFinishedSearchAndAHeldToolKeepThePlayerWhereHeIs()
	{
		B.Boot(GameType.Normal, B.Shore(), B.ZoomKey(), ("02_stairway", () => new GameObject("02_stairway")));
		try
		{
			// The disabled flag hides the zoom and search stage 2 hides portal_ho; stage 4 later
			// shows portal_ho again.
			GameState.Set("01_zoom_key_disabled", 1f);
			HOState.ProgressTo("01_shore_ho", 2);
			Tools.Add("01_stone");
			B.Load("01_shore");
			Assert.False(Find("zone_zoom_key").visible);
			Assert.False(Find("portal_ho").visible);
			Host.Click(300, 300);
			Assert.Equal("01_shore", UI.Top());

			// With the stone picked from slot 0, the first portal click only drops the tool; the
			// second loads the stairway.
			Host.Click(B.Slot(0));
			Host.Click(Find("portal_forward"));
			Assert.Null(InventoryPanel.instance.activeTool);
			Assert.Equal("01_shore", Application.loadedLevelName);
			Host.Click(Find("portal_forward"));
			Assert.Equal("02_stairway", Application.loadedLevelName);

			HOState.ProgressTo("01_shore_ho", 4);
			B.Load("01_shore");
			Assert.True(Find("portal_ho").visible);
		}
		finally
		{
			B.End();
		}
	}

	[Fact]
	public void TheSecretRoomShowsNoUnlitFireAndItsBedZoomStaysUntilTheNotesAreTaken()
	{
		B.Boot(GameType.Normal, B.SecretRoom());
		try
		{
			B.Load("106_secret_room");
			Assert.False(GameObject.Find("m_animFire2Cycle").GetComponent<CompositionSequence>().visible);
			Assert.False(GameObject.Find("m_animFire3Cycle").GetComponent<CompositionSequence>().visible);

			Tools.Add("106_patch");
			App.LoadScreen("106_zoom_bed");
			Host.Wait(0.6f);
			Host.Click(Find("m_zoneMovePillow1"));
			Host.Click(Find("m_zoneMovePillow2"));
			Host.Click(Find("m_zoneTakeScrewdriver"));
			Assert.Equal("106_screwdriver", B.TakeFoundTool());
			Assert.Equal("106_zoom_bed", UI.Top());
			// Taking the notes and clicking once more closes the zoom. The test expects the story
			// page in the journal and the zoom marked disabled.
			Host.Click(Find("m_zoneTakeNotes"));
			Host.Click(512, 384);
			Host.Wait(1.1f);
			Assert.NotEqual(-1, Profiles.current.journal.GetPageIndex("story_page_106_1"));
			Assert.Equal("106_secret_room", UI.Top());
			Assert.True(GameState.Has("106_zoom_bed_disabled"));
			Assert.Empty(EngineHost.exceptions);
		}
		finally
		{
			B.End();
		}
	}
}
