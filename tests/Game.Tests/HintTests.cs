/*
 * Checks what the hint button points at on the shore, in its hidden-object search, in zooms and in
 * the floor zoom, and how long the button takes to recharge. Each case is set up by writing
 * GameState flags, tools and HOState directly before loading. Hint clears B.panel.hintCooldown,
 * presses the button, waits for the circle to fly and returns its local position, after asserting
 * that the button has started recharging. B.Tip reads the tip shown when the hint has no place to
 * point.
 */
using UnityEngine;
using Xunit;
using B = SceneBuilder;

public class HintTests
{
	static Button HintButton()
	{
		return GameObject.Find("button_hint").GetComponent<Button>();
	}

	/// <summary>
	/// Where the hint circle stands once it has flown there (asked with the hint charged); its button
	/// is then recharging.
	/// </summary>
	static Vector2 Hint()
	{
		// Clearing the cooldown lets Hint press a charged button whatever recharge the previous
		// call left.
		B.panel.hintCooldown = 0;
		Host.Step();
		Host.Click(HintButton());
		Host.Wait(1.2f);
		Assert.False(HintButton().enabled);
		return GameObject.Find("hint_circle").transform.localPosition;
	}

	[Fact]
	public void TheHintPointsAtTheNextThingToDoAndRechargesAtTheGameTypesSpeed()
	{
		B.Boot(GameType.Normal, B.Shore());
		try
		{
			B.Load("01_shore");
			// A plain tip does not use up the charge, so the button stays enabled.
			Host.Click(HintButton());
			Assert.Equal("Some places have not been explored yet.", B.Tip());
			Assert.True(HintButton().enabled);

			// Once the zoom counts as visited, the hint points at (600, 300).
			GameState.Set("01_zoom_key_visited", true);
			Assert.Equal(new Vector2(600, 300), Hint());
			// In Normal the button is still off 44.2 s after being pressed (1.2 + 43) and on again
			// by 45.2 s.
			Host.Wait(43);
			Assert.False(HintButton().enabled);
			Host.Wait(1);
			Assert.True(HintButton().enabled);
			// The small light pulses in and stays lit.
			Sprite light = GameObject.Find("hint_light_small").GetComponent<Sprite>();
			Assert.InRange(light.opacity, 0f, 0.5f);
			Host.Wait(2);
			Assert.Equal(1f, light.opacity);

			Tools.Add("01_stone");
			// With the stone in the inventory, the hint moves to (300, 300).
			Assert.Equal(new Vector2(300, 300), Hint());
			Profiles.current.options.gameType = GameType.Expert;
			// Expert with 10 left: the button is still off 11 s later and back on by 21 s.
			B.panel.hintCooldown = 10;
			Host.Wait(11);
			Assert.False(HintButton().enabled);
			Host.Wait(10);
			Assert.True(HintButton().enabled);

			// With no stone and the search finished, the shore has nothing left to hint.
			Tools.Set("01_stone", 0);
			HOState.ProgressTo("01_shore_ho", 2);
			B.Load("01_shore");
			Host.Click(HintButton());
			Assert.Equal("There is nothing more to do here for now.", B.Tip());
			Assert.Empty(EngineHost.exceptions);
		}
		finally
		{
			B.End();
		}
	}

	[Fact]
	public void InASearchOrAZoomTheHintPointsAtWhatCanBeDoneThere()
	{
		B.Boot(GameType.Normal, B.ShoreHO(), B.Shore(), B.ZoomKey());
		try
		{
			// Four of the six objects are marked found before loading, so the hint points at what
			// is left in the search.
			foreach (string found in new[] { "anchor", "stone", "newspaper", "coins" })
				GameState.Set("01_shore_ho_" + found, 1f);
			B.Load("01_shore_ho");
			Assert.Equal(new Vector2(500, 200), Hint());
			GameState.Set("01_shore_ho_iaz_act1", true);
			B.Load("01_shore_ho");
			Assert.Equal(new Vector2(750, 300), Hint());

			HOState.ProgressTo("01_shore_ho", 2);
			Tools.Add("06_lighthouse_sign");
			B.Load("01_shore");
			// Hinting inside the zoom opens the inventory panel, which was closed before.
			Host.Click(GameObject.Find("zone_zoom_key").GetComponent<ActiveZone>());
			Host.Wait(0.6f);
			Assert.False(InventoryPanel.instance.open);
			Assert.Equal(new Vector2(550, 250), Hint());
			Assert.True(InventoryPanel.instance.open);

			// Left with the compass still in it, the zoom is where the hint points.
			Host.Click(B.Slot(0));
			Host.Click(GameObject.Find("zone_apply_sign").GetComponent<ActiveZone>());
			Host.Wait(1.6f);
			// The click at (1000, 740) closes the zoom, as the next check sees 01_shore in front.
			Host.Click(1000, 740);
			Host.Wait(0.6f);
			Assert.Equal("01_shore", UI.Top());
			Assert.Equal(new Vector2(300, 300), Hint());
			Assert.Empty(EngineHost.exceptions);
		}
		finally
		{
			B.End();
		}
	}

	[Fact]
	public void TipsComeInTurnWithoutAToolInHandAndSparklesMarkWhatCanBeClicked()
	{
		B.Boot(GameType.Normal, B.Shore(), B.ZoomKey());
		try
		{
			Tools.Add("06_lighthouse_sign");
			B.Load("01_shore");
			ActiveZone lighthouse = GameObject.Find("tip_lighthouse").GetComponent<ActiveZone>();
			Host.Click(lighthouse);
			// Repeated clicks on the same tip zone step from _1 to _2.
			Assert.Equal("$No str 01_far_lighthouse_1 in #tips.", B.Tip());
			Host.Click(lighthouse);
			Assert.Equal("$No str 01_far_lighthouse_2 in #tips.", B.Tip());
			// With a tool in hand, clicking the tip zone does not advance the tips.
			Host.Click(B.Slot(0));
			Host.Click(lighthouse);
			Assert.Equal("$No str 01_far_lighthouse_2 in #tips.", B.Tip());
			Host.Click(lighthouse, 1);

			ActiveZone zoom = GameObject.Find("zone_zoom_key").GetComponent<ActiveZone>();
			// In Normal, clickable zones get a sparkle child; the compass sparkle stays inactive
			// until the sign has been applied.
			Assert.NotNull(zoom.GetChild("sparcle_zone_zoom_key"));
			Host.Click(zoom);
			Host.Wait(0.6f);
			GameObject compass = GameObject.Find("zone_take_compass");
			Assert.False(compass.GetComponent<ActiveZone>().GetChild("sparcle_zone_take_compass").active);
			Host.Click(B.Slot(0));
			Host.Click(GameObject.Find("zone_apply_sign").GetComponent<ActiveZone>());
			Host.Wait(1.6f);
			Assert.True(compass.GetComponent<ActiveZone>().GetChild("sparcle_zone_take_compass").active);

			Profiles.current.options.gameType = GameType.Expert;
			B.Load("01_shore");
			// In Expert the sparkle child is not created at all.
			Assert.Null(GameObject.Find("zone_zoom_key").GetComponent<ActiveZone>().GetChild("sparcle_zone_zoom_key"));
		}
		finally
		{
			B.End();
		}
	}

	[Fact]
	public void AZoneThatTwoHeldToolsWaitForIsHintedAgainAndAgain()
	{
		B.Boot(GameType.Normal, B.Floor());
		try
		{
			Tools.Add("103_brick");
			Tools.Add("102_cannonball");
			B.Load("105_zoom_floor");
			// The zone needs both held tools, so a second hint points at the same place.
			Assert.Equal(new Vector2(500, 400), Hint());
			Assert.Equal(new Vector2(500, 400), Hint());
			Assert.Empty(EngineHost.exceptions);
		}
		finally
		{
			B.End();
		}
	}
}
