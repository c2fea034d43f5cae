/*
 * Hidden-object scene on the ship street that returns to 12_ship_street. Start calls
 * HOState.ProgressTo for this scene with 1 and then reads its state. It builds the object list,
 * creates the open/close zone with its layers, and stores the task list. The progress value then
 * picks the target tool. Progress 1 adds the oil can task for 12_oiler. Progress 4 adds the pick
 * axe task for 12_pick_axe and hides the oil can. TaskListGenerated runs last.
 */
using System.Collections.Generic;
using UnityEngine;

public class Scene_12_ship_street_ho : HiddenObjectScene
{
	public override void Awake()
	{
		// Assigned before base.Awake runs.
		m_returnLocationID = "12_ship_street";
		base.Awake();
	}

	public override void Start()
	{
		base.Start();
		HOState.ProgressTo(name, 1);
		int progress = HOState.GetState(name);
		List<string> list = new List<string>
		{
			"oil_can", "pick_axe", "rope", "brooch_copy", "silver_chain", "snake", "pencil", "minnow", "mirror", "mask", "cigarette",
			"brush", "matches", "scissors", "spoon", "glass_bottle", "horseshoe", "saw", "egg", "pumpkin", "lock", "bag", "book",
			"epaulet", "keys", "wrench"
		};

		PrepareTaskList(10, list);
		HiddenObjectActiveZone activeZone = CreateActiveZone(
			this.GetObject<ActiveZone>("zone_open", true),
			this.GetObject<ActiveZone>("zone_close", true),
			new string[]
			{
				"layer_beetle", "layer_rope", "layer_rope2", "layer_coat_hook", "layer_snake", "layer_snake2", "layer_brush", "layer_sciissors",
				"layer_pumpkin", "layer_saw", "layer_egg", "layer_frying_pan", "layer_clew", "layer_shovel", "layer_open", "layer_scewdriver",
				"brooch_copy", "silver_chain", "snake", "pencil", "minnow", "mirror", "mask", "layer_screwdriwer", "cigarette", "brush", "matches",
				"scissors", "spoon", "glass_bottle", "horseshoe", "saw", "egg", "pumpkin", "lock", "bag", "book", "epaulet", "keys", "wrench"
			}, 4, string.Empty
		);
		StoreTaskList();
		// Progress values other than 1 and 4 add no target task.
		if (progress == 1)
		{
			m_targetToolID = "12_oiler";
			AddFindObjectTask("oil_can", null);
		}
		if (progress == 4)
		{
			m_targetToolID = "12_pick_axe";
			AddFindObjectTask("pick_axe", null);
			HideItem("oil_can");
		}

		SetZoneInversedObjects(activeZone, new string[] { "wooden_mug", "ball", "shoe", "bolt", "pick_axe", "mouse", "pipe", "comb", "gear", "ring", "letter_b", "ruler", "nail", "candlestick", "seahorse", "feather" });

		// Called after every task, including the target one, has been added.
		TaskListGenerated();
	}
}
