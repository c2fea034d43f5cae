using UnityEngine;
using Xunit;

public class MinigameTests1
{
	#region 17_mg_hexagon

	/// <summary>
	/// The board's caps, each on a cell (MG8_Hexagon's positions 14, 27, 16 and 20) one slide from
	/// its colour, their glows behind them, and the six arrows hidden.
	/// </summary>
	static void Hexagon()
	{
		Transform root = MG1.Root<MG8_Hexagon>("17_mg_hexagon").transform;
		Host.Sprite<Sprite>("background", root, 512, 384, 0, 1024, 768);
		for (int i = 0; i < 6; i++)
		{
			Host.Sprite<Sprite>("sp_Arrow" + i, root, 0, 0, -300, 30, 30).Hide();
		}
		Cap("sp_CapGreen", root, 484, 587);
		Cap("sp_CapRed", root, 683, 524);
		Cap("sp_CapYellow", root, 437, 237);
		Cap("sp_CapBlue", root, 553, 489);
	}

	static void Cap(string name, Transform root, float x, float y)
	{
		Sprite cap = Host.Sprite<Sprite>(name, root, x, y, -100, 50, 50);
		Host.Sprite<Sprite>("glow", cap.transform, 0, 0, 1, 50, 50).opacity = 0;
	}

	static void Slide(string cap, int arrow)
	{
		Host.Click(MG1.Find(cap));
		Host.Click(MG1.Find("sp_Arrow" + arrow));
		Host.Wait(0.6f);
	}

	[Fact]
	public void HexagonCapsSlidOntoTheirColoursWinIt()
	{
		MG1.Play("17_mg_hexagon", Hexagon, "17_living_room");
		try
		{
			Slide("sp_CapRed", 5);
			Slide("sp_CapBlue", 3);

			// Blue now stands on the cell above yellow, so no arrow leads there.
			Host.Click(MG1.Find("sp_CapYellow"));
			Assert.False(MG1.Find("sp_Arrow0").visible);
			Host.Click(MG1.Find("sp_Arrow3"));
			Host.Wait(0.6f);

			Assert.False(Scene.CurrentScene.complete);
			Slide("sp_CapGreen", 4);
			Host.Wait(1f);
			MG1.AssertSolved("17_mg_hexagon", "17_living_room");
		}
		finally
		{
			MG1.End();
		}
	}

	#endregion

	#region 13_mg_rings

	/// <summary>
	/// Four rings apart from each other, their lamps, the two missing parts unseen and the zone
	/// they are applied to.
	/// </summary>
	static void Rings()
	{
		SceneBuilder.Panels();
		MiniGame5 mg = MG1.Root<MiniGame5>("13_mg_rings");
		Transform root = mg.transform;
		EngineHost.SetField(mg, "m_zoneApplyPuzzles", MG1.Zone("az_apply_puzzles", root, 512, 100));
		EngineHost.SetField(mg, "m_missingPuzzle", Host.Sprite<Sprite>("sp_part", root, 462, 100, -10));
		EngineHost.SetField(mg, "m_missingPuzzle2", Host.Sprite<Sprite>("sp_ring", root, 562, 100, -10));
		Ring("sp_LeftUp", root, 300, 550);
		Ring("sp_RightUp", root, 700, 550);
		Ring("sp_LeftDown", root, 300, 300);
		Ring("sp_RightDown", root, 700, 300);
	}

	static void Ring(string name, Transform root, float x, float y)
	{
		MG5_Ring ring = Host.Sprite<Sprite>(name, root, x, y, -10, 150, 150).gameObject.AddComponent<MG5_Ring>();
		ring.winBall = Host.Sprite<Sprite>(name + "_lamp1", root, x - 100, y, -10, 20, 20);
		ring.otherWinBall = Host.Sprite<Sprite>(name + "_lamp2", root, x + 100, y, -10, 20, 20);
	}

	[Fact]
	public void RingsTurnedWithTheirNeighboursUntilEachShowsItsColourWinIt()
	{
		MG1.Play("13_mg_rings", Rings, "13_captain_room");
		try
		{
			// Nothing turns while the two parts are missing.
			Host.Click(MG1.Find("sp_LeftDown"));
			Assert.Null(MG1.Find("sp_LeftDown").GetComponent<RotationChanger>());

			MG1.Apply("13_puzzle_part", "az_apply_puzzles");
			MG1.Apply("14_ring", "az_apply_puzzles");
			Host.Wait(1f);
			// A click turns the ring and both its neighbours: these five turn left down 4 times
			// (3 colours), left up 3 (5), right down 5 (2) and right up 3 (3), each onto its colour.
			foreach (string ring in new[] { "sp_LeftDown", "sp_LeftDown", "sp_RightDown", "sp_RightDown", "sp_RightUp" })
			{
				Assert.False(Scene.CurrentScene.complete);
				Host.Click(MG1.Find(ring));
				Host.Wait(0.5f);
			}
			Host.Wait(2f);
			MG1.AssertSolved("13_mg_rings", "13_captain_room");
			Assert.True(Profiles.current.journal.IsGoalRemoved("goals_page_13_1"));
		}
		finally
		{
			MG1.End();
		}
	}

	#endregion

	#region 16_mg_compass

	/// <summary>
	/// Three compasses far enough apart that each needle follows one magnet: the left one wins
	/// pointing left (90), the right one pointing right (270), the upper one pointing up (0). The
	/// normal magnet is in the scene from the start and pulls the needles; the two others come
	/// with the tool.
	/// </summary>
	static void Compass()
	{
		SceneBuilder.Panels();
		MG14_Compass mg = MG1.Root<MG14_Compass>("16_mg_compass");
		Transform root = mg.transform;
		BoxCollider frame = MG1.Add<BoxCollider>("frame", root, 512, 384);
		frame.size = new Vector3(1024, 768, 1);
		EngineHost.SetField(mg, "_frame", frame);
		EngineHost.SetField(mg, "m_leftCompass", Compass("sp_compass1", root, 200, 400, 90));
		EngineHost.SetField(mg, "m_rightCompass", Compass("sp_compass2", root, 820, 400, 270));
		EngineHost.SetField(mg, "m_upCompass", Compass("sp_compass3", root, 512, 200, 0));
		EngineHost.SetField(mg, "m_bigMagnet", Magnet("sp_magnet_big", root, 200, 620, false));
		EngineHost.SetField(mg, "m_smallMagnet", Magnet("sp_magnet_small", root, 820, 620, false));
		EngineHost.SetField(mg, "m_normalMagnet", Magnet("sp_magnet_normal", root, 360, 200, true));
		EngineHost.SetField(mg, "m_zoneApplyLeft", MG1.Zone("az_left", root, 200, 400));
		EngineHost.SetField(mg, "m_zoneApplyRight", MG1.Zone("az_right", root, 820, 400));
		EngineHost.SetField(mg, "m_zoneApplyUp", MG1.Zone("az_up", root, 512, 200));
		EngineHost.SetField(mg, "m_zoneApplyMagnets", MG1.Zone("az_magnets", root, 512, 700));
		EngineHost.SetField(mg, "m_tipZone", MG1.Zone("az_tip", root, 50, 50));
	}

	static Sprite Compass(string name, Transform root, float x, float y, float winAngle)
	{
		Sprite sprite = Host.Sprite<Sprite>(name, root, x, y, -10, 100, 100);
		sprite.opacity = 0;
		MG14_CompasEl compass = sprite.gameObject.AddComponent<MG14_CompasEl>();
		SphereCollider sphere = MG1.Add<SphereCollider>("sphere", sprite.transform);
		sphere.radius = 40;
		EngineHost.SetField(compass, "_sphere", sphere);
		EngineHost.SetField(compass, "_winAngle", winAngle);
		EngineHost.SetField(compass, "_arrow", Host.Sprite<Sprite>("arrow", sprite.transform, 0, 0, -1, 10, 80));
		EngineHost.SetField(compass, "_lampOn1", Host.Sprite<Sprite>("lamp1", sprite.transform, -40, 60, -1, 10, 10));
		EngineHost.SetField(compass, "_lampOn2", Host.Sprite<Sprite>("lamp2", sprite.transform, 40, 60, -1, 10, 10));
		return sprite;
	}

	static Sprite Magnet(string name, Transform root, float x, float y, bool active)
	{
		Sprite sprite = Host.Sprite<Sprite>(name, root, x, y, -102, 90, 110);
		MG14_Magnet magnet = sprite.gameObject.AddComponent<MG14_Magnet>();
		magnet.sp = sprite;
		magnet.size = new Vector2(90, 110);
		magnet.isAcive = active;
		return sprite;
	}

	[Fact]
	public void CompassMagnetsDraggedUntilEveryNeedleFitsWinIt()
	{
		MG1.Play("16_mg_compass", Compass, "16_lighthouse_entrance");
		try
		{
			MG1.Apply("01_compass", "az_left");
			MG1.Apply("10_compass", "az_right");
			MG1.Apply("14_compass", "az_up");
			MG1.Apply("15_magnets", "az_magnets");
			Assert.True(Profiles.current.journal.IsGoalRemoved("goals_page_16_0"));

			// A magnet is not let onto a compass: it stops at the last place outside.
			Sprite normal = MG1.Find("sp_magnet_normal");
			MG1.Drag(new Vector2(360, 200), new Vector2(512, 200));
			Assert.InRange(normal.transform.localPosition.x, 400, 512 - 85);

			MG1.Drag(normal.transform.localPosition, new Vector2(512, 330));
			MG1.Drag(new Vector2(200, 620), new Vector2(70, 400));
			Assert.False(Scene.CurrentScene.complete);
			MG1.Drag(new Vector2(820, 620), new Vector2(950, 400));
			Host.Wait(3f);
			MG1.AssertSolved("16_mg_compass", "16_lighthouse_entrance");
		}
		finally
		{
			MG1.End();
		}
	}

	#endregion

	#region 04_mg_snake

	/// <summary>
	/// The 11x8 board's bounds, the chain's head on cell (4,6) with the zone that takes it and
	/// Ball2 on the entry cell (4,7), the reset button, the fish lock and the gate that opens.
	/// </summary>
	static void Snake()
	{
		SceneBuilder.Panels();
		MiniGame4_snake mg = MG1.Root<MiniGame4_snake>("04_mg_snake");
		Transform root = mg.transform;
		mg._compOpenGate = MG1.Add<CompositionSequence>("gate", root);
		MG1.Add<CompositionElement>("Layer_Fish_Right_Head_3", mg._compOpenGate.transform);
		MG1.Add<CompositionElement>("mask_2", MG1.Add<CompositionSequence>("animation_1", mg._compOpenGate.transform).transform);
		MG1.Add<CompositionSequence>("anim", root);
		MG1.Zone("az_apply_fish", root, 512, 720);
		Host.Sprite<Sprite>("sp_LayerFishRight", root, 512, 720, -10);
		Host.Sprite<Sprite>("sp_LayerHead", root, 512, 720, -10);
		MG1.Add<BoxCollider>("bounds", root, 512, 384).size = new Vector3(990, 720, 1);
		Host.Sprite<Button>("reset", root, 980, 720, -10, 40, 40);
		Ball("Ball1", root, 159, true);
		Ball("Ball2", root, 69, false);
	}

	static void Ball(string name, Transform root, float y, bool head)
	{
		Sprite ball = Host.Sprite<Sprite>(name, root, 422, y, 900, 90, 90);
		Host.Sprite<Sprite>("Sprite", ball.transform, 0, 0, 1, 90, 10);
		if (head)
		{
			MG1.Zone("zone", ball.transform, 0, 0, 90);
		}
	}

	/// <summary>
	/// Drags the head through the cells of the path (U, D, L, R a cell each, runs split by spaces): a unit
	/// that sets the way, then a cell in three moves; the chain snaps to its cells on each turn.
	/// </summary>
	static void DragChain(string path)
	{
		Vector2 mouse = MG1.Find("Ball1").transform.position;
		EngineHost.SetMousePosition(mouse);
		Host.Step();
		EngineHost.SetMouseButton(0, true);
		Host.Step();
		foreach (string run in path.Split(' '))
		{
			Vector2 way = run[0] == 'U' ? Vector2.up : run[0] == 'D' ? -Vector2.up : run[0] == 'R' ? Vector2.right : -Vector2.right;
			mouse += way;
			EngineHost.SetMousePosition(mouse);
			Host.Step();
			for (int i = 0; i < run.Length * 3; i++)
			{
				mouse += way * 30;
				EngineHost.SetMousePosition(mouse);
				Host.Step();
			}
		}
		EngineHost.SetMouseButton(0, false);
		Host.Step();
	}

	[Fact]
	public void SnakeChainDraggedOverEveryFreeCellWinsIt()
	{
		MG1.Play("04_mg_snake", Snake, "04_house_street");
		try
		{
			MG1.Apply("03_lock_part", "az_apply_fish");
			Assert.True(Profiles.current.journal.IsGoalRemoved("goals_page_4_0"));

			// The head is not let back onto the chain.
			DragChain("D");
			Assert.Equal(new Vector3(422, 159, 900), MG1.Find("Ball1").transform.localPosition);

			DragChain("U RR U RR D R UUU LL D L U L DD LL D L U L UU R D R U R U");
			Host.Wait(6f);
			MG1.AssertSolved("04_mg_snake", "04_house_street");
		}
		finally
		{
			MG1.End();
		}
	}

	#endregion

	#region 02_mg_weights

	/// <summary>
	/// The water (its top at 350) and two beams above it, each held by the trigger of a lock at its
	/// end: the big beam by lock 1, which has a barrier on its right, the normal one by lock 2.
	/// The tutorial window is the resource its scripts load.
	/// </summary>
	static void Weights()
	{
		EngineHost.RegisterPrefab("tutorial/tutorialWindow", () => new GameObject("tutorialWindow", typeof(TutorialWindow)));
		Minigame_02_weights mg = MG1.Root<Minigame_02_weights>("02_mg_weights");
		Transform root = mg.transform;
		mg.m_animMechanism = MG1.Add<CompositionSequence>("anim_mechanism", root);
		Host.Sprite<Sprite>("sp_Water", root, 512, 0, 10, 1024, 700);
		Beam("sp_Beam1", root, 300, MG_02_Beam.BeamSize.Big);
		Beam("sp_Beam2", root, 700, MG_02_Beam.BeamSize.Normal);
		MG_02_Lock lock1 = Lock("sp_Lock1", root, 190);
		BoxCollider barrier = MG1.Add<BoxCollider>("barrier", root, 300, 520, -10);
		barrier.size = new Vector3(20, 60, 1);
		lock1.RightBarrier = barrier.gameObject;
		Lock("sp_Lock2", root, 810);
	}

	static void Beam(string name, Transform root, float x, MG_02_Beam.BeamSize size, float y = 450)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = root;
		go.transform.localPosition = new Vector3(x, y, 0);
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = new Vector3(240, 40, 1);
		box.isTrigger = true;
		go.AddComponent<Rigidbody>().useGravity = false;
		go.AddComponent<ConstantForce>().enabled = false;
		Sprite sprite = go.AddComponent<Sprite>();
		sprite.width = 240;
		sprite.height = 40;
		sprite.hotSpot = new Vector2(120, 20);
		MG_02_Beam beam = go.AddComponent<MG_02_Beam>();
		beam.Size = size;
		beam.CountOfHolder = 1;
		EngineHost.SetField(beam, "_dropAnim", Host.Sprite<Sprite>(name + "_drop", root, x, 350, 0));
	}

	static MG_02_Lock Lock(string name, Transform root, float x)
	{
		Sprite sprite = Host.Sprite<Sprite>(name, root, x, 520, -10, 60, 60);
		Host.Sprite<Sprite>("image", sprite.transform, 0, 0, -1, 60, 60);
		BoxCollider trigger = MG1.Add<BoxCollider>("GameObject", sprite.transform, 0, -50);
		trigger.size = new Vector3(40, 60, 30);
		trigger.isTrigger = true;
		trigger.gameObject.AddComponent<MG_02_CollideObj>();
		MG_02_Lock data = sprite.gameObject.AddComponent<MG_02_Lock>();
		data.CountOfBeams = 1;
		return data;
	}

	[Fact]
	public void WeightsLocksDraggedAsideDropTheBeamsAndTheWaterRisesToTheBar()
	{
		MG1.Play("02_mg_weights", Weights, "02_stairway");
		try
		{
			// Pushed against its barrier, a lock stops there; let go, it goes back.
			Sprite lock1 = MG1.Find("sp_Lock1");
			EngineHost.SetMousePosition(new Vector2(190, 520));
			Host.Step();
			EngineHost.SetMouseButton(0, true);
			Host.Step();
			EngineHost.SetMousePosition(new Vector2(290, 520));
			Host.Step(2);
			Assert.Equal(260, lock1.x, 1);
			EngineHost.SetMouseButton(0, false);
			Host.Step();
			Assert.Equal(190, lock1.x);

			Sprite water = MG1.Find("sp_Water");
			MG1.Drag(new Vector2(810, 520), new Vector2(870, 520));
			Host.Wait(2f);
			Assert.Equal(24, water.y, 1);

			Assert.False(Scene.CurrentScene.complete);
			MG1.Drag(new Vector2(190, 520), new Vector2(130, 520));
			Host.Wait(5f);
			MG1.AssertSolved("02_mg_weights", "02_stairway");
			Assert.Equal(-9.8f, Physics.gravity.y);
		}
		finally
		{
			MG1.End();
		}
	}

	[Fact]
	public void WeightsBeamsDroppedTogetherRaiseTheWaterByTheirSum()
	{
		MG1.Play("02_mg_weights", () =>
		{
			Weights();
			// Held with its bottom at 415, above the 410 the two other beams raise the water's top to.
			Beam("sp_Beam3", GameObject.Find("02_mg_weights").transform, 512, MG_02_Beam.BeamSize.Small, 435);
		}, "02_stairway");
		try
		{
			MG1.Drag(new Vector2(190, 520), new Vector2(130, 520));
			MG1.Drag(new Vector2(810, 520), new Vector2(870, 520));
			Host.Wait(2.5f);
			Assert.Equal(60, MG1.Find("sp_Water").y, 1);
		}
		finally
		{
			MG1.End();
		}
	}

	#endregion
}
