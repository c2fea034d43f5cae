using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// For the location tests: the in-game panels (IngamePanel with InventoryPanel and
/// HiddenObjectPanel), the tool-found screen and the tutorial window as the scenes hold them, a
/// profile for the run, and the parts of the location scenes.
/// </summary>
public static class SceneBuilder
{
	public const string Profile = "test_h6b_location";

	public static T Add<T>(string name, Component parent, float x = 0, float y = 0, float z = -10) where T : Component
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, z);
		return go.AddComponent<T>();
	}

	/// <summary>
	/// A clickable zone (80 wide and high unless told) with its box collider.
	/// </summary>
	public static T Zone<T>(string name, Component parent, float x, float y, float size = 80) where T : ActiveZone
	{
		T zone = Add<T>(name, parent, x, y);
		zone.gameObject.AddComponent<BoxCollider>().size = new Vector3(size, size, 1);
		return zone;
	}

	public static ActiveZone Zone(string name, Component parent, float x, float y, float size = 80)
	{
		return Zone<ActiveZone>(name, parent, x, y, size);
	}

	/// <summary>
	/// A clickable picture 60 by 60, placed by its middle.
	/// </summary>
	public static T Sprite<T>(string name, Component parent, float x, float y) where T : Sprite
	{
		return Host.Sprite<T>(name, parent.transform, x, y, -10, 60, 60);
	}

	public static Sprite Sprite(string name, Component parent, float x, float y)
	{
		return Sprite<Sprite>(name, parent, x, y);
	}

	public static void Set(object target, string field, object value)
	{
		EngineHost.SetField(target, field, value);
	}

	/// <summary>
	/// Sets each named field of the scene to a part of that type and name.
	/// </summary>
	public static void Parts<T>(Component scene, params string[] fields) where T : Component
	{
		foreach (string field in fields)
			Set(scene, field, Add<T>(field, scene));
	}

	/// <summary>
	/// Sets each named field of the scene to a zone of that name, in a row across the middle.
	/// </summary>
	public static void Zones(Component scene, params string[] fields)
	{
		for (int i = 0; i < fields.Length; i++)
			Set(scene, fields[i], Zone(fields[i], scene, 250 + 120 * i, 400));
	}

	/// <summary>
	/// Opens the zoom over the plain location of ZoomWindow.
	/// </summary>
	public static void OpenZoom(string zoom)
	{
		Load("105_downstairs");
		App.LoadScreen(zoom);
		Host.Wait(0.6f);
	}

	/// <summary>
	/// A fresh engine with the tool-found screen and the tutorial window, the levels given, and a
	/// profile of the game type whose tutorial has been declined.
	/// </summary>
	public static void Boot(int gameType, params (string, Action)[] levels)
	{
		List<(string, Action)> all = new List<(string, Action)>(levels);
		all.Add(("tool_found_screen", ToolFoundScreen));
		Host.Boot(all.ToArray());
		EngineHost.RegisterPrefab("tutorial/tutorialWindow", TutorialWindow);
		Profiles.Remove(Profile);
		UI.UseProfile(Profile);
		Profiles.current.options.gameType = gameType;
		GameState.Set("ask_tutorial", true);
	}

	public static void End()
	{
		UI.DropProfiles(Profile);
	}

	public static void Load(string level)
	{
		App.LoadLevel(level);
		Host.Step(2);
	}

	/// <summary>
	/// The panels a location level holds: the in-game panel at the root, the inventory and the
	/// hidden-object panel under it.
	/// </summary>
	public static void Panels()
	{
		IngamePanel panel = Add<IngamePanel>("IngamePanel", null);
		Add<Button>("button_hint", panel, 960, 100).gameObject.AddComponent<BoxCollider>().size = new Vector3(60, 60, 1);
		Add<Sprite>("diary", panel);
		Sprite left = Add<Sprite>("panel_left", panel);
		Add<Button>("button_menu", left);
		Add<Sprite>("hint_circle", panel);
		Add<Sprite>("hint_light_small", panel);
		MeshFilter direction = Add<MeshFilter>("hint_direction", panel);
		direction.gameObject.AddComponent<MeshRenderer>();
		direction.sharedMesh = new Mesh();
		direction.sharedMesh.vertices = new Vector3[4];
		direction.sharedMesh.uv = new Vector2[4];
		Set(panel, "m_zoneDiary", Add<ActiveZone>("zone_diary", panel));
		Set(panel, "m_diaryHighlight", Add<CompositionSequence>("diary_highlight", panel));
		foreach (string field in new[] { "m_diaryParticles", "m_diaryOpenHighlight", "m_diaryClosedHighlight", "m_tipBg",
			"m_hintFill0", "m_hintFill1", "m_hintFill2", "m_hintFill3", "m_hintFill4", "m_hintFill5" })
			Set(panel, field, Add<Sprite>(field, panel));
		Set(panel, "m_buttonStrategyGuide", Add<Button>("button_guide", panel));
		panel.m_tipText = UI.Text("tip_text", panel.transform);
		panel.m_panelLeft = left.gameObject;
		panel.m_panelRight = new GameObject("panel_right");
		panel.m_topFade = Add<ColorPlane>("top_fade", panel);
		panel.m_bottomFade = Add<ColorPlane>("bottom_fade", panel);

		InventoryPanel inventory = Add<InventoryPanel>("inventory", null);
		Add<Transform>("inventory_down", inventory);
		Add<Transform>("inventory_active", inventory);
		for (int i = 1; i <= 7; i++)
			Host.Sprite<InventorySlot>("item_slot" + i, inventory.transform, 250 + 87.5f * (i - 1), 40, -50, 80, 80);
		Host.Sprite<InventorySlot>("item_slot_ex", inventory.transform, -300, 40, -50, 80, 80);
		Set(inventory, "m_buttonScrollLeft", Host.Sprite<Button>("scroll_left", inventory.transform, 170, 40, -50, 40, 40));
		Set(inventory, "m_buttonScrollRight", Host.Sprite<Button>("scroll_right", inventory.transform, 860, 40, -50, 40, 40));
		Set(inventory, "m_btnInventoryLocked", Host.Sprite<Button>("unlock", inventory.transform, 950, 40, -50, 40, 40));
		Set(inventory, "m_btnInventoryUnlocked", Host.Sprite<Button>("lock", inventory.transform, 950, 40, -50, 40, 40));
		foreach (string field in new[] { "m_wheelLeftBig", "m_wheelLeftSmall", "m_wheelRightBig", "m_wheelRightSmall" })
			Set(inventory, field, Add<Sprite>(field, inventory));

		HiddenObjectPanel ho = Add<HiddenObjectPanel>("ho_panel", null);
		Host.Sprite<Sprite>("ho_panel_background", ho.transform, 512, 50, 0, 10, 10);
	}

	public static IngamePanel panel
	{
		get { return IngamePanel.instance; }
	}

	public static InventorySlot Slot(int index)
	{
		return InventoryPanel.instance.slots[index];
	}

	public static string Tip()
	{
		return panel.m_tipText.text;
	}

	static ToolFoundScreen s_toolFound;

	public static void ToolFoundScreen()
	{
		GameObject root = new GameObject("tool_found_screen");
		ToolFoundScreen screen = s_toolFound = root.AddComponent<ToolFoundScreen>();
		screen.m_fade = UI.Fade(root.transform);
		screen.m_title = UI.Text("title", root.transform);
		screen.m_yhvf = UI.Text("yhvf", root.transform);
		screen.m_toolNameTitle = UI.Text("tool_name", root.transform);
		screen.m_closeButton = UI.Button("close", root.transform, 512, 200);
	}

	/// <summary>
	/// The name the tool-found screen shows; it is closed with its button.
	/// </summary>
	public static string TakeFoundTool()
	{
		Host.Step(2);
		string name = s_toolFound.m_toolNameTitle.text;
		Host.Click(s_toolFound.m_closeButton);
		Host.Wait(0.6f);
		return name;
	}

	static GameObject TutorialWindow()
	{
		TutorialWindow window = Add<TutorialWindow>("tutorialWindow", null);
		window.window = Add<Sprite>("window", window);
		window.arrow = Add<Sprite>("arrow", window);
		window.additionalArrow = Add<Sprite>("additional_arrow", window);
		window.text = UI.Text("text", window.transform);
		window.actionText = UI.Text("action_text", window.transform);
		window.blockZone = Add<ActiveZone>("block_zone", window);
		return window.gameObject;
	}

	/// <summary>
	/// 01_shore: the zoom on the key, the way on to 02_stairway, the hidden-object portal and three
	/// places that tell tips.
	/// </summary>
	public static (string, Action) Shore()
	{
		return ("01_shore", () =>
		{
			Panels();
			Scene_01_shore scene = Add<Scene_01_shore>("01_shore", null, 0, 0, 0);
			Host.Sprite<Sprite>("background", scene.transform, 512, 384, 0, 1024, 768);
			Zone("zone_zoom_key", scene, 300, 300);
			Zone("portal_forward", scene, 900, 400);
			Zone("tip_boat", scene, 150, 500);
			Zone("tip_lighthouse", scene, 300, 600);
			Zone("tip_cliff", scene, 450, 600);
			Set(scene, "m_portalHO", Zone<HOPortal>("portal_ho", scene, 600, 300));
			foreach (string field in new[] { "m_layerBridgeUp", "m_layerDoorOpen", "m_layerHangingBoat" })
				Set(scene, field, Host.Sprite<Sprite>(field, scene.transform, 0, 0, 1, 1, 1));
		});
	}

	/// <summary>
	/// 01_zoom_key: three glasses over the key, the slot for the lighthouse sign and the compass
	/// behind it.
	/// </summary>
	public static (string, Action) ZoomKey()
	{
		return ("01_zoom_key", () =>
		{
			Scene_01_zoom_key zoom = Add<Scene_01_zoom_key>("01_zoom_key", null, 0, 0, 0);
			Sprite("glass_1", zoom, 400, 400);
			Sprite("glass_2", zoom, 480, 400);
			Sprite("glass_3", zoom, 560, 400);
			zoom.m_key = Host.Sprite<Sprite>("key", zoom.transform, 480, 400, -5, 60, 60);
			Zone("tip_sign_slot", zoom, 400, 250);
			Set(zoom, "m_zoneApplySign", Zone("zone_apply_sign", zoom, 550, 250));
			Set(zoom, "m_zoneTakeCompass", Zone("zone_take_compass", zoom, 650, 250));
			Set(zoom, "m_animApplySign", Add<CompositionSequence>("anim_apply_sign", zoom));
		});
	}

	/// <summary>
	/// An object to find, tagged as the search scenes tag them.
	/// </summary>
	public static T Item<T>(string name, Component parent, float x, float y) where T : Sprite
	{
		T item = Sprite<T>(name, parent, x, y);
		item.gameObject.tag = HiddenObjectScene.c_objectTag;
		return item;
	}

	/// <summary>
	/// 01_shore_ho in its first round: an anchor to find at random, the stone and the newspaper
	/// (shown big as a postcard), the coins in the purse, and the cabin door that opens once its
	/// handle is fitted, with the rifle and the bag inside; more objects to find at random if told.
	/// </summary>
	public static (string, Action) ShoreHO(int more = 0)
	{
		return ("01_shore_ho", () =>
		{
			Panels();
			Scene_01_shore_ho scene = Add<Scene_01_shore_ho>("01_shore_ho", null, 0, 0, 0);
			for (int i = 0; i < more; i++)
				Item<Sprite>("item" + i, scene, 100 + 60 * i, 650);
			Item<Sprite>("anchor", scene, 200, 500);
			Item<Sprite>("stone", scene, 300, 500);
			Item<Sprite>("newspaper", scene, 400, 500);
			Item<Sprite>("riffle", scene, 700, 300);
			Item<Sprite>("bag", scene, 800, 300);
			Add<Sprite>("layer_door_inside", scene);
			Add<Sprite>("layer_door_open", scene);
			scene.m_openDoor = Zone("zone_open_door", scene, 750, 300, 200);
			scene.m_openDoor.z = -5;
			scene.m_doorHandle = Sprite("door_handle", scene, 500, 200);
			scene.m_openHatch = Zone("zone_open_hatch", scene, 200, 200);
			scene.m_closeHatch = Zone("zone_close_hatch", scene, 200, 200);
			foreach (string field in new[] { "m_doorHandleInPlace", "m_hatchRing", "m_hatchRingInPlaceOver" })
				Set(scene, field, Add<Sprite>(field, scene));
			Set(scene, "m_purseAnim", Add<CompositionSequence>("purse_anim", scene));
			Set(scene, "m_dirtCleaningAnim", Add<CompositionSequence>("dirt_cleaning_anim", scene));
			Set(scene, "m_dirtCleaningRags", Add<CompositionElement>("dirt_cleaning_rags", scene));
			Set(scene, "m_layerGlassDirt", Add<CompositionElement>("layer_glass_dirt", scene));
			Set(scene, "m_purse", Sprite<CompositionElement>("purse", scene, 600, 550));
			Set(scene, "m_coins", Item<CompositionElement>("coins", scene, 700, 550));
			Sprite big = Host.Sprite<Sprite>("newspaper_big", scene.transform, 512, 384, -800, 400, 300);
			big.Hide();
			Set(scene, "m_newspaperBig", big);
		});
	}

	/// <summary>
	/// 105_zoom_window, which holds the third piece of the cube, over a plain location.
	/// </summary>
	public static (string, Action)[] ZoomWindow()
	{
		return new (string, Action)[] {
			("105_downstairs", () => { Panels(); Add<QuestScene>("105_downstairs", null, 0, 0, 0); }),
			("105_zoom_window", () =>
			{
				Scene_105_zoom_window zoom = Add<Scene_105_zoom_window>("105_zoom_window", null, 0, 0, 0);
				Set(zoom, "m_layerCube", Add<Sprite>("layer_cube", zoom));
				Set(zoom, "m_zoneTakeCube", Zone("zone_take_cube", zoom, 500, 400));
			}) };
	}

	/// <summary>
	/// 106_secret_room with its three fires, none lit yet, and 106_zoom_bed over it: the patch, the
	/// two pillows, the screwdriver under them and the notes, shown big when taken.
	/// </summary>
	public static (string, Action)[] SecretRoom()
	{
		return new (string, Action)[] {
			("106_secret_room", () =>
			{
				Panels();
				Scene_106_secret_room room = Add<Scene_106_secret_room>("106_secret_room", null, 0, 0, 0);
				Parts<CompositionSequence>(room, "m_animFire1Start", "m_animFire2Start", "m_animFire3Start", "m_animFire1Cycle",
					"m_animFire2Cycle", "m_animFire3Cycle", "m_animCaterpillar", "m_animSpider");
				Add<CompositionSequence>("fire_3_cycle_1", GameObject.Find("m_animFire3Start").transform);
				Zones(room, "m_zoneApplyTorch", "m_zoneApplyMatch", "m_zoneUseMatch1", "m_zoneUseMatch2", "m_zoneOpenCorridor",
					"m_portalCorridor", "m_zoneZoomBed", "m_zoneZoomStove");
				Parts<Sprite>(room, "m_layerCorridorOpen");
			}),
			("106_zoom_bed", () =>
			{
				Scene_106_zoom_bed zoom = Add<Scene_106_zoom_bed>("106_zoom_bed", null, 0, 0, 0);
				Parts<Sprite>(zoom, "m_layerScrewdriver", "m_layerPillow1", "m_layerPillow2", "m_layerPillow1Moved",
					"m_layerPillow2Moved", "m_layerPatch", "m_layerNotes");
				Sprite big = Host.Sprite<Sprite>("notes_big", zoom.transform, 512, 384, -800, 400, 300);
				big.Hide();
				Set(zoom, "m_layerNotesBig", big);
				Zones(zoom, "m_zoneTakePatch", "m_zoneMovePillow1", "m_zoneMovePillow2", "m_zoneTakeScrewdriver", "m_zoneTakeNotes");
			}) };
	}

	/// <summary>
	/// 105_zoom_floor, a location of its own: the sack, the brick and the cannonball are all
	/// applied on one zone, then the stone, brick and cannonball go into the sack.
	/// </summary>
	public static (string, Action) Floor()
	{
		return ("105_zoom_floor", () =>
		{
			Panels();
			Scene_105_zoom_floor scene = Add<Scene_105_zoom_floor>("105_zoom_floor", null, 0, 0, 0);
			Zone("portal_back", scene, 500, 100);
			Set(scene, "m_zoneApplyItems", Zone("zone_apply_items", scene, 500, 400));
			Set(scene, "m_zoneSack", Zone("zone_sack", scene, 500, 400));
			Set(scene, "m_stone", Sprite("stone", scene, 300, 300));
			Set(scene, "m_zoneTakeStone", Zone("zone_take_stone", scene, 300, 300));
			foreach (string field in new[] { "m_brick", "m_cannonball", "m_sack_empty", "m_sack_filling_1", "m_sack_filling_2", "m_sack_full" })
				Set(scene, field, Add<Sprite>(field, scene));
			foreach (string field in new[] { "m_zoneTakeCannonball", "m_zoneTakeBrick", "m_zoneTakeSack", "m_tipStone", "m_tipCore", "m_tipBrick" })
				Set(scene, field, Zone(field, scene, 700, 600));
		});
	}
}
