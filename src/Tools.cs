/*
 * Keeps a lazily built registry of tool templates keyed by name, and answers inventory questions
 * against the current profile. Registered builds the registry on first use by running Create,
 * which loads each tool's icon and image from Resources. Add puts a clone of a template into
 * Profiles.current's inventory, and the other lookups read that inventory. Templates therefore
 * stay in the registry while each profile holds its own copies. Every public method other than
 * Registered and RegisterTool dereferences Profiles.current, which is null when no profile is
 * loaded.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Tools
{
    /// <summary>
    /// Null until the first Registered call; it is never reset afterwards.
    /// </summary>
    private static Dictionary<string, Tool> s_tools = null;

   
    /// <summary>
    /// Runs once, from Registered. Each registered name must match the names Profile.Load reads
    /// from save files, since those are looked up in this registry.
    /// </summary>
    private static void Create()
    {
        // Assigned before any RegisterTool call, because RegisterTool goes through Registered,
        // which would call Create again while s_tools was still null.
        s_tools = new Dictionary<string, Tool>();

		// "as Texture" yields null for a missing asset, and Tool accepts null textures. The
		// initializer sets pieces to 2 after the constructor runs, and Clone copies pieces into
		// every profile copy.
		RegisterTool(new Tool("dummy", Resources.Load("tools/dummy_item_icon") as Texture,
		                        Resources.Load( "tools/dummy_item" ) as Texture){pieces = 2});
		// The textures are loaded from "tools/<name>_icon" and "tools/<name>". Names are
		// dictionary keys, so a repeated name here makes Dictionary.Add throw and leaves s_tools
		// non-null but only partly filled.
		RegisterTool(new Tool("01_compass", Resources.Load("tools/01_compass_icon") as Texture, Resources.Load("tools/01_compass") as Texture));
		RegisterTool(new Tool("01_grapnel", Resources.Load("tools/01_grapnel_icon") as Texture, Resources.Load("tools/01_grapnel") as Texture));
		RegisterTool(new Tool("01_key", Resources.Load("tools/01_key_icon") as Texture, Resources.Load("tools/01_key") as Texture));
		RegisterTool(new Tool("01_stone", Resources.Load("tools/01_stone_icon") as Texture, Resources.Load("tools/01_stone") as Texture));
		RegisterTool(new Tool("02_cork", Resources.Load("tools/02_cork_icon") as Texture, Resources.Load("tools/02_cork") as Texture));
		RegisterTool(new Tool("02_oar", Resources.Load("tools/02_oar_icon") as Texture, Resources.Load("tools/02_oar") as Texture));
		RegisterTool(new Tool("02_powder_flask_full", Resources.Load("tools/02_powder_flask_full_icon") as Texture, Resources.Load("tools/02_powder_flask_full") as Texture));
		RegisterTool(new Tool("03_balls", Resources.Load("tools/03_balls_icon") as Texture, Resources.Load("tools/03_balls") as Texture));
		RegisterTool(new Tool("03_laddle", Resources.Load("tools/03_laddle_icon") as Texture, Resources.Load("tools/03_laddle") as Texture));
		RegisterTool(new Tool("03_lock_part", Resources.Load("tools/03_lock_part_icon") as Texture, Resources.Load("tools/03_lock_part") as Texture));
		RegisterTool(new Tool("03_matches", Resources.Load("tools/03_matches_icon") as Texture, Resources.Load("tools/03_matches") as Texture));
		RegisterTool(new Tool("05_bolt_cutters", Resources.Load("tools/05_bolt_cutters_icon") as Texture, Resources.Load("tools/05_bolt_cutters") as Texture));
		RegisterTool(new Tool("05_nails", Resources.Load("tools/05_nails_icon") as Texture, Resources.Load("tools/05_nails") as Texture));
		RegisterTool(new Tool("05_ruler", Resources.Load("tools/05_ruler_icon") as Texture, Resources.Load("tools/05_ruler") as Texture));
		RegisterTool(new Tool("05_shovel", Resources.Load("tools/05_shovel_icon") as Texture, Resources.Load("tools/05_shovel") as Texture));
		RegisterTool(new Tool("06_chisel", Resources.Load("tools/06_chisel_icon") as Texture, Resources.Load("tools/06_chisel") as Texture));
		RegisterTool(new Tool("06_dry_resin", Resources.Load("tools/06_dry_resin_icon") as Texture, Resources.Load("tools/06_dry_resin") as Texture));
		RegisterTool(new Tool("06_lighthouse_sign", Resources.Load("tools/06_lighthouse_sign_icon") as Texture, Resources.Load("tools/06_lighthouse_sign") as Texture));
		RegisterTool(new Tool("06_saw", Resources.Load("tools/06_saw_icon") as Texture, Resources.Load("tools/06_saw") as Texture));
		RegisterTool(new Tool("07_binoculars", Resources.Load("tools/07_binoculars_icon") as Texture, Resources.Load("tools/07_binoculars") as Texture));
		RegisterTool(new Tool("07_knife", Resources.Load("tools/07_knife_icon") as Texture, Resources.Load("tools/07_knife") as Texture));
		RegisterTool(new Tool("07_rake", Resources.Load("tools/07_rake_icon") as Texture, Resources.Load("tools/07_rake") as Texture));
		RegisterTool(new Tool("08_beam", Resources.Load("tools/08_beam_icon") as Texture, Resources.Load("tools/08_beam") as Texture));
		RegisterTool(new Tool("08_hammer", Resources.Load("tools/08_hammer_icon") as Texture, Resources.Load("tools/08_hammer") as Texture));
		RegisterTool(new Tool("09_capsule", Resources.Load("tools/09_capsule_icon") as Texture, Resources.Load("tools/09_capsule") as Texture));
		RegisterTool(new Tool("09_ladder", Resources.Load("tools/09_ladder_icon") as Texture, Resources.Load("tools/09_ladder") as Texture));
		RegisterTool(new Tool("09_pliers", Resources.Load("tools/09_pliers_icon") as Texture, Resources.Load("tools/09_pliers") as Texture));
		RegisterTool(new Tool("09_powder_flask", Resources.Load("tools/09_powder_flask_icon") as Texture, Resources.Load("tools/09_powder_flask") as Texture));
		RegisterTool(new Tool("09_ship_ladder", Resources.Load("tools/09_ship_ladder_icon") as Texture, Resources.Load("tools/09_ship_ladder") as Texture));
		RegisterTool(new Tool("10_boat_hook", Resources.Load("tools/10_boat_hook_icon") as Texture, Resources.Load("tools/10_boat_hook") as Texture));
		RegisterTool(new Tool("10_compass", Resources.Load("tools/10_compass_icon") as Texture, Resources.Load("tools/10_compass") as Texture));
		RegisterTool(new Tool("10_dice", Resources.Load("tools/10_dice_icon") as Texture, Resources.Load("tools/10_dice") as Texture));
		RegisterTool(new Tool("10_wick", Resources.Load("tools/10_wick_icon") as Texture, Resources.Load("tools/10_wick") as Texture));
		RegisterTool(new Tool("11_boards", Resources.Load("tools/11_boards_icon") as Texture, Resources.Load("tools/11_boards") as Texture));
		RegisterTool(new Tool("12_handle", Resources.Load("tools/12_handle_icon") as Texture, Resources.Load("tools/12_handle") as Texture));
		RegisterTool(new Tool("12_oiler", Resources.Load("tools/12_oiler_icon") as Texture, Resources.Load("tools/12_oiler") as Texture));
		RegisterTool(new Tool("12_pick_axe", Resources.Load("tools/12_pick_axe_icon") as Texture, Resources.Load("tools/12_pick_axe") as Texture));
		RegisterTool(new Tool("13_puzzle_part", Resources.Load("tools/13_puzzle_part_icon") as Texture, Resources.Load("tools/13_puzzle_part") as Texture));
		RegisterTool(new Tool("13_window_lock", Resources.Load("tools/13_window_lock_icon") as Texture, Resources.Load("tools/13_window_lock") as Texture));
		RegisterTool(new Tool("14_compass", Resources.Load("tools/14_compass_icon") as Texture, Resources.Load("tools/14_compass") as Texture));
		RegisterTool(new Tool("14_empty_mug", Resources.Load("tools/14_empty_mug_icon") as Texture, Resources.Load("tools/14_empty_mug") as Texture));
		RegisterTool(new Tool("14_mug_of_water", Resources.Load("tools/14_mug_of_water_icon") as Texture, Resources.Load("tools/14_mug_of_water") as Texture));
		RegisterTool(new Tool("14_pages", Resources.Load("tools/14_pages_icon") as Texture, Resources.Load("tools/14_pages") as Texture));
		RegisterTool(new Tool("14_ring", Resources.Load("tools/14_ring_icon") as Texture, Resources.Load("tools/14_ring") as Texture));
		RegisterTool(new Tool("15_magnets", Resources.Load("tools/15_magnets_icon") as Texture, Resources.Load("tools/15_magnets") as Texture));
		RegisterTool(new Tool("15_secateurs", Resources.Load("tools/15_secateurs_icon") as Texture, Resources.Load("tools/15_secateurs") as Texture));
		RegisterTool(new Tool("17_coal", Resources.Load("tools/17_coal_icon") as Texture, Resources.Load("tools/17_coal") as Texture));
		RegisterTool(new Tool("17_hatch_ring", Resources.Load("tools/17_hatch_ring_icon") as Texture, Resources.Load("tools/17_hatch_ring") as Texture));
		RegisterTool(new Tool("18_boil", Resources.Load("tools/18_boil_icon") as Texture, Resources.Load("tools/18_boil") as Texture));
		RegisterTool(new Tool("18_bolt", Resources.Load("tools/18_bolt_icon") as Texture, Resources.Load("tools/18_bolt") as Texture));
		RegisterTool(new Tool("18_lever", Resources.Load("tools/18_lever_icon") as Texture, Resources.Load("tools/18_lever") as Texture));
		RegisterTool(new Tool("18_ship", Resources.Load("tools/18_ship_icon") as Texture, Resources.Load("tools/18_ship") as Texture));
		RegisterTool(new Tool("18_stone_eye", Resources.Load("tools/18_stone_eye_icon") as Texture, Resources.Load("tools/18_stone_eye") as Texture));
		RegisterTool(new Tool("18_stove_handle", Resources.Load("tools/18_stove_handle_icon") as Texture, Resources.Load("tools/18_stove_handle") as Texture));
		RegisterTool(new Tool("18_valve", Resources.Load("tools/18_valve_icon") as Texture, Resources.Load("tools/18_valve") as Texture));
		RegisterTool(new Tool("19_corkscrew", Resources.Load("tools/19_corkscrew_icon") as Texture, Resources.Load("tools/19_corkscrew") as Texture));
		RegisterTool(new Tool("19_firewood", Resources.Load("tools/19_firewood_icon") as Texture, Resources.Load("tools/19_firewood") as Texture));
		RegisterTool(new Tool("19_helmet", Resources.Load("tools/19_helmet_icon") as Texture, Resources.Load("tools/19_helmet") as Texture));
		RegisterTool(new Tool("19_scoop", Resources.Load("tools/19_scoop_icon") as Texture, Resources.Load("tools/19_scoop") as Texture));
		RegisterTool(new Tool("20_brush", Resources.Load("tools/20_brush_icon") as Texture, Resources.Load("tools/20_brush") as Texture));
		RegisterTool(new Tool("20_rope", Resources.Load("tools/20_rope_icon") as Texture, Resources.Load("tools/20_rope") as Texture));
		RegisterTool(new Tool("20_tape", Resources.Load("tools/20_tape_icon") as Texture, Resources.Load("tools/20_tape") as Texture));
		RegisterTool(new Tool("20_torch", Resources.Load("tools/20_torch_icon") as Texture, Resources.Load("tools/20_torch") as Texture));
		RegisterTool(new Tool("21_hook", Resources.Load("tools/21_hook_icon") as Texture, Resources.Load("tools/21_hook") as Texture));
		// Registered with 5 pieces; Clone passes this to every profile copy.
		RegisterTool(new Tool("23_puzzle_block", Resources.Load("tools/23_puzzle_block_icon") as Texture, Resources.Load("tools/23_puzzle_block") as Texture){pieces = 5});
		RegisterTool(new Tool("23_sign_key_part", Resources.Load("tools/23_sign_key_part_icon") as Texture, Resources.Load("tools/23_sign_key_part") as Texture));
		RegisterTool(new Tool("24_screwdriver", Resources.Load("tools/24_screwdriver_icon") as Texture, Resources.Load("tools/24_screwdriver") as Texture));
		RegisterTool(new Tool("26_key", Resources.Load("tools/26_key_icon") as Texture, Resources.Load("tools/26_key") as Texture));
		RegisterTool(new Tool("26_sign_key_part", Resources.Load("tools/26_sign_key_part_icon") as Texture, Resources.Load("tools/26_sign_key_part") as Texture));
		RegisterTool(new Tool("27_jewels_chain", Resources.Load("tools/27_jewels_chain_icon") as Texture, Resources.Load("tools/27_jewels_chain") as Texture));
		RegisterTool(new Tool("27_sign_key_part", Resources.Load("tools/27_sign_key_part_icon") as Texture, Resources.Load("tools/27_sign_key_part") as Texture));
		RegisterTool(new Tool("28_chest_key", Resources.Load("tools/28_chest_key_icon") as Texture, Resources.Load("tools/28_chest_key") as Texture));
		RegisterTool(new Tool("28_gas_jet", Resources.Load("tools/28_gas_jet_icon") as Texture, Resources.Load("tools/28_gas_jet") as Texture));
		RegisterTool(new Tool("28_resin", Resources.Load("tools/28_resin_icon") as Texture, Resources.Load("tools/28_resin") as Texture));
		RegisterTool(new Tool("31_button", Resources.Load("tools/31_button_icon") as Texture, Resources.Load("tools/31_button") as Texture));
		RegisterTool(new Tool("31_lamp", Resources.Load("tools/31_lamp_icon") as Texture, Resources.Load("tools/31_lamp") as Texture));
		RegisterTool(new Tool("32_ring", Resources.Load("tools/32_ring_icon") as Texture, Resources.Load("tools/32_ring") as Texture));
		RegisterTool(new Tool("32_stone_eye", Resources.Load("tools/32_stone_eye_icon") as Texture, Resources.Load("tools/32_stone_eye") as Texture));
		RegisterTool(new Tool("100_ribbon", Resources.Load("tools/100_ribbon_icon") as Texture, Resources.Load("tools/100_ribbon") as Texture));
		RegisterTool(new Tool("102_cannonball", Resources.Load("tools/102_cannonball_icon") as Texture, Resources.Load("tools/102_cannonball") as Texture));
		// Registered with 4 pieces, in the same way as the two tools above.
		RegisterTool(new Tool("102_cube", Resources.Load("tools/102_cube_icon") as Texture, Resources.Load("tools/102_cube") as Texture){pieces = 4});
		RegisterTool(new Tool("102_hose", Resources.Load("tools/102_hose_icon") as Texture, Resources.Load("tools/102_hose") as Texture));
		RegisterTool(new Tool("103_brick", Resources.Load("tools/103_brick_icon") as Texture, Resources.Load("tools/103_brick") as Texture));
		RegisterTool(new Tool("103_burning_torch", Resources.Load("tools/103_burning_torch_icon") as Texture, Resources.Load("tools/103_burning_torch") as Texture));
		RegisterTool(new Tool("103_skull_key", Resources.Load("tools/103_skull_key_icon") as Texture, Resources.Load("tools/103_skull_key") as Texture));
		RegisterTool(new Tool("104_empty_canister", Resources.Load("tools/104_empty_canister_icon") as Texture, Resources.Load("tools/104_empty_canister") as Texture));
		RegisterTool(new Tool("104_engine", Resources.Load("tools/104_engine_icon") as Texture, Resources.Load("tools/104_engine") as Texture));
		RegisterTool(new Tool("104_match", Resources.Load("tools/104_match_icon") as Texture, Resources.Load("tools/104_match") as Texture));
		RegisterTool(new Tool("104_tap", Resources.Load("tools/104_tap_icon") as Texture, Resources.Load("tools/104_tap") as Texture));
		RegisterTool(new Tool("105_crowbar", Resources.Load("tools/105_crowbar_icon") as Texture, Resources.Load("tools/105_crowbar") as Texture));
		RegisterTool(new Tool("105_fuel", Resources.Load("tools/105_fuel_icon") as Texture, Resources.Load("tools/105_fuel") as Texture));
		RegisterTool(new Tool("105_gong", Resources.Load("tools/105_gong_icon") as Texture, Resources.Load("tools/105_gong") as Texture));
		RegisterTool(new Tool("105_heavy_sack", Resources.Load("tools/105_heavy_sack_icon") as Texture, Resources.Load("tools/105_heavy_sack") as Texture));
		RegisterTool(new Tool("106_burning_match", Resources.Load("tools/106_burning_match_icon") as Texture, Resources.Load("tools/106_burning_match") as Texture));
		RegisterTool(new Tool("106_needle_thread", Resources.Load("tools/106_needle_thread_icon") as Texture, Resources.Load("tools/106_needle_thread") as Texture));
		RegisterTool(new Tool("106_patch", Resources.Load("tools/106_patch_icon") as Texture, Resources.Load("tools/106_patch") as Texture));
		RegisterTool(new Tool("106_screwdriver", Resources.Load("tools/106_screwdriver_icon") as Texture, Resources.Load("tools/106_screwdriver") as Texture));
		RegisterTool(new Tool("107_empty_sack", Resources.Load("tools/107_empty_sack_icon") as Texture, Resources.Load("tools/107_empty_sack") as Texture));
		RegisterTool(new Tool("108_funnel", Resources.Load("tools/108_funnel_icon") as Texture, Resources.Load("tools/108_funnel") as Texture));
		RegisterTool(new Tool("108_mallet", Resources.Load("tools/108_mallet_icon") as Texture, Resources.Load("tools/108_mallet") as Texture));
		RegisterTool(new Tool("109_stick", Resources.Load("tools/109_stick_icon") as Texture, Resources.Load("tools/109_stick") as Texture));
		RegisterTool(new Tool("111_anchor", Resources.Load("tools/111_anchor_icon") as Texture, Resources.Load("tools/111_anchor") as Texture));
		RegisterTool(new Tool("111_propeller_screw", Resources.Load("tools/111_propeller_screw_icon") as Texture, Resources.Load("tools/111_propeller_screw") as Texture));
		RegisterTool(new Tool("113_cord", Resources.Load("tools/113_cord_icon") as Texture, Resources.Load("tools/113_cord") as Texture));
		// Registration order does not matter to lookups, since the registry is a dictionary keyed
		// by name.
		RegisterTool(new Tool("114_glass_knife", Resources.Load("tools/114_glass_knife_icon") as Texture, Resources.Load("tools/114_glass_knife") as Texture));
    }

    public static void RegisterTool(Tool tool)
    {
        // Works after Create as well; a name already registered throws ArgumentException.
        Registered().Add(tool.name, tool);
    }

    public static Dictionary<string, Tool> Registered()
    {
        // The first call from any method triggers the full build in Create.
        if (s_tools == null)
        {
            Create();
        }
        // The live dictionary is returned, so callers can change the registry through it.
        return s_tools;
    }

    public static string[] GetAll()
    {
        // Lists every inventory name, including tools marked PLACED.
        return Profiles.current.GetTools();
    }

    public static List<Tool> GetAllAlive()
    {
        List<Tool> tools = new List<Tool>();

        string[] keys = Profiles.current.GetTools();

        foreach(string key in keys)
        {
            // key comes from the same inventory, so Get always finds the tool here. The list holds
            // the profile's own objects, not copies.
            Tool tool = Get(key);
            
            // Only TAKEN tools are kept; PLACED ones are skipped.
            if(tool.state == Tool.State.TAKEN)
            {
                tools.Add(tool);
            }
        }

        return tools;
    }

    public static List<string> GetAllAliveNames()
    {
        List<string> tools = new List<string>();

        string[] keys = Profiles.current.GetTools();

        foreach(string key in keys)
        {
            // The same filter as GetAllAlive, returning names instead of objects.
            Tool tool = Get(key);
            
            if(tool.state == Tool.State.TAKEN)
            {
                tools.Add(tool.name);
            }
        }

        return tools;
    }

    public static Tool Get(string name)
    {
        // Returns null when the current profile does not hold that tool.
        return Profiles.current.GetTool(name);
    }

    public static bool Have(string name)
    {
        // True for PLACED tools as well; HaveAlive also requires TAKEN.
        return Profiles.current.GetTool(name) != null;
    }

    public static bool HaveAlive(string name)
    {
        Tool tool = Profiles.current.GetTool(name);
        return tool != null && tool.state == Tool.State.TAKEN;
    }

    public static Tool Add(string name)
    {
        // An unregistered name throws KeyNotFoundException.
        Tool tool = Registered()[name].Clone();
        // If the profile already holds that name, AddTool keeps its stored tool, and the clone
        // returned below is not the one in the inventory.
        Profiles.current.AddTool(tool);
        return tool;
    }

    public static void Set(string name, int state)
    {
        // Throws NullReferenceException when the current profile does not hold that tool.
        Tools.Get(name).state = state;
    }
}
