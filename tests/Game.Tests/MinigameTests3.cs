using UnityEngine;
using Xunit;

public class MinigameTests3
{
	[Fact]
	public void OctopusRowsAndColumnsSlidUntilEveryColumnIsSolvedWinIt()
	{
		Sprite[] lamps = null;
		MG3.Play("107_mg_octopus", () => { lamps = MG3.Octopus(); }, "107_corridor");
		try
		{
			// Less than half a stone: the line wraps once while it is dragged, and slides back.
			MG3.Drag(400, 350, 400, 320);

			MG3.Drag(400, 350, 400, 250);   // column 2 down
			MG3.Drag(600, 250, 600, 350);   // column 4 up
			MG3.Drag(600, 350, 500, 350);   // row 3 left
			MG3.Drag(600, 250, 600, 350);   // column 4 up
			Assert.Equal(0, lamps[0].opacity);
			Assert.False(MG3.Solved("107_mg_octopus", "107_corridor"));
			MG3.Drag(600, 450, 400, 450);   // row 2 left by two
			Assert.All(lamps, lamp => Assert.Equal(1, lamp.opacity));
			Assert.True(MG3.Solved("107_mg_octopus", "107_corridor"));
			Assert.Empty(EngineHost.exceptions);
		}
		finally
		{
			MG3.End();
		}
	}

	[Fact]
	public void TheSwingPushedByTheRopeHitsTheWindowAndGoesOn()
	{
		MG3.Play("101_upside_down", MG3.UpsideDown, "114_window");
		try
		{
			Assert.True(Tools.Have("100_ribbon"));
			GameElement swing = GameObject.Find("m_SwingRoot").GetComponent<GameElement>();
			ActiveZone rope = GameObject.Find("zone_rope").GetComponent<ActiveZone>();

			// The rope takes no clicks until the window has been looked at.
			Host.Click(512, 400);
			Host.Wait(1);
			Assert.Equal(741f, swing.y);

			Host.Click(GameObject.Find("zone_tip_window").GetComponent<ActiveZone>());
			Assert.True(rope.visible);
			for (int i = 0; i < 300 && rope.visible; i++)
				Host.Click(512, 400);
			Assert.False(rope.visible);
			Assert.False(MG3.Solved("101_upside_down", "114_window"));
			Host.Wait(1.2f);
			Assert.True(MG3.Solved("101_upside_down", "114_window"));
			Assert.Empty(EngineHost.exceptions);
		}
		finally
		{
			MG3.End();
		}
	}

	[Fact]
	public void TheFightFollowsTheClicksUntilTheLastBlow()
	{
		MG3.Play("109_mg_fight", MG3.Fight, "109_cave");
		try
		{
			CompositionSequence idle = GameObject.Find("Idle").GetComponent<CompositionSequence>();
			CompositionSequence first = GameObject.Find("First").GetComponent<CompositionSequence>();
			CompositionSequence last = GameObject.Find("Last").GetComponent<CompositionSequence>();
			for (int i = 0; i < 4; i++)
				Host.Click(512, 400);
			Host.Wait(0.7f);
			Assert.True(first.visible && !idle.visible);

			// Too slow: the power drains and the fight falls back to its idle clip.
			Host.Wait(3);
			Assert.True(idle.visible && !first.visible);

			for (int i = 0; i < 100 && !last.visible; i++)
				Host.Click(512, 400);
			Assert.True(last.visible);
			Host.Wait(1.2f);
			Assert.True(MG3.Solved("109_mg_fight", "109_cave"));
			Assert.Empty(EngineHost.exceptions);
		}
		finally
		{
			MG3.End();
		}
	}

	[Fact]
	public void GossamerMatchedTheHappyWayPicksTheHappyEnding()
	{
		MG3.Play("109_mg_gossamer", MG3.Gossamer, "109_cave");
		try
		{
			MG109_Ring big = GameObject.Find("ring_big").GetComponent<MG109_Ring>();
			MG109_Ball top = big.Slots[0];

			// The core is full, so the ring's balls have nowhere to go.
			Host.Click(512, 534);
			Host.Wait(0.5f);
			Assert.Same(top, big.Slots[0]);

			Host.Click(612, 484);   // the ring turns a quarter
			Host.Wait(0.5f);
			Host.Click(512, 384);   // the core's ball into the ring's empty slot
			Host.Wait(0.5f);
			Assert.True(GameState.Has("CE_HAPPY_ENDING"));
			Host.Wait(1);
			Assert.True(MG3.Solved("109_mg_gossamer", "109_cave"));
			Assert.Empty(EngineHost.exceptions);
		}
		finally
		{
			MG3.End();
		}
	}

	[Fact]
	public void SkipUnlocksAfterItsTimeAndCompletesThePuzzleOnYes()
	{
		MinigamePanel panel = null;
		MG3.Play("107_mg_octopus", () => { MG3.Octopus(); panel = MG3.Panel(); }, "107_corridor", UI.YesNo());
		try
		{
			// Expert recharges at half speed: 60 s leave the skip locked.
			Profiles.current.options.gameType = GameType.Expert;
			Host.Wait(61);
			Host.Click(panel.m_skipButton);
			Host.Step();
			Assert.Equal("107_mg_octopus", UI.Top());

			Host.Wait(61);
			Host.Click(panel.m_skipButton);
			Host.Step();
			Assert.Equal("yesno_dialog", UI.Top());
			Host.Click(UI.s_yes);
			Host.Step();
			Assert.True(MG3.Solved("107_mg_octopus", "107_corridor"));
			Assert.Empty(EngineHost.exceptions);
		}
		finally
		{
			MG3.End();
		}
	}
}
