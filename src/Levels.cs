/*
 * Maps each scene key to the project path of its Unity scene file. The table is built once, on the
 * first call to List, and kept in a static field; every later call returns that same dictionary.
 * Keys are the names the scenes use to reach each other, such as the "01_shore" that
 * Scene_00_intro passes to App.LoadLevel and the "01_zoom_key", "01_shore_ho" and "02_stairway"
 * that Scene_01_shore links to. A scene file's name is always its key followed by .unity; only the
 * folder part varies.
 */
using System.Collections.Generic;

/// <summary>
/// Static, so there is no instance and no setup call; List is the only public way in.
/// </summary>
public static class Levels
{
	/// <summary>
	/// Null until the first List call. Only Create writes it, in one assignment at its end, so it
	/// holds either nothing or the complete table.
	/// </summary>
	private static Dictionary<string, string> s_levelsList = null;

	/// <summary>
	/// Builds the whole table in a local dictionary and stores it only after the last Add succeeds.
	/// Dictionary.Add throws ArgumentException on a key already present, so every key below must be
	/// unique. If one repeats, the throw skips the assignment, the field stays null, and the next
	/// List call runs Create again and throws again.
	/// </summary>
	private static void Create()
	{
		// Each Add pairs a key with a path string; nothing here checks that the path exists, and
		// each string is stored exactly as written.
		var levels = new Dictionary<string, string>();
		// Most paths follow Assets/scenes/<folder>/<key>.unity, with the folder named after the
		// main location of that number: "00_intro" gives Assets/scenes/00_intro/00_intro.unity.
		levels.Add("00_intro", "Assets/scenes/00_intro/00_intro.unity");
		levels.Add("01_shore", "Assets/scenes/01_shore/01_shore.unity");
		// Keys ending in "_ho" sit in the folder of the location whose prefix they share;
		// Scene_01_shore opens this one through CreateHOLink.
		levels.Add("01_shore_ho", "Assets/scenes/01_shore/01_shore_ho.unity");
		// Zoom keys also live in their location's folder, here 01_shore; Scene_01_shore opens this
		// one through CreateZoomLink on zone_zoom_key. The number prefix keeps repeated names
		// apart: "zoom_window" appears under 03, 14, 17, 21, 23, 105 and 115 as seven distinct
		// keys.
		levels.Add("01_zoom_key", "Assets/scenes/01_shore/01_zoom_key.unity");
		// Scene_01_shore reaches this key through CreateLevelLink on portal_forward.
		levels.Add("02_stairway", "Assets/scenes/02_stairway/02_stairway.unity");
		levels.Add("02_zoom_barrel", "Assets/scenes/02_stairway/02_zoom_barrel.unity");
		levels.Add("02_zoom_boat", "Assets/scenes/02_stairway/02_zoom_boat.unity");
		levels.Add("02_zoom_lock", "Assets/scenes/02_stairway/02_zoom_lock.unity");
		levels.Add("02_zoom_plate", "Assets/scenes/02_stairway/02_zoom_plate.unity");
		// Unlike the zoom keys of the same number, this "_mg_" key has its own folder named after
		// the key instead of 02_stairway, as do most "_mg_" entries; 13_mg_rings and 30_mg_signs
		// are the two that stay inside their location's folder.
		levels.Add("02_mg_weights", "Assets/scenes/02_mg_weights/02_mg_weights.unity");
		levels.Add("03_boat_street", "Assets/scenes/03_boat_street/03_boat_street.unity");
		levels.Add("03_zoom_window", "Assets/scenes/03_boat_street/03_zoom_window.unity");
		levels.Add("03_zoom_stash", "Assets/scenes/03_boat_street/03_zoom_stash.unity");
		levels.Add("03_zoom_boat_corner", "Assets/scenes/03_boat_street/03_zoom_boat_corner.unity");
		levels.Add("03_boat_street_ho", "Assets/scenes/03_boat_street/03_boat_street_ho.unity");
		levels.Add("04_house_street", "Assets/scenes/04_house_street/04_house_street.unity");
		levels.Add("04_zoom_stone", "Assets/scenes/04_house_street/04_zoom_stone.unity");
		levels.Add("04_zoom_block", "Assets/scenes/04_house_street/04_zoom_block.unity");
		levels.Add("04_mg_snake", "Assets/scenes/04_mg_snake/04_mg_snake.unity");
		levels.Add("05_house_inside", "Assets/scenes/05_house_inside/05_house_inside.unity");
		levels.Add("05_zoom_binoculars", "Assets/scenes/05_house_inside/05_zoom_binoculars.unity");
		levels.Add("05_zoom_buoy", "Assets/scenes/05_house_inside/05_zoom_buoy.unity");
		levels.Add("05_zoom_door", "Assets/scenes/05_house_inside/05_zoom_door.unity");
		levels.Add("05_zoom_folder", "Assets/scenes/05_house_inside/05_zoom_folder.unity");
		levels.Add("05_zoom_ladder", "Assets/scenes/05_house_inside/05_zoom_ladder.unity");
		levels.Add("05_zoom_newspaper", "Assets/scenes/05_house_inside/05_zoom_newspaper.unity");
		levels.Add("05_zoom_letter", "Assets/scenes/05_house_inside/05_zoom_letter.unity");
		levels.Add("05_house_inside_ho", "Assets/scenes/05_house_inside/05_house_inside_ho.unity");
		levels.Add("06_cliff", "Assets/scenes/06_cliff/06_cliff.unity");
		// Here the "_ho" key comes before the location's zoom keys, elsewhere after them; entry
		// order has no effect on lookups by key.
		levels.Add("06_cliff_ho", "Assets/scenes/06_cliff/06_cliff_ho.unity");
		levels.Add("06_zoom_net", "Assets/scenes/06_cliff/06_zoom_net.unity");
		levels.Add("06_zoom_pine", "Assets/scenes/06_cliff/06_zoom_pine.unity");
		levels.Add("07_cemetery_gate", "Assets/scenes/07_cemetery_gate/07_cemetery_gate.unity");
		levels.Add("07_zoom_cart", "Assets/scenes/07_cemetery_gate/07_zoom_cart.unity");
		levels.Add("07_zoom_chain", "Assets/scenes/07_cemetery_gate/07_zoom_chain.unity");
		levels.Add("07_zoom_stump", "Assets/scenes/07_cemetery_gate/07_zoom_stump.unity");
		levels.Add("07_zoom_board", "Assets/scenes/07_cemetery_gate/07_zoom_board.unity");
		levels.Add("08_cemetery", "Assets/scenes/08_cemetery/08_cemetery.unity");
		levels.Add("08_zoom_grave", "Assets/scenes/08_cemetery/08_zoom_grave.unity");
		levels.Add("08_zoom_hole", "Assets/scenes/08_cemetery/08_zoom_hole.unity");
		levels.Add("08_zoom_photo", "Assets/scenes/08_cemetery/08_zoom_photo.unity");
		levels.Add("09_cemetery_ship", "Assets/scenes/09_cemetery_ship/09_cemetery_ship.unity");
		// These two zoom keys break the pattern: each has a folder named after itself instead of
		// 09_cemetery_ship, so a path cannot be rebuilt from the key's number alone.
		levels.Add("09_zoom_cell", "Assets/scenes/09_zoom_cell/09_zoom_cell.unity");
		levels.Add("09_zoom_trap", "Assets/scenes/09_zoom_trap/09_zoom_trap.unity");
		levels.Add("09_cemetery_ship_ho", "Assets/scenes/09_cemetery_ship/09_cemetery_ship_ho.unity");
		levels.Add("10_cemetery_ship_stern", "Assets/scenes/10_cemetery_ship_stern/10_cemetery_ship_stern.unity");
		levels.Add("10_zoom_harpoon", "Assets/scenes/10_cemetery_ship_stern/10_zoom_harpoon.unity");
		levels.Add("10_zoom_barrel", "Assets/scenes/10_cemetery_ship_stern/10_zoom_barrel.unity");
		levels.Add("10_zoom_lantern", "Assets/scenes/10_cemetery_ship_stern/10_zoom_lantern.unity");
		levels.Add("10_zoom_chest", "Assets/scenes/10_cemetery_ship_stern/10_zoom_chest.unity");
		levels.Add("11_old_ships", "Assets/scenes/11_old_ships/11_old_ships.unity");
		levels.Add("11_zoom_boat", "Assets/scenes/11_old_ships/11_zoom_boat.unity");
		levels.Add("11_zoom_ladder", "Assets/scenes/11_old_ships/11_zoom_ladder.unity");
		levels.Add("11_zoom_broken_ship", "Assets/scenes/11_old_ships/11_zoom_broken_ship.unity");
		levels.Add("11_zoom_newspaper", "Assets/scenes/11_old_ships/11_zoom_newspaper.unity");
		levels.Add("12_ship_street", "Assets/scenes/12_ship_street/12_ship_street.unity");
		levels.Add("12_zoom_door", "Assets/scenes/12_ship_street/12_zoom_door.unity");
		levels.Add("12_zoom_hatch", "Assets/scenes/12_ship_street/12_zoom_hatch.unity");
		levels.Add("12_zoom_wall", "Assets/scenes/12_ship_street/12_zoom_wall.unity");
		levels.Add("12_ship_street_ho", "Assets/scenes/12_ship_street/12_ship_street_ho.unity");
		levels.Add("13_captain_room", "Assets/scenes/13_captain_room/13_captain_room.unity");
		levels.Add("13_zoom_tube", "Assets/scenes/13_captain_room/13_zoom_tube.unity");
		levels.Add("13_zoom_machine", "Assets/scenes/13_captain_room/13_zoom_machine.unity");
		levels.Add("13_zoom_book", "Assets/scenes/13_captain_room/13_zoom_book.unity");
		// Here the "_mg_" scene stays in the location folder, Assets/scenes/13_captain_room.
		levels.Add("13_mg_rings", "Assets/scenes/13_captain_room/13_mg_rings.unity");
		levels.Add("14_ship_saloon", "Assets/scenes/14_ship_saloon/14_ship_saloon.unity");
		levels.Add("14_ship_saloon_ho", "Assets/scenes/14_ship_saloon/14_ship_saloon_ho.unity");
		levels.Add("14_zoom_chair", "Assets/scenes/14_ship_saloon/14_zoom_chair.unity");
		levels.Add("14_zoom_window", "Assets/scenes/14_ship_saloon/14_zoom_window.unity");
		levels.Add("14_zoom_floor", "Assets/scenes/14_ship_saloon/14_zoom_floor.unity");
		levels.Add("15_lighthouse_street", "Assets/scenes/15_lighthouse_street/15_lighthouse_street.unity");
		levels.Add("15_zoom_stone", "Assets/scenes/15_lighthouse_street/15_zoom_stone.unity");
		levels.Add("16_lighthouse_entrance", "Assets/scenes/16_lighthouse_entrance/16_lighthouse_entrance.unity");
		levels.Add("16_zoom_wall", "Assets/scenes/16_lighthouse_entrance/16_zoom_wall.unity");
		levels.Add("16_mg_compass", "Assets/scenes/16_mg_compass/16_mg_compass.unity");
		levels.Add("17_living_room", "Assets/scenes/17_living_room/17_living_room.unity");
		levels.Add("17_zoom_window", "Assets/scenes/17_living_room/17_zoom_window.unity");
		levels.Add("17_zoom_fireplace", "Assets/scenes/17_living_room/17_zoom_fireplace.unity");
		levels.Add("17_zoom_ship", "Assets/scenes/17_living_room/17_zoom_ship.unity");
		levels.Add("17_zoom_hatch", "Assets/scenes/17_living_room/17_zoom_hatch.unity");
		levels.Add("17_zoom_photo", "Assets/scenes/17_living_room/17_zoom_photo.unity");
		// This "_mg_" scene sits outside 17_living_room, in its own 17_mg_hexagon folder.
		levels.Add("17_mg_hexagon", "Assets/scenes/17_mg_hexagon/17_mg_hexagon.unity");
		levels.Add("18_lighthouse_underground", "Assets/scenes/18_lighthouse_underground/18_lighthouse_underground.unity");
		levels.Add("18_lighthouse_underground_ho", "Assets/scenes/18_lighthouse_underground/18_lighthouse_underground_ho.unity");
		levels.Add("18_zoom_hasp", "Assets/scenes/18_lighthouse_underground/18_zoom_hasp.unity");
		levels.Add("18_zoom_stove", "Assets/scenes/18_lighthouse_underground/18_zoom_stove.unity");
		levels.Add("18_zoom_stash", "Assets/scenes/18_lighthouse_underground/18_zoom_stash.unity");
		levels.Add("18_mg_dice", "Assets/scenes/18_mg_dice/18_mg_dice.unity");
		levels.Add("19_room_underground", "Assets/scenes/19_room_underground/19_room_underground.unity");
		levels.Add("19_room_underground_ho", "Assets/scenes/19_room_underground/19_room_underground_ho.unity");
		levels.Add("19_zoom_brick", "Assets/scenes/19_room_underground/19_zoom_brick.unity");
		levels.Add("19_zoom_straw", "Assets/scenes/19_room_underground/19_zoom_straw.unity");
		levels.Add("20_tower_downstairs", "Assets/scenes/20_tower_downstairs/20_tower_downstairs.unity");
		levels.Add("20_tower_downstairs_ho", "Assets/scenes/20_tower_downstairs/20_tower_downstairs_ho.unity");
		levels.Add("20_zoom_barrel", "Assets/scenes/20_tower_downstairs/20_zoom_barrel.unity");
		levels.Add("20_zoom_rope", "Assets/scenes/20_tower_downstairs/20_zoom_rope.unity");
		levels.Add("21_tower_upstairs", "Assets/scenes/21_tower_upstairs/21_tower_upstairs.unity");
		levels.Add("21_zoom_window", "Assets/scenes/21_tower_upstairs/21_zoom_window.unity");
		levels.Add("22_light_room_door", "Assets/scenes/22_light_room_door/22_light_room_door.unity");
		levels.Add("22_zoom_lock", "Assets/scenes/22_light_room_door/22_zoom_lock.unity");
		levels.Add("22_zoom_torch", "Assets/scenes/22_light_room_door/22_zoom_torch.unity");
		levels.Add("23_light_room", "Assets/scenes/23_light_room/23_light_room.unity");
		levels.Add("23_zoom_diary", "Assets/scenes/23_light_room/23_zoom_diary.unity");
		levels.Add("23_zoom_window", "Assets/scenes/23_light_room/23_zoom_window.unity");
		levels.Add("23_zoom_door", "Assets/scenes/23_light_room/23_zoom_door.unity");
		// 23_mg_blocks follows the separate-folder rule; compare 30_mg_signs below.
		levels.Add("23_mg_blocks", "Assets/scenes/23_mg_blocks/23_mg_blocks.unity");
		levels.Add("24_house_exit", "Assets/scenes/24_house_exit/24_house_exit.unity");
		levels.Add("24_zoom_door", "Assets/scenes/24_house_exit/24_zoom_door.unity");
		// The folder name differs from the key, 24_mg_lampPuzzle against 24_mg_lamp_puzzle, so
		// this path must be looked up here rather than built from the key.
		levels.Add("24_mg_lamp_puzzle", "Assets/scenes/24_mg_lampPuzzle/24_mg_lamp_puzzle.unity");
		levels.Add("25_bridge", "Assets/scenes/25_bridge/25_bridge.unity");
		levels.Add("25_zoom_winch", "Assets/scenes/25_bridge/25_zoom_winch.unity");
		levels.Add("25_zoom_costume", "Assets/scenes/25_bridge/25_zoom_costume.unity");
		levels.Add("25_zoom_button", "Assets/scenes/25_bridge/25_zoom_button.unity");
		levels.Add("25_zoom_wire", "Assets/scenes/25_bridge/25_zoom_wire.unity");
		levels.Add("26_under_water", "Assets/scenes/26_under_water/26_under_water.unity");
		levels.Add("26_zoom_skeleton", "Assets/scenes/26_under_water/26_zoom_skeleton.unity");
		levels.Add("26_mg_hanoj", "Assets/scenes/26_mg_hanoj/26_mg_hanoj.unity");
		levels.Add("27_bank", "Assets/scenes/27_bank/27_bank.unity");
		levels.Add("27_zoom_cross", "Assets/scenes/27_bank/27_zoom_cross.unity");
		levels.Add("27_zoom_name", "Assets/scenes/27_bank/27_zoom_name.unity");
		levels.Add("27_zoom_stones", "Assets/scenes/27_bank/27_zoom_stones.unity");
		levels.Add("27_zoom_bear", "Assets/scenes/27_bank/27_zoom_bear.unity");
		levels.Add("27_zoom_net", "Assets/scenes/27_bank/27_zoom_net.unity");
		levels.Add("28_attic", "Assets/scenes/28_attic/28_attic.unity");
		levels.Add("28_zoom_table", "Assets/scenes/28_attic/28_zoom_table.unity");
		levels.Add("28_zoom_chest", "Assets/scenes/28_attic/28_zoom_chest.unity");
		levels.Add("28_zoom_notebook", "Assets/scenes/28_attic/28_zoom_notebook.unity");
		levels.Add("28_zoom_scroll", "Assets/scenes/28_attic/28_zoom_scroll.unity");
		levels.Add("28_mg_barrel", "Assets/scenes/28_mg_barrel/28_mg_barrel.unity");
		levels.Add("29_cave_entrance", "Assets/scenes/29_cave_entrance/29_cave_entrance.unity");
		levels.Add("29_zoom_ring", "Assets/scenes/29_cave_entrance/29_zoom_ring.unity");
		levels.Add("29_zoom_sign_slot", "Assets/scenes/29_cave_entrance/29_zoom_sign_slot.unity");
		levels.Add("29_zoom_stairs", "Assets/scenes/29_cave_entrance/29_zoom_stairs.unity");
		levels.Add("29_zoom_head", "Assets/scenes/29_cave_entrance/29_zoom_head.unity");
		levels.Add("29_zoom_wall", "Assets/scenes/29_cave_entrance/29_zoom_wall.unity");
		levels.Add("29_mg_joints", "Assets/scenes/29_mg_joints/29_mg_joints.unity");
		levels.Add("30_cave", "Assets/scenes/30_cave/30_cave.unity");
		// Like 13_mg_rings, this one sits in its location's folder, 30_cave.
		levels.Add("30_mg_signs", "Assets/scenes/30_cave/30_mg_signs.unity");
		levels.Add("31_radio_room", "Assets/scenes/31_radio_room/31_radio_room.unity");
		levels.Add("31_zoom_radio", "Assets/scenes/31_radio_room/31_zoom_radio.unity");
		levels.Add("31_zoom_note", "Assets/scenes/31_radio_room/31_zoom_note.unity");
		levels.Add("31_mg_vertex", "Assets/scenes/31_mg_vertex/31_mg_vertex.unity");
		levels.Add("32_ancient", "Assets/scenes/32_ancient/32_ancient.unity");
		levels.Add("32_zoom_footprint", "Assets/scenes/32_ancient/32_zoom_footprint.unity");
		levels.Add("32_zoom_ring", "Assets/scenes/32_ancient/32_zoom_ring.unity");
		levels.Add("77_outro", "Assets/scenes/77_outro/77_outro.unity");
		// From here on every path has an extra CE folder level,
		// Assets/scenes/CE/<folder>/<key>.unity, and every key starts with a number of 100 or
		// more; inside CE the same location-folder pattern applies.
		levels.Add("100_intro", "Assets/scenes/CE/100_intro/100_intro.unity");
		levels.Add("101_upside_down", "Assets/scenes/CE/101_upside_down/101_upside_down.unity");
		levels.Add("102_upstairs", "Assets/scenes/CE/102_upstairs/102_upstairs.unity");
		levels.Add("102_zoom_wall", "Assets/scenes/CE/102_upstairs/102_zoom_wall.unity");
		levels.Add("102_zoom_floor", "Assets/scenes/CE/102_upstairs/102_zoom_floor.unity");
		levels.Add("103_before_lightroom", "Assets/scenes/CE/103_before_lightroom/103_before_lightroom.unity");
		levels.Add("103_zoom_torch", "Assets/scenes/CE/103_before_lightroom/103_zoom_torch.unity");
		// 103_mg_cubes, like most "_mg_" keys, gets its own folder under CE.
		levels.Add("103_mg_cubes", "Assets/scenes/CE/103_mg_cubes/103_mg_cubes.unity");
		levels.Add("104_lightroom", "Assets/scenes/CE/104_lightroom/104_lightroom.unity");
		levels.Add("104_zoom_chess", "Assets/scenes/CE/104_lightroom/104_zoom_chess.unity");
		levels.Add("104_zoom_engine", "Assets/scenes/CE/104_lightroom/104_zoom_engine.unity");
		// 104_zoom_engine and 104_zoom_engine_cover are separate keys; one being a prefix of the
		// other does not matter, since the dictionary matches whole strings.
		levels.Add("104_zoom_engine_cover", "Assets/scenes/CE/104_lightroom/104_zoom_engine_cover.unity");
		levels.Add("105_downstairs", "Assets/scenes/CE/105_downstairs/105_downstairs.unity");
		levels.Add("105_downstairs_ho", "Assets/scenes/CE/105_downstairs/105_downstairs_ho.unity");
		levels.Add("105_zoom_window", "Assets/scenes/CE/105_downstairs/105_zoom_window.unity");
		levels.Add("105_zoom_wall", "Assets/scenes/CE/105_downstairs/105_zoom_wall.unity");
		levels.Add("105_zoom_floor", "Assets/scenes/CE/105_downstairs/105_zoom_floor.unity");
		levels.Add("105_zoom_chest", "Assets/scenes/CE/105_downstairs/105_zoom_chest.unity");
		levels.Add("106_secret_room", "Assets/scenes/CE/106_secret_room/106_secret_room.unity");
		levels.Add("106_zoom_bed", "Assets/scenes/CE/106_secret_room/106_zoom_bed.unity");
		levels.Add("106_zoom_stove", "Assets/scenes/CE/106_secret_room/106_zoom_stove.unity");
		levels.Add("107_corridor", "Assets/scenes/CE/107_corridor/107_corridor.unity");
		levels.Add("107_zoom_niche", "Assets/scenes/CE/107_corridor/107_zoom_niche.unity");
		levels.Add("107_zoom_sack", "Assets/scenes/CE/107_corridor/107_zoom_sack.unity");
		levels.Add("107_zoom_stone", "Assets/scenes/CE/107_corridor/107_zoom_stone.unity");
		levels.Add("107_zoom_lock", "Assets/scenes/CE/107_corridor/107_zoom_lock.unity");
		levels.Add("107_mg_octopus", "Assets/scenes/CE/107_mg_octopus/107_mg_octopus.unity");
		levels.Add("108_cave_bridge", "Assets/scenes/CE/108_cave_bridge/108_cave_bridge.unity");
		levels.Add("108_zoom_gong", "Assets/scenes/CE/108_cave_bridge/108_zoom_gong.unity");
		// This "_ho" key comes after its location's zoom key and shares the 108_cave_bridge
		// folder.
		levels.Add("108_cave_bridge_ho", "Assets/scenes/CE/108_cave_bridge/108_cave_bridge_ho.unity");
		levels.Add("109_cave", "Assets/scenes/CE/109_cave/109_cave.unity");
		// Two "_mg_" keys share the 109 prefix, each with its own folder, while 109_cave keeps the
		// location scene.
		levels.Add("109_mg_fight", "Assets/scenes/CE/109_mg_fight/109_mg_fight.unity");
		levels.Add("109_mg_gossamer", "Assets/scenes/CE/109_mg_gossamer/109_mg_gossamer.unity");
		levels.Add("110_cave_entrance", "Assets/scenes/CE/110_cave_entrance/110_cave_entrance.unity");
		levels.Add("111_boat_street", "Assets/scenes/CE/111_boat_street/111_boat_street.unity");
		levels.Add("111_boat_street_ho", "Assets/scenes/CE/111_boat_street/111_boat_street_ho.unity");
		levels.Add("112_stairway", "Assets/scenes/CE/112_stairway/112_stairway.unity");
		levels.Add("113_boat_last", "Assets/scenes/CE/113_boat_last/113_boat_last.unity");
		levels.Add("113_zoom_hand", "Assets/scenes/CE/113_boat_last/113_zoom_hand.unity");
		levels.Add("113_zoom_boat", "Assets/scenes/CE/113_boat_last/113_zoom_boat.unity");
		levels.Add("113_zoom_anchor", "Assets/scenes/CE/113_boat_last/113_zoom_anchor.unity");
		// 114_window and 115_window are separate locations with separate folders despite the
		// shared word.
		levels.Add("114_window", "Assets/scenes/CE/114_window/114_window.unity");
		levels.Add("114_zoom_rope", "Assets/scenes/CE/114_window/114_zoom_rope.unity");
		levels.Add("114_zoom_glass", "Assets/scenes/CE/114_window/114_zoom_glass.unity");
		levels.Add("115_window", "Assets/scenes/CE/115_window/115_window.unity");
		levels.Add("115_zoom_window", "Assets/scenes/CE/115_window/115_zoom_window.unity");
		// Two outro keys with distinct numbers, each in its own folder.
		levels.Add("177_outro", "Assets/scenes/CE/177_outro/177_outro.unity");
		levels.Add("178_outro", "Assets/scenes/CE/178_outro/178_outro.unity");
		// Storing here, after all Adds, is what lets List decide from a null check alone whether
		// the table exists.
		s_levelsList = levels;
	}

	/// <summary>
	/// Returns the shared table, building it on first use. The caller gets the cached dictionary
	/// itself, so an Add or Remove made through it changes what every later caller sees. A key
	/// missing here has no path: the indexer throws KeyNotFoundException for it, while TryGetValue
	/// returns false.
	/// </summary>
	public static Dictionary<string, string> List()
	{
		// True only before the first successful Create; after that this branch is skipped for as
		// long as the static field lives.
		if (s_levelsList == null) {
			Create();
		}
		return s_levelsList;
	}
}
