/*
 * Exercises the inventory panel and tool tasks in scenes built by SceneBuilder. The tests cover
 * taking a tool from a slot, applying it to zones, dropping it, tools found in zooms, tools made
 * of pieces, state restored on a revisit, Task completion, and scrolling and locking the panel.
 * Scenes are set up by adding tools and writing GameState entries keyed by
 * ApplyToolTask.GameStateName before loading, so a test can start partway through a puzzle. Held
 * gives the name of InventoryPanel's active tool or null, and Slots joins the names of tools in
 * the slots. Each scene test ends with B.End in finally.
 */
using UnityEngine;
using Xunit;
using B = SceneBuilder;

public class InventoryTests
{
	static GameObject Find(string name)
	{
		return GameObject.Find(name);
	}

	static void Click(string name, int button = 0)
	{
		// Host.Click aims at the centre of the object's collider bounds, so the named object must
		// have a collider.
		Host.Click(Find(name).GetComponent<MouseResponder>(), button);
	}

	static string Held()
	{
		Tool tool = InventoryPanel.instance.activeTool;
		return tool != null ? tool.name : null;
	}

	/// <summary>
	/// The tools the inventory shows, slot by slot.
	/// </summary>
	static string Slots()
	{
		string names = "";
		foreach (InventorySlot slot in InventoryPanel.instance.slots)
			if (slot.tool != null)
				names += slot.tool.name + " ";
		// Empty slots are skipped and Trim drops the last space, so a full shore inventory reads
		// "01_stone 06_lighthouse_sign".
		return names.Trim();
	}

	[Fact]
	public void ToolsAreFoundPickedAppliedAndDropped()
	{
		B.Boot(GameType.Normal, B.Shore(), B.ZoomKey());
		try
		{
			Tools.Add("01_stone");
			Tools.Add("06_lighthouse_sign");
			B.Load("01_shore");
			Assert.Equal("01_stone 06_lighthouse_sign", Slots());
			Host.Click(B.Slot(0));
			// Clicking an empty spot at (5, 700) with a tool in hand drops it.
			Host.Click(5, 700);
			Assert.Null(Held());
			Click("zone_zoom_key");
			Host.Wait(0.6f);

			Host.Click(B.Slot(0));
			Assert.Equal("01_stone", Held());
			// A right click also drops the held tool.
			Click("glass_1", 1);
			Assert.Null(Held());
			Host.Click(B.Slot(0));
			// The stone stays in hand for glass_1 and glass_2, and glass_1 is removed once hit;
			// after glass_3 the hand is empty, but the stone is still in the inventory.
			Click("glass_1");
			Click("glass_2");
			Assert.Equal("01_stone", Held());
			Assert.Null(Find("glass_1"));
			Click("glass_3");
			Assert.Null(Held());
			Assert.True(Tools.HaveAlive("01_stone"));

			Click("key");
			Assert.Equal("01_key", B.TakeFoundTool());
			// A newly found tool goes into the slot after the last one in use.
			Assert.Equal("01_stone 06_lighthouse_sign 01_key", Slots());

			// The key does not fit the sign zone: it is released and one of three refusal tips is
			// shown.
			Host.Click(B.Slot(2));
			Click("zone_apply_sign");
			Assert.Null(Held());
			Assert.Contains(B.Tip(), new[] { "That does not work here.", "I cannot use this here.", "Something else is needed here." });

			// Applying the sign uses it up, so it leaves both the inventory and the slots.
			Host.Click(B.Slot(1));
			Click("zone_apply_sign");
			Assert.Null(Held());
			Assert.False(Tools.HaveAlive("06_lighthouse_sign"));
			Assert.Equal("01_stone 01_key", Slots());
			// Waits 1.6 s after the sign is applied before the compass is taken, as the hint tests
			// also do.
			Host.Wait(1.6f);
			Click("zone_take_compass");
			Assert.Equal("01_compass", B.TakeFoundTool());
			Assert.Equal("01_shore", UI.Top());
			// Taking the compass closes the zoom and records it as disabled, so its shore zone is
			// hidden.
			Assert.False(Find("zone_zoom_key").GetComponent<ActiveZone>().visible);
			Assert.True(GameState.Has("01_zoom_key_disabled"));
			Assert.Empty(EngineHost.exceptions);
		}
		finally
		{
			B.End();
		}
	}

	[Fact]
	public void AToolOfPiecesIsTakenOnlyWhenAllAreFound()
	{
		B.Boot(GameType.Normal, B.ZoomWindow());
		try
		{
			// Two pieces are already found; taking the cube adds the third, sets the tag for piece
			// 3 and shows 3/4 in the title.
			Tools.Add("102_cube").piecesFound = 2;
			B.OpenZoom("105_zoom_window");
			Click("zone_take_cube");
			Assert.Equal("102_cube", B.TakeFoundTool());
			Assert.True(GameState.Has(FindToolTask.PieceFoundTag("102_cube", 3)));
			Assert.Equal("105_downstairs", UI.Top());
			Assert.Equal("3/4", Find("pctitle").GetComponent<TextMesh>().text);

			// With 3 of 4 pieces the slot refuses to give the tool; at 4 it does.
			Host.Click(B.Slot(0));
			Assert.Null(Held());
			Assert.Equal("Some pieces of this item are still missing.", B.Tip());
			Tools.Get("102_cube").piecesFound = 4;
			Host.Click(B.Slot(0));
			Assert.Equal("102_cube", Held());
		}
		finally
		{
			B.End();
		}
	}

	[Fact]
	public void ARevisitRestoresWhatWasDoneWithoutGivingToolsAgain()
	{
		B.Boot(GameType.Normal, B.Shore(), B.ZoomKey());
		try
		{
			Tools.Add("01_key");
			// The sign is marked PLACED, and the glasses and the sign zone are recorded as done,
			// so loading must rebuild that state without giving those tools again.
			Tools.Add("06_lighthouse_sign").state = Tool.State.PLACED;
			foreach (string glass in new[] { "glass_1", "glass_2", "glass_3" })
				GameState.Set(ApplyToolTask.GameStateName("01_zoom_key", "01_stone", glass), 1f);
			GameState.Set(ApplyToolTask.GameStateName("01_zoom_key", "06_lighthouse_sign", "zone_apply_sign"), 1f);
			GameState.Set("02_bridge_down", true);
			B.Load("01_shore");
			Assert.False(Find("m_layerBridgeUp").GetComponent<Sprite>().visible);
			Assert.True(Find("m_layerDoorOpen").GetComponent<Sprite>().visible);
			Click("zone_zoom_key");
			Host.Wait(0.6f);

			Assert.Null(Find("glass_1"));
			Assert.Null(Find("key"));
			Assert.False(Find("zone_apply_sign").GetComponent<ActiveZone>().visible);
			Click("zone_take_compass");
			Assert.Equal("01_compass", B.TakeFoundTool());
			// The placed sign does not show in the slots, and only the compass is new.
			Assert.Equal("01_key 01_compass", Slots());
			Assert.Empty(EngineHost.exceptions);
		}
		finally
		{
			B.End();
		}
	}

	[Fact]
	public void AZoomReopenedAfterItsLastToolWasAppliedGivesNothingAgain()
	{
		// Only the first level from B.ZoomWindow() is kept, and the barrel zoom level is added
		// beside it.
		B.Boot(GameType.Normal, B.ZoomWindow()[0], ("02_zoom_barrel", () =>
		{
			Scene_02_zoom_barrel zoom = B.Add<Scene_02_zoom_barrel>("02_zoom_barrel", null, 0, 0, 0);
			B.Parts<Sprite>(zoom, "m_cork", "m_corkScrew", "m_powder1", "m_powder2", "m_powder3", "m_powder4", "m_rake");
			B.Zones(zoom, "m_zoneUseScrew", "m_zoneTakeScrew", "m_zoneTakeRake");
			B.Set(zoom, "m_zoneApplyScrew", B.Zone("zone_apply_screw", zoom, 300, 250));
			B.Set(zoom, "m_zoneApplyFlask", B.Zone("zone_apply_powder_flask", zoom, 500, 250));
		}));
		try
		{
			Tools.Add("02_powder_flask_full").state = Tool.State.PLACED;
			// The flask is recorded as applied, yet the zoom must open normally and not be marked
			// disabled.
			GameState.Set(ApplyToolTask.GameStateName("02_zoom_barrel", "09_powder_flask", "zone_apply_powder_flask"), 1f);
			B.OpenZoom("02_zoom_barrel");
			Assert.Equal("02_zoom_barrel", UI.Top());
			Assert.False(GameState.Has("02_zoom_barrel_disabled"));
			Assert.Empty(EngineHost.exceptions);
		}
		finally
		{
			B.End();
		}
	}

	[Fact]
	public void ATaskCompletesWhenAllItsSubtasksDoAndTellsItsHandlersTheStateBefore()
	{
		Task parent = new Task("parent"), a = new Task("a"), b = new Task("b");
		bool? seen = null;
		// The handler receives the task before its complete flag changes, so seen ends up false.
		parent.onComplete = (t) => seen = t.complete;
		parent.AddSubtask(a);
		parent.AddSubtask(b);
		a.complete = true;
		Assert.False(parent.complete);
		b.complete = true;
		Assert.True(parent.complete);
		Assert.False(seen);

		int calls = 0;
		// Assigning a handler to a task that is already complete calls it at once, so calls
		// becomes 1.
		a.onComplete = (t) => calls++;
		Assert.Equal(1, calls);
		// A new incomplete subtask makes the finished parent incomplete again, with 1 subtask
		// left.
		parent.AddSubtask(new Task("c"));
		Assert.False(parent.complete);
		Assert.Equal(1, parent.uncompletedSubtasksCount);
	}

	[Fact]
	public void TheKnifeStaysInHandForTheThreeCutsOfTheChairAndGoesBackToTheInventory()
	{
		B.Boot(GameType.Normal, B.ZoomWindow()[0], ("14_zoom_chair", () =>
		{
			Scene_14_zoom_chair zoom = B.Add<Scene_14_zoom_chair>("14_zoom_chair", null, 0, 0, 0);
			foreach (string field in new[] { "m_layerChair1", "m_layerChair2", "m_layerChair3", "m_compass" })
				B.Set(zoom, field, B.Add<Sprite>(field, zoom));
			for (int i = 1; i <= 3; i++)
				B.Set(zoom, "m_zoneApplyKnife" + i, B.Zone("zone_apply_knife_" + i, zoom, 300 + 100 * i, 400));
			B.Set(zoom, "m_zoneTakeCompass", B.Zone("zone_take_compass", zoom, 500, 250));
		}));
		try
		{
			Tools.Add("07_knife");
			B.OpenZoom("14_zoom_chair");
			Host.Click(B.Slot(0));
			// The knife is picked once and must stay in hand for all three cuts, then go back to
			// its slot.
			for (int i = 1; i <= 3; i++)
				Click("zone_apply_knife_" + i);
			Assert.True(Find("zone_take_compass").GetComponent<ActiveZone>().visible);
			Assert.Null(Held());
			Assert.Equal("07_knife", Slots());
			Assert.Empty(EngineHost.exceptions);
		}
		finally
		{
			B.End();
		}
	}

	[Fact]
	public void AToolWithoutAnImageIsAnnouncedAndItsCallbackRuns()
	{
		B.Boot(GameType.Normal, B.ZoomWindow());
		try
		{
			B.Load("105_downstairs");
			bool finished = false;
			// A tool with empty image fields is still announced, and the callback runs once the
			// found screen is taken.
			ToolFoundScreen.Show(new Tool("no_image", "", ""), (screen) => { finished = true; });
			Assert.Equal("no_image", B.TakeFoundTool());
			Assert.True(finished);
		}
		finally
		{
			B.End();
		}
	}

	[Fact]
	public void TheHammerStaysInHandForBothBlowsOnTheStumpAndGoesBackForTheTrap()
	{
		B.Boot(GameType.Normal, B.ZoomWindow()[0], ("07_zoom_stump", () =>
		{
			Scene_07_zoom_stump zoom = B.Add<Scene_07_zoom_stump>("07_zoom_stump", null, 0, 0, 0);
			B.Parts<Sprite>(zoom, "m_knife", "m_chisel1", "m_chisel2", "m_chisel3");
			B.Zones(zoom, "m_applyChisel", "m_useHammer1", "m_useHammer2", "m_takeKnife");
			B.Zone("tip_knife", zoom, 500, 250);
		}));
		try
		{
			Tools.Add("06_chisel");
			Tools.Add("08_hammer");
			B.OpenZoom("07_zoom_stump");
			// Slot 0 holds the chisel first; after the chisel is applied the hammer moves into
			// slot 0, so the same slot is clicked again.
			Host.Click(B.Slot(0));
			Click("m_applyChisel");
			Host.Click(B.Slot(0));
			Click("m_useHammer1");
			Click("m_useHammer2");
			Assert.True(Find("m_takeKnife").GetComponent<ActiveZone>().visible);
			Assert.Null(Held());
			Assert.Equal("08_hammer", Slots());
			Assert.Empty(EngineHost.exceptions);
		}
		finally
		{
			B.End();
		}
	}

	[Fact]
	public void TheMalletStruckShortShortLongLongLongSolvesTheGong()
	{
		B.Boot(GameType.Normal, B.ZoomWindow()[0], ("108_zoom_gong", () =>
		{
			Scene_108_zoom_gong zoom = B.Add<Scene_108_zoom_gong>("108_zoom_gong", null, 0, 0, 0);
			B.Parts<Sprite>(zoom, "m_layerGong", "m_layerNote", "m_layerNoteBig");
			B.Parts<CompositionSequence>(zoom, "m_animGongShort", "m_animGongLong");
			B.Zones(zoom, "m_zoneApplyGong", "m_zoneGongHitShort", "m_zoneGongHitLong", "m_zoneReadNote");
		}));
		try
		{
			Tools.Add("108_mallet");
			GameState.Set(ApplyToolTask.GameStateName("108_zoom_gong", "105_gong", "m_zoneApplyGong"), 1f);
			B.OpenZoom("108_zoom_gong");
			Host.Click(B.Slot(0));
			// The mallet is used short, short, long, long, long; that order solves the gong and
			// uses up the mallet.
			foreach (string zone in new[] { "m_zoneGongHitShort", "m_zoneGongHitShort", "m_zoneGongHitLong", "m_zoneGongHitLong", "m_zoneGongHitLong" })
				Click(zone);
			Assert.True(GameState.Has("108_gong_solved"));
			Assert.False(Tools.HaveAlive("108_mallet"));
			Assert.Empty(EngineHost.exceptions);
		}
		finally
		{
			B.End();
		}
	}

	[Fact]
	public void TheInventoryScrollsBothWaysAndStaysLockedOpenOnlyWhileLocked()
	{
		B.Boot(GameType.Normal, B.ZoomWindow());
		try
		{
			string[] names = { "01_compass", "01_key", "01_stone", "02_cork", "02_oar", "03_balls", "03_laddle", "03_matches" };
			foreach (string name in names)
				Tools.Add(name);
			B.Load("105_downstairs");
			// 8 tools fill only 7 visible slots, so names 0 to 6 show; one step right shows names
			// 1 to 7.
			Assert.Equal(string.Join(" ", names, 0, 7), Slots());
			// The slots slide a slot's width to the left.
			Transform slot = B.Slot(1).transform;
			float x = slot.localPosition.x;
			Click("scroll_right");
			Host.Wait(0.25f);
			// 0.25 s into the slide, slot 1 has moved left by between 10 and 80 units; the rest of
			// the 0.6 s finishes the scroll.
			Assert.InRange(slot.localPosition.x, x - 80, x - 10);
			Host.Wait(0.35f);
			Assert.Equal(string.Join(" ", names, 1, 7), Slots());
			Click("scroll_left");
			Host.Wait(0.6f);
			Assert.Equal(string.Join(" ", names, 0, 7), Slots());
			Click("scroll_right");
			Host.Wait(0.6f);
			Assert.Equal(string.Join(" ", names, 1, 7), Slots());

			// Lock keeps the panel open across a reload, and unlock lets it start closed again.
			Click("lock");
			B.Load("105_downstairs");
			Assert.True(InventoryPanel.instance.open);
			Click("unlock");
			B.Load("105_downstairs");
			Assert.False(InventoryPanel.instance.open);
		}
		finally
		{
			B.End();
		}
	}
}
