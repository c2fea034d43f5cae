/*
 * Checks each tool name in the list under a throwaway profile made current for the test. Each tool
 * must be added with a loaded icon and image and count as alive, and setting its count to zero
 * must leave it owned but no longer alive. The profile is removed in the finally block, so a
 * failing assertion does not leave it behind.
 */
using UnityEngine;
using Xunit;

public class ToolsTests
{
	/// <summary>
	/// Every tool name the location scripts find, add or apply.
	/// </summary>
	static readonly string[] s_scriptTools = {
		"01_compass", "01_grapnel", "01_key", "01_stone", "02_cork", "02_oar",
		"02_powder_flask_full", "03_balls", "03_laddle", "03_lock_part", "03_matches", "05_bolt_cutters",
		"05_nails", "05_ruler", "05_shovel", "06_chisel", "06_dry_resin", "06_lighthouse_sign",
		"06_saw", "07_binoculars", "07_knife", "07_rake", "08_beam", "08_hammer",
		"09_capsule", "09_ladder", "09_pliers", "09_powder_flask", "09_ship_ladder", "10_boat_hook",
		"10_compass", "10_dice", "10_wick", "11_boards", "12_handle", "12_oiler",
		"12_pick_axe", "13_puzzle_part", "13_window_lock", "14_compass", "14_empty_mug", "14_mug_of_water",
		"14_pages", "14_ring", "15_magnets", "15_secateurs", "17_coal", "17_hatch_ring",
		"18_boil", "18_bolt", "18_lever", "18_ship", "18_stone_eye", "18_stove_handle",
		"18_valve", "19_corkscrew", "19_firewood", "19_helmet", "19_scoop", "20_brush",
		"20_rope", "20_tape", "20_torch", "21_hook", "23_puzzle_block", "23_sign_key_part",
		"24_screwdriver", "26_key", "26_sign_key_part", "27_jewels_chain", "27_sign_key_part", "28_chest_key",
		"28_gas_jet", "28_resin", "31_button", "31_lamp", "32_ring", "32_stone_eye",
		"100_ribbon", "102_cannonball", "102_cube", "102_hose", "103_brick", "103_burning_torch",
		"103_skull_key", "104_empty_canister", "104_engine", "104_match", "104_tap", "105_crowbar",
		"105_fuel", "105_gong", "105_heavy_sack", "106_burning_match", "106_needle_thread", "106_patch",
		"106_screwdriver", "107_empty_sack", "108_funnel", "108_mallet", "109_stick", "111_anchor",
		"111_propeller_screw", "113_cord", "114_glass_knife"
	};

	[Fact]
	public void EveryToolTheScriptsUseCanBeAddedAndApplied()
	{
		// Reset runs before the profile is added, so the profile is created in the reset host.
		EngineHost.Reset();
		Profiles.AddProfile("test_tools", true);
		Profiles.SetCurrent("test_tools");
		try
		{
			foreach (string name in s_scriptTools)
			{
				Tool tool = Tools.Add(name);
				Assert.NotNull(tool.icon);
				Assert.NotNull(tool.image);
				Assert.True(Tools.HaveAlive(name));

				// A count of zero separates the two checks: Have stays true while HaveAlive turns
				// false.
				Tools.Set(name, 0);
				Assert.True(Tools.Have(name));
				Assert.False(Tools.HaveAlive(name));
			}
			// Every tool was set to zero inside the loop, so none may remain alive.
			Assert.Empty(Tools.GetAllAlive());
			Assert.NotNull(Resources.Load("tools/dummy_item_icon"));
		}
		finally
		{
			Profiles.Remove("test_tools");
		}
	}
}
