using System;
using UnityEngine;

/// <summary>
/// For MinigameTests3: the minigame loaded with a profile of its own and the location it returns
/// to as an empty level, the objects its scene holds, and the player's drags.
/// </summary>
public static class MG3
{
	static string s_profile;

	public static void Play(string scene, Action build, string back, params (string, Action)[] more)
	{
		Host.Boot(more);
		EngineHost.RegisterLevel(scene, build);
		EngineHost.RegisterLevel(back, () => new GameObject(back));
		s_profile = "test_m3_" + scene;
		Profiles.Remove(s_profile);
		Profiles.AddProfile(s_profile, true);
		Profiles.SetCurrent(s_profile);
		App.LoadLevel(scene);
		Host.Step(2);
	}

	public static void End()
	{
		Profiles.Remove(s_profile);
	}

	/// <summary>
	/// Whether the minigame was recorded as solved and the game went back to the location.
	/// </summary>
	public static bool Solved(string scene, string back)
	{
		return (bool)GameState.Get(scene + "_complete", false) && Application.loadedLevelName == back;
	}

	public static T Add<T>(string name, Transform parent, float x = 0, float y = 0, float z = 0) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		return go.AddComponent<T>();
	}

	public static ActiveZone Zone(string name, Transform parent, float x, float y)
	{
		ActiveZone zone = Add<ActiveZone>(name, parent, x, y, -5);
		zone.gameObject.AddComponent<BoxCollider>().size = new Vector3(80, 80, 1);
		return zone;
	}

	public static CompositionSequence Sequence(string name, Transform parent, float duration)
	{
		CompositionSequence seq = Add<CompositionSequence>(name, parent);
		seq.duration = duration;
		return seq;
	}

	/// <summary>
	/// Presses at one point, moves to the other 10 units a frame, and releases there.
	/// </summary>
	public static void Drag(float x0, float y0, float x1, float y1)
	{
		EngineHost.SetMousePosition(new Vector2(x0, y0));
		Host.Step();
		EngineHost.SetMouseButton(0, true);
		Host.Step();
		int steps = (int)(Mathf.Max(Mathf.Abs(x1 - x0), Mathf.Abs(y1 - y0)) / 10);
		for (int i = 1; i <= steps; i++)
		{
			EngineHost.SetMousePosition(new Vector2(x0 + (x1 - x0) * i / steps, y0 + (y1 - y0) * i / steps));
			Host.Step();
		}
		EngineHost.SetMouseButton(0, false);
		Host.Step();
		Host.Wait(0.2f);
	}

	/// <summary>
	/// 107_mg_octopus: the 6x6 stones 100 apart, the middle 4x4 inside "bound" (x 250-650, y
	/// 200-600), stone (i, j) at (200 + 100i, 650 - 100j); the four column lamps off.
	/// </summary>
	public static Sprite[] Octopus()
	{
		Scene_107_mg_octopus mg = new GameObject("107_mg_octopus").AddComponent<Scene_107_mg_octopus>();
		for (int i = 0; i < 6; i++)
			for (int j = 0; j < 6; j++)
				Host.Sprite<Sprite>("sp_Stone" + i + "_" + j, mg.transform, 200 + 100 * i, 650 - 100 * j, 0, 100, 100);
		Add<BoxCollider>("bound", mg.transform, 450, 400).size = new Vector3(400, 400, 1);
		Sprite[] lamps = new Sprite[4];
		for (int i = 0; i < 4; i++)
			(lamps[i] = Host.Sprite<Sprite>("lamp" + i, mg.transform, 300 + 100 * i, 720, 0, 20, 20)).opacity = 0;
		EngineHost.SetField(mg, "m_lamps", lamps);
		return lamps;
	}

	/// <summary>
	/// The minigame panel as the levels hold it: skip and help buttons and the skip light.
	/// </summary>
	public static MinigamePanel Panel()
	{
		MinigamePanel panel = Add<MinigamePanel>("minigame_panel", null);
		panel.m_skipButton = UI.Button("skip", panel.transform, 900, 100);
		panel.m_helpButton = UI.Button("help", panel.transform, 960, 100);
		panel.m_skipLightSmall = Host.Sprite<Sprite>("light", panel.transform, 900, 150, -10);
		return panel;
	}

	/// <summary>
	/// 101_upside_down with the location's panels: the window to look at, the rope, the swing.
	/// </summary>
	public static void UpsideDown()
	{
		SceneBuilder.Panels();
		Scene_101_upside_down mg = new GameObject("101_upside_down").AddComponent<Scene_101_upside_down>();
		Transform root = mg.transform;
		Zone("portal_back", root, 512, 50);
		EngineHost.SetField(mg, "m_zoneTipWindow", Zone("zone_tip_window", root, 800, 600));
		EngineHost.SetField(mg, "m_zoneRope", Zone("zone_rope", root, 512, 400));
		EngineHost.SetField(mg, "m_animSwing", Sequence("anim_swing", root, 2));
		EngineHost.SetField(mg, "m_animHitWindow", Sequence("anim_hit_window", root, 1));
		foreach (string field in new[] { "m_SwingRoot", "m_layerRope", "m_indicator" })
			EngineHost.SetField(mg, field, Add<GameElement>(field, root));
	}

	/// <summary>
	/// 109_mg_fight: the stick and the fight's clips, each a second long.
	/// </summary>
	public static void Fight()
	{
		Scene_109_mg_fight mg = new GameObject("109_mg_fight").AddComponent<Scene_109_mg_fight>();
		Zone("portal_back", mg.transform, 512, 50);
		EngineHost.SetField(mg, "m_zoneStick", Zone("zone_stick", mg.transform, 512, 400));
		foreach (string clip in new[] { "Idle", "First", "Second", "Third", "Last" })
			EngineHost.SetField(mg, "m_anim" + clip, Sequence(clip, mg.transform, 1));
	}

	/// <summary>
	/// 109_mg_gossamer: a turning ring of four slots (top, right, bottom, left) around a fixed
	/// core of one; happy is blue-white-blue-white round the ring with the core empty, sad the
	/// other way round.
	/// </summary>
	public static void Gossamer()
	{
		const MG109_Gossamer.BallType B = MG109_Gossamer.BallType.Blue, W = MG109_Gossamer.BallType.White, N = MG109_Gossamer.BallType.None;
		Transform root = new GameObject("109_mg_gossamer").AddComponent<MG109_Gossamer>().transform;
		MG109_Ring big = Ring("ring_big", root, 0, 400, new[] { W, B, W, N }, new[] { B, W, B, W }, new[] { W, B, W, B });
		MG109_Ring core = Ring("ring_core", root, -10, 60, new[] { B }, new[] { N }, new[] { N });
		EngineHost.SetField(big, "m_isMovable", true);
		EngineHost.SetField(big, "m_size", 4);
		EngineHost.SetField(big, "m_neighborDown", core);
		EngineHost.SetField(core, "m_neighborUp", big);
	}

	static MG109_Ring Ring(string name, Transform root, float z, float size, MG109_Gossamer.BallType[] balls,
		MG109_Gossamer.BallType[] happy, MG109_Gossamer.BallType[] sad)
	{
		MG109_Ring ring = Host.Sprite<Sprite>(name, root, 512, 384, z, size, size).gameObject.AddComponent<MG109_Ring>();
		Vector2[] places = { new Vector2(0, 150), new Vector2(150, 0), new Vector2(0, -150), new Vector2(-150, 0) };
		for (int i = 0; i < balls.Length; i++)
		{
			Vector2 at = balls.Length == 1 ? Vector2.zero : places[i];
			MG109_Ball ball = Host.Sprite<Sprite>(name + "_ball" + i, ring.transform, at.x, at.y, -100, 40, 40).gameObject.AddComponent<MG109_Ball>();
			EngineHost.SetField(ball, "m_type", balls[i]);
			ring.Slots.Add(ball);
		}
		EngineHost.SetField(ring, "m_happyWinSequence", happy);
		EngineHost.SetField(ring, "m_sadWinSequence", sad);
		return ring;
	}
}
