/*
 * Plays five minigames end to end through simulated clicks, drags and mouse moves. Each test
 * builds the minigame's scene inside the builder passed to MG2.Play, and sets the pieces into the
 * minigame's private fields by name with EngineHost.SetField. It then drives input, checks that a
 * wrong move is refused or undone, and finishes the puzzle. Last, it asserts the puzzle is solved
 * and leads to the level given last to Play. Hanoi works out the tower moves recursively, and Turn
 * presses, drags and releases over a cube. Every test calls SceneBuilder.End in a finally block,
 * so the next test starts from a torn-down scene.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Minigames played as the player plays them, through to their win and what it leads to.
/// </summary>
public class MinigameTests2
{
	[Fact]
	public void TheNineSignsClickedInOrderLeadToTheOutroAndAWrongOneStartsAgain()
	{
		// Filled in by the builder, which runs inside Play before the try block reads it.
		MG30_Signs signs = null;
		MG2.Play("30_mg_signs", () =>
		{
			signs = MG2.Root<MG30_Signs>("30_mg_signs");
			Transform t = signs.transform;
			EngineHost.SetField(signs, "m_redEnergy", Host.Sprite<Sprite>("red", t, 100, 100, 100));
			EngineHost.SetField(signs, "m_blueEnergy", Host.Sprite<Sprite>("blue", t, 300, 100, 100));
			EngineHost.SetField(signs, "m_bgLighting", MG2.Sequence("lighting", t, 3));
			for (int i = 1; i <= 9; i++)
			{
				GameObject sign = new GameObject("sign" + i);
				sign.transform.parent = t;
				// The signs stand in a row at x = 100, 200 … 900 and y = 400. Each sign's sprite
				// is its child, one level below the minigame root rather than directly under it.
				sign.transform.localPosition = new Vector3(100 * i, 400, 0);
				sign.AddComponent<GameElement>();
				Host.Sprite<Sprite>("sp_sign" + i, sign.transform, 0, 0, -10, 60, 60);
				MG2.Sequence("energy", sign.transform, 1);
			}
		}, "77_outro");
		try
		{
			Sprite blue = signs.GetObject<Sprite>("blue");
			// The third click, 5, breaks from the winning order 3, 1, 6, so the blue energy stays
			// at zero opacity.
			foreach (int n in new[] { 3, 1, 5 })
			{
				Host.Click(signs.GetObject<Sprite>("sp_sign" + n, true));
				Host.Wait(0.4f);
			}
			Assert.Equal(0f, blue.opacity);

			// The full winning order, begun again from its first sign after the failed try; 0.4 s
			// between clicks lets each one register.
			foreach (int n in new[] { 3, 1, 6, 7, 2, 4, 8, 5, 9 })
			{
				Host.Click(signs.GetObject<Sprite>("sp_sign" + n, true));
				Host.Wait(0.4f);
			}
			Assert.True(blue.opacity > 0.9f);
			// The two-second wait lets the win play out before AssertSolved checks the minigame
			// against the outro level passed to Play.
			Host.Wait(2f);
			MG2.AssertSolved("30_mg_signs", "77_outro");
		}
		finally
		{
			SceneBuilder.End();
		}
	}

	/// <summary>
	/// The moves that carry the disks from one tower to another by the rules: which disk (disk1 is
	/// the largest) goes to which tower.
	/// </summary>
	static void Hanoi(int disks, int from, int to, int via, List<(int, int)> moves)
	{
		// Moves disks-1 to the spare tower, moves the current disk, then moves disks-1 back on
		// top. Five disks give 31 moves. The current disk is numbered 6 - disks, so the outermost
		// call moves disk1, the largest, and the deepest calls move disk5. For example, Hanoi(5,
		// 0, 2, 1) first adds disk5 to tower 2, then disk4 to tower 1.
		if (disks == 0)
			return;
		Hanoi(disks - 1, from, via, to, moves);
		moves.Add((6 - disks, to));
		Hanoi(disks - 1, via, to, from, moves);
	}

	[Fact]
	public void FiveDisksMovedByTheRulesOpenTheKeyThatLeadsBackToTheLocation()
	{
		MG26_Hanoj hanoj = null;
		MG2.Play("26_mg_hanoj", () =>
		{
			hanoj = MG2.Root<MG26_Hanoj>("26_mg_hanoj");
			Transform t = hanoj.transform;
			for (int i = 1; i <= 5; i++)
				EngineHost.SetField(hanoj, "m_disk" + i, Host.Sprite<Sprite>("disk" + i, t, 0, 0, 0, 200 - 30 * i, 20));
			EngineHost.SetField(hanoj, "m_mainDisk", Host.Sprite<Sprite>("main_disk", t, 512, 384, 10, 600, 600));
			EngineHost.SetField(hanoj, "m_zone1", MG2.Zone("zone1", t, 300, 290, 200, 200));
			EngineHost.SetField(hanoj, "m_zone2", MG2.Zone("zone2", t, 495, 600, 200, 200));
			EngineHost.SetField(hanoj, "m_zone3", MG2.Zone("zone3", t, 730, 290, 200, 200));
			EngineHost.SetField(hanoj, "m_key", Host.Sprite<Sprite>("key", t, 512, 100, -50, 60, 60));
		}, "26_under_water");
		try
		{
			// Tower centres in zone order; Hanoi's tower numbers 0, 1 and 2 index this array.
			Vector2[] towers = { MG2.At(hanoj.GetObject<ActiveZone>("zone1")), MG2.At(hanoj.GetObject<ActiveZone>("zone2")), MG2.At(hanoj.GetObject<ActiveZone>("zone3")) };
			var moves = new List<(int, int)>();
			Hanoi(5, 0, 2, 1, moves);
			for (int m = 0; m < moves.Count; m++)
			{
				Sprite disk = hanoj.GetObject<Sprite>("disk" + moves[m].Item1);
				// Before the second move, disk4 (bound for tower 1) is first dropped on tower 2,
				// where disk5 already sits; a larger disk on a smaller one must stay where it was.
				if (m == 1)
				{
					Vector3 before = disk.transform.position;
					MG2.Drag(before, towers[2], 1f);
					Assert.Equal(before, disk.transform.position);

					// The largest disk, taken by its edge from under the others, is not let onto the empty tower.
					Sprite bottom = hanoj.GetObject<Sprite>("disk1");
					before = bottom.transform.position;
					// -79 is inside disk1's half-width of 85 but past disk2's 70 and disk3's 55,
					// so the press can only land on the bottom disk; tower 1 is still empty at
					// this point.
					Vector2 edge = new Vector2(-79, 0);
					MG2.Drag((Vector2)before + edge, towers[1] + edge, 1f);
					Assert.Equal(before, bottom.transform.position);
				}
				// Each legal move drags the disk from wherever it now is to the target tower's
				// centre.
				MG2.Drag(disk.transform.position, towers[moves[m].Item2], 0.7f);
			}
			Host.Wait(1f);
			// The key is clicked after the last move; the test expects this to set
			// 26_key_found_now before going back to 26_under_water.
			Host.Click(hanoj.GetObject<Sprite>("key"));
			Host.Wait(1f);
			Assert.True((bool)GameState.Get("26_key_found_now", false));
			MG2.AssertSolved("26_mg_hanoj", "26_under_water");
		}
		finally
		{
			SceneBuilder.End();
		}
	}

	[Fact]
	public void TheAppliedDiceLaidOnTheBoardToTheirSumsWinAndLeadBackToTheLocation()
	{
		Scene_18_mg_dice dice = null;
		MG2.Play("18_mg_dice", () =>
		{
			SceneBuilder.Panels();
			dice = MG2.Root<Scene_18_mg_dice>("18_mg_dice");
			Transform t = dice.transform;
			foreach (string lamp in new[] { "R1", "R2", "R3", "C1", "C2", "C3" })
				EngineHost.SetField(dice, "m_greenLight" + lamp, Host.Sprite<Sprite>("lamp" + lamp, t, 900, 700, 0, 10, 10));
			EngineHost.SetField(dice, "m_zoneApplyDice", MG2.Zone("az_apply_dice", t, 512, 650, 100, 60));
			EngineHost.SetField(dice, "m_animGong", MG2.Sequence("gong", t, 1));
			GameObject board = new GameObject("BoardCells");
			board.transform.parent = t;
			for (int i = 0; i < 9; i++)
				MG2.Zone("cell" + (i + 1), board.transform, 400 + 80 * (i % 3), 500 - 80 * (i / 3));
			for (int i = 1; i <= 9; i++)
				Host.Sprite<Sprite>("sp_dice" + i, t, i == 5 ? 480 : 90 * i, i == 5 ? 420 : 150, -20, 60, 60);
		}, "18_lighthouse_underground");
		try
		{
			// (512, 650) is the centre of az_apply_dice; applying the 10_dice item there makes the
			// board ready and the dice visible.
			MG2.Apply("10_dice", new Vector2(512, 650));
			Assert.True(dice.readyToPlay);
			Assert.True(dice.GetObject<Sprite>("sp_dice1").visible);

			Sprite die3 = dice.GetObject<Sprite>("sp_dice3");
			// (700, 300) lies outside every cell, so the die goes back to its start at (90*3, 150)
			// = (270, 150).
			MG2.Drag(MG2.At(die3), new Vector2(700, 300));
			Assert.Equal(new Vector2(270, 150), MG2.At(die3));

			// Pairs of (die, cell index): (5, 8) puts die 5 into cell9 at (560, 340). Every die 1
			// to 9 and every cell index 0 to 8 appears once, so the board ends full.
			int[] solution = { 5, 8, 9, 4, 1, 1, 2, 5, 3, 2, 4, 0, 6, 3, 7, 7, 8, 6 };
			for (int i = 0; i < solution.Length; i += 2)
			{
				// Cell names are 1-based, hence the +1 on the stored index.
				ActiveZone cell = dice.GetChild("BoardCells").GetComponentInChild<ActiveZone>("cell" + (solution[i + 1] + 1));
				MG2.Drag(MG2.At(dice.GetObject<Sprite>("sp_dice" + solution[i])), MG2.At(cell));
			}
			Assert.True(dice.GetObject<Sprite>("lampC3").visible);
			Host.Wait(2.5f);
			MG2.AssertSolved("18_mg_dice", "18_lighthouse_underground");
		}
		finally
		{
			SceneBuilder.End();
		}
	}

	/// <summary>
	/// Presses on the cube and moves the mouse by the step five frames running (or to the given
	/// multiples of the step, a frame each), then lets go.
	/// </summary>
	static void Turn(Vector2 cube, Vector2 step, params float[] path)
	{
		// Hovering for a frame before pressing, and pressing for a frame before moving, gives the
		// game separate frames for hover, press and each drag position. The default path runs 1 to
		// 5 steps, so a step of (-2, 0) travels 10 pixels in all.
		EngineHost.SetMousePosition(cube);
		Host.Step();
		EngineHost.SetMouseButton(0, true);
		Host.Step();
		foreach (float at in path.Length > 0 ? path : new float[] { 1, 2, 3, 4, 5 })
		{
			EngineHost.SetMousePosition(cube + step * at);
			Host.Step();
		}
		// Holding still for half a second before the release, then stepping two frames after it,
		// lets the cube react to the release before the caller checks it.
		Host.Wait(0.5f);
		EngineHost.SetMouseButton(0, false);
		Host.Step(2);
	}

	[Fact]
	public void TheCubesTurnedToTheirWinningAnglesOpenTheSafeForTheSkullKey()
	{
		Scene_103_mg_cubes cubes = null;
		MG2.Play("103_mg_cubes", () =>
		{
			SceneBuilder.Panels();
			cubes = MG2.Root<Scene_103_mg_cubes>("103_mg_cubes");
			Transform t = cubes.transform;
			EngineHost.SetField(cubes, "m_zoneApplyCubes", MG2.Zone("az_apply_cubes", t, 300, 650, 100, 60));
			EngineHost.SetField(cubes, "m_zoneApplyCrowbar", MG2.Zone("az_apply_crowbar", t, 700, 650, 100, 60));
			EngineHost.SetField(cubes, "m_animOpenStone", MG2.Sequence("open_stone", t, 0.5f));
			for (int i = 1; i <= 4; i++)
			{
				GameObject adding = new GameObject("adding_cube" + i);
				adding.transform.parent = t;
				EngineHost.SetField(cubes, "m_addingCube" + i, adding.AddComponent<MeshRenderer>());
			}
			foreach (string field in new[] { "m_safeOpened", "m_layerNote", "m_layerNoteBig" })
				EngineHost.SetField(cubes, field, Host.Sprite<Sprite>(field, t, 900, 700, 10, 10, 10));
			EngineHost.SetField(cubes, "m_layerKey", Host.Sprite<Sprite>("layer_key", t, 512, 250, -50, 80, 80));
			EngineHost.SetField(cubes, "m_zoneReadNote", MG2.Zone("az_read_note", t, 900, 500));
			Vector3[] axes = { Vector3.up, Vector3.right };
			for (int i = 0; i < 2; i++)
			{
				GameObject cube = new GameObject("cube" + (i + 1));
				cube.transform.parent = t;
				cube.transform.localPosition = new Vector3(400 + 200 * i, 450, -20);
				// cube1 starts turned -90° about the up axis and cube2 -90° about the right axis.
				// Each has a 100-unit box collider, so presses at its centre hit it.
				cube.transform.localRotation = Quaternion.AngleAxis(-90, axes[i]);
				cube.AddComponent<BoxCollider>().size = new Vector3(100, 100, 100);
				cube.AddComponent<MGExCube>();
			}
		}, "103_before_lightroom");
		try
		{
			// (300, 650) and (700, 650) are the centres of the cube and crowbar apply zones; the
			// crowbar yields the 103_brick tool.
			MG2.Apply("102_cube", new Vector2(300, 650));
			Assert.True(cubes.readyToPlay);
			MG2.Apply("105_crowbar", new Vector2(700, 650));
			Assert.Equal("103_brick", SceneBuilder.TakeFoundTool());

			Transform cube1 = cubes.GetChild("cube1").transform;
			Quaternion start = cube1.localRotation;
			// A 10-pixel drag leaves cube1's rotation exactly as it was.
			Turn(new Vector2(400, 450), new Vector2(-2, 0));
			Assert.Equal(start, cube1.localRotation);
			// A 25-pixel drag alone does not finish the puzzle.
			Turn(new Vector2(400, 450), new Vector2(-5, 0));
			Assert.False((bool)GameState.Get("103_mg_cubes_complete", false));
			// Up to 19 degrees, a degree back and up past the frontier: the cube goes on turning up.
			Turn(new Vector2(600, 450), new Vector2(0, 5), 1, 2, 3, 3.8f, 3.6f, 4.6f);
			// With a step of 5, the path visits 5, 10, 15, 19, 18 and 23 pixels along y, one frame
			// each; the extra second lets the turn settle before complete is checked.
			Host.Wait(1f);
			Assert.True(cubes.complete);
			// Clicking the key layer puts the skull key into the found-tool slot.
			Host.Click(cubes.GetObject<Sprite>("layer_key"));
			Host.Wait(1f);
			Assert.Equal("103_skull_key", SceneBuilder.TakeFoundTool());
			MG2.AssertSolved("103_mg_cubes", "103_before_lightroom");
		}
		finally
		{
			SceneBuilder.End();
		}
	}

	/// <summary>
	/// The places the skip moves the fifteen chips to, and 29 wires between them that cross nowhere
	/// there.
	/// </summary>
	static readonly int[] s_chips = { 499, 500, 383, 395, 549, 312, 158, 249, 549, 496, 679, 415, 850, 637, 404, 555,
		365, 453, 823, 321, 865, 242, 772, 396, 706, 540, 262, 371, 175, 636 };
	/// <summary>
	/// Index pairs into the chips array: wire i joins chip s_wires[2i] and chip s_wires[2i+1], so
	/// the first wire joins chips 9 and 10. The 58 entries give the 29 wires.
	/// </summary>
	static readonly int[] s_wires = { 9, 10, 9, 11, 5, 11, 7, 8, 0, 7, 1, 13, 5, 12, 8, 13, 0, 8, 4, 5, 0, 1, 11, 12, 3, 13,
		4, 12, 2, 5, 6, 12, 2, 4, 1, 2, 0, 2, 2, 11, 7, 14, 6, 11, 8, 14, 1, 3, 2, 9, 13, 14, 7, 12, 6, 9, 2, 10 };

	[Fact]
	public void ChipsDraggedUntilNoWiresCrossWinAndLeadBackToTheLocation()
	{
		Game31_Vertex vertex = null;
		MG2.Play("31_mg_vertex", () =>
		{
			vertex = MG2.Root<Game31_Vertex>("31_mg_vertex");
			Transform t = vertex.transform;
			GameObject frame = new GameObject("frame");
			frame.transform.parent = t;
			// The frame's collider spans x 62 to 962 and y 160 to 720 at depth 500; every listed
			// chip place (x 158 to 865, y 242 to 637) lies inside it.
			frame.transform.localPosition = new Vector3(512, 440, 500);
			BoxCollider box = frame.AddComponent<BoxCollider>();
			box.size = new Vector3(900, 560, 1);
			EngineHost.SetField(vertex, "m_frame", box);
			Sprite items = MG2.Root<Sprite>("Items"), wires = MG2.Root<Sprite>("Wires");
			// Both containers skip the sprite's automatic collider.
			items.omitColliderAutoCreation = wires.omitColliderAutoCreation = true;
			items.transform.parent = wires.transform.parent = t;
			Sprite[] chips = new Sprite[15];
			for (int i = 0; i < 15; i++)
			{
				// Chips 2 and 5 start out of place, where their wires cross others.
				Vector2 at = i == 2 ? new Vector2(200, 500) : i == 5 ? new Vector2(150, 450) : new Vector2(s_chips[2 * i], s_chips[2 * i + 1]);
				chips[i] = Host.Sprite<Sprite>("item" + i, items.transform, at.x, at.y, -100, 40, 40);
				chips[i].gameObject.AddComponent<Game31_Item>();
			}
			for (int i = 0; i < 29; i++)
			{
				GameObject wire = new GameObject("wire" + i);
				wire.transform.parent = wires.transform;
				wire.transform.localPosition = new Vector3(0, 0, -100);
				// Each wire is a 100×4 trigger sprite centred on its hotspot that ignores the
				// mouse, so presses reach the chips; its collision component is given the two
				// chips it joins.
				wire.AddComponent<BoxCollider>().isTrigger = true;
				Sprite sprite = wire.AddComponent<Sprite>();
				sprite.width = 100;
				sprite.height = 4;
				sprite.hotSpot = new Vector2(50, 2);
				sprite.ignoreMouse = true;
				Game31_VertexCollision collision = wire.AddComponent<Game31_VertexCollision>();
				collision.m_first = chips[s_wires[2 * i]];
				collision.m_second = chips[s_wires[2 * i + 1]];
			}
		}, "31_radio_room");
		try
		{
			Sprite chip2 = vertex.GetObject<Sprite>("Items").GetObject<Sprite>("item2");
			Sprite chip5 = vertex.GetObject<Sprite>("Items").GetObject<Sprite>("item5");
			// Dropping chip 5 onto chip 2's spot is refused, and chip 5 stays at (150, 450).
			MG2.Drag(new Vector2(150, 450), new Vector2(200, 500), 0.2f);
			Assert.Equal(new Vector2(150, 450), chip5.pos);

			// Moving only chip 2 to its place still leaves crossings; once chip 5 is at its place
			// too, the game completes.
			MG2.Drag(new Vector2(200, 500), new Vector2(549, 312), 0.2f);
			Assert.Equal(new Vector2(549, 312), chip2.pos);
			Assert.False(vertex.complete);
			MG2.Drag(new Vector2(150, 450), new Vector2(679, 415), 0.2f);
			Assert.True(vertex.complete);
			Host.Wait(1.1f);
			MG2.AssertSolved("31_mg_vertex", "31_radio_room");
		}
		finally
		{
			SceneBuilder.End();
		}
	}
}
