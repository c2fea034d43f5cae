/*
 * Drives the chest zoom: the tap, a canister and hose that can be placed in either order, turning
 * the tap for fuel, then a crowbar that opens the passage to the secret room. Canister and hose do
 * not finish through their own apply tasks. Two gag tasks with empty callbacks only hold
 * completion. A shared click handler checks the active tool, sets flags and layers, and keeps the
 * local canisterInplace and hoseInplace in step with game state. Once both are placed the tap zone
 * activates, and its trigger enables the fuel zone. The fuel pickup sets the crowbar flag read by
 * the downstairs scene.
 */
using UnityEngine;

public class Scene_105_zoom_chest : ZoomScene
{
	[SerializeField] Sprite m_layerCanister;
	[SerializeField] Sprite m_layerHose;
	[SerializeField] Sprite m_layerHoseAttached;
	[SerializeField] Sprite m_layerTap;
	[SerializeField] Sprite m_layerTapOpen;
	[SerializeField] Sprite m_layerPassOpen;
	[SerializeField] CompositionSequence m_animOpenChest;
	[SerializeField] ActiveZone m_zoneApplyCanisterOrHose;
	[SerializeField] ActiveZone m_zoneGag;
	[SerializeField] ActiveZone m_zoneApplyTap;
	[SerializeField] ActiveZone m_zoneApplyHose;
	[SerializeField] ActiveZone m_zoneUseTap;
	[SerializeField] ActiveZone m_zoneTakeFuel;
	[SerializeField] ActiveZone m_zoneApplyCrowbar;
	[SerializeField] ActiveZone m_portalLeft;
	[SerializeField] ActiveZone m_tipChest;
	[SerializeField] ActiveZone m_tipBoat;

	public override void Awake()
	{
		base.Awake();

		m_layerCanister.Hide();
		m_layerHose.Hide();
		m_layerHoseAttached.Hide();
		m_layerTap.Hide();
		m_layerTapOpen.Hide();
		m_layerPassOpen.Hide();

		m_animOpenChest.Stop();
		m_animOpenChest.Hide();

		CreateLevelLink(m_portalLeft, "106_secret_room", Cursor.Type.MoveLeft);

		m_zoneUseTap.Hide();
		m_zoneTakeFuel.Hide();
		m_zoneApplyCrowbar.Hide();
		m_portalLeft.Hide();

		ShowTipOnClick(m_zoneApplyTap, "105_apply_tap");
		ShowTipOnClick(m_zoneApplyCrowbar, "105_apply_crobar");
		ShowTipOnClick("tip_chest", "105_chest");
		ShowTipOnClick(m_tipBoat, "105_boat_1", "105_boat_2");

		AddAttractionStar(m_zoneUseTap);

		Profiles.current.journal.GoalsAdd("goals_105_0");
	}

	public override void Start()
	{
		base.Start();

		Profiles.current.journal.AddPage("story_page_105_1");

		AddApplyToolTask
		(
			"104_tap",
			m_zoneApplyTap,
			(task) =>
			{
				// Sound, game-state flag and tip happen only live. The hiding and the tap layer
				// apply in both modes.
				if (!task.complete)
				{
					PlaySound("CE/105/put_tap");
					GameState.Set("105_tap_insert", true);
					ShowTip("105_past_tap");
				}

				// Not shown in timer, work it out
				m_tipBoat.Hide();
				m_zoneApplyTap.Hide();
				ShowItemForTask(m_layerTap, task);
			}
		);

		// Gag tasks
		ApplyToolTask canisterTaskGag = AddApplyToolTask("104_empty_canister", m_zoneGag, delegate (Task task) { });
		ApplyToolTask hoseTaskGag = AddApplyToolTask("102_hose", m_zoneGag, delegate (Task task) { });

		// These locals are captured by the click handler and updated there, so later clicks in the
		// same visit see earlier placements.
		bool canisterInplace = GameState.Has("105_canister_inplace");
		bool hoseInplace = GameState.Has("105_hose_inplace");

		// if player got away previously
		if (hoseInplace && canisterInplace)
		{
			// Both placed: shows the attached hose, activates the tap and hides every placement
			// zone. With only one placed, only its layer is shown and only its gag task is marked.
			m_layerCanister.Show();
			m_layerHoseAttached.Show();
			m_zoneUseTap.Activate();
			m_zoneApplyCanisterOrHose.Hide();
			m_zoneApplyHose.Hide();
			m_zoneGag.Hide();

			canisterTaskGag.complete = true;
			hoseTaskGag.complete = true;
		}
		else if (hoseInplace)
		{
			m_layerHose.Show();
			hoseTaskGag.complete = true;
			m_zoneApplyHose.Hide();
		}
		else if (canisterInplace)
		{
			m_layerCanister.Show();
			canisterTaskGag.complete = true;
		}

		System.Action<MouseResponder> onCanisterOrHoseApply = delegate (MouseResponder responder)
		{
			// With a tool, the canister is accepted at any time, but the hose only after the tap
			// flag. Anything else goes to OnWrongTool(null). Without a tool, a tip names what is
			// missing; for example, hose placed but no canister gives 105_need_jar.
			if (InventoryPanel.instance.activeTool != null)
			{
				m_dontDropTool = true;
				string toolName = InventoryPanel.instance.activeTool.name;

				if (toolName == "104_empty_canister")
				{
					PlaySound("CE/105/put_canister");
					canisterTaskGag.complete = true;
					// The tool is marked PLACED before it is dropped from the active slot.
					InventoryPanel.instance.activeTool.state = Tool.State.PLACED;
					InventoryPanel.instance.DropActiveTool(false);
					GameState.Set("105_canister_inplace", true);
					canisterInplace = true;
					m_layerCanister.Show();
					m_layerCanister.FadeIn(1f);

					// The second item placed completes the pair. The hose switches to its attached
					// layer, the tap zone activates and the placement zones hide.
					if (hoseInplace)
					{
						m_layerHoseAttached.Show();
						m_layerHoseAttached.FadeIn(1f);
						m_layerHose.Hide();
						m_zoneUseTap.Activate();
						m_zoneApplyCanisterOrHose.Hide();
						m_zoneApplyHose.Hide();
						m_zoneGag.Hide();
					}
				}
				else if (toolName == "102_hose" && GameState.Has("105_tap_insert"))
				{
					PlaySound("CE/105/put_hose");
					hoseTaskGag.complete = true;
					InventoryPanel.instance.activeTool.state = Tool.State.PLACED;
					InventoryPanel.instance.DropActiveTool(false);
					GameState.Set("105_hose_inplace", true);
					hoseInplace = true;
					m_zoneApplyHose.Hide();

					if (canisterInplace)
					{
						m_layerHoseAttached.Show();
						m_layerHoseAttached.FadeIn(1f);
						m_zoneUseTap.Activate();
						m_zoneApplyCanisterOrHose.Hide();
						m_zoneGag.Hide();
					}
					else
					{
						m_layerHose.Show();
						m_layerHose.FadeIn(1f);
					}
				}
				else
					OnWrongTool(null);
			}
			else if (!canisterInplace && !hoseInplace)
				ShowTip("105_apply_hose");
			else if (!hoseInplace)
				ShowTip("105_need_hose");
			else if (!canisterInplace)
				ShowTip("105_need_jar");
		};

		// Both zones share one handler, so the hose can be placed through either.
		m_zoneApplyCanisterOrHose.onMouseClick += onCanisterOrHoseApply;
		m_zoneApplyHose.onMouseClick += onCanisterOrHoseApply;

		AddTriggerTask
		(
			m_zoneUseTap,
			(task) =>
			{
				if (!task.complete)
				{
					PlaySound("CE/105/rotate_tap");
				}

				// Turning the tap swaps the closed tap layer for the open one and exposes the fuel
				// pickup.
				m_zoneUseTap.Hide();
				HideItemForTask(m_layerTap, task);
				ShowItemForTask(m_layerTapOpen, task);
				m_zoneTakeFuel.Activate();
			}
		);

		AddFindToolTask
		(
			"105_fuel",
			m_zoneTakeFuel,
			(task) =>
			{
				// Taking fuel removes the canister and attached hose, shows the loose hose again
				// and reveals the crowbar zone. It also sets the flag the downstairs scene uses to
				// register the crowbar.
				m_zoneTakeFuel.Hide();
				HideItemForTask(m_layerCanister, task);
				HideItemForTask(m_layerHoseAttached, task);
				ShowItemForTask(m_layerHose, task);
				m_zoneApplyCrowbar.Show();

				GameState.Set("105_can_apply_crowbar", true);
			}
		);

		AddApplyToolTask
		(
			"105_crowbar",
			m_zoneApplyCrowbar,
			(task) =>
			{
				// dirty hack, don't learn from it
				Profiles.current.journal.GoalsRemove("goals_104_0");
				Profiles.current.journal.GoalsRemove("goals_105_0");

				// The passage flag is set in both modes. Live, the portal appears when the chest
				// animation finishes. On restore it appears at once with the open-passage layer.
				m_zoneApplyCrowbar.Hide();
				m_tipChest.Hide();
				GameState.Set("105_passage_open", true);

				if (!task.complete)
				{
					PlaySound("CE/105/chest_opening");
					ShowTip("105_shift_chest");

					InventoryPanel.instance.DropActiveTool(true);
					m_animOpenChest.Show();
					m_animOpenChest.Play();
					m_animOpenChest.onFinish = (anim) =>
					{
						m_portalLeft.Show();
					};
				}
				else
				{
					m_layerPassOpen.Show();
					m_portalLeft.Show();
				}
			},
			true
		);

		RecalcTasksFlag();
	}

	void ShowTip(bool canisterInplace, bool hoseInplace)
	{
		if (!canisterInplace && !hoseInplace)
			ShowTipOnClick(m_zoneApplyCanisterOrHose, "105_apply_hose");
		else if (canisterInplace)
			ShowTipOnClick(m_zoneApplyCanisterOrHose, "105_need_hose");
		else if (hoseInplace)
			ShowTipOnClick(m_zoneApplyCanisterOrHose, "105_need_jar");
	}

	protected override void OnToolFoundFinish(Tool tool)
	{
		// The fuel tip is shown before the base handling runs.
		if (tool.name == "105_fuel")
			ShowTip("105_take_fuel");

		base.OnToolFoundFinish(tool);
	}

	public override Vector2? HintCandidate()
	{
		// Applies only while the tap is not inserted and no empty canister is alive among the
		// tools. The prior ignoreMouse value is saved and put back, so the gag zone behaves as
		// before once the lookup ends.
		if (!GameState.Has("105_tap_insert") && !Tools.GetAllAliveNames().Contains("104_empty_canister"))
		{
			// Temporarily disable gag zone so that
			// hint can find it
			bool ignore = m_zoneGag.ignoreMouse;
			m_zoneGag.ignoreMouse = true;
			Vector2? candidate = base.HintCandidate();
			m_zoneGag.ignoreMouse = ignore;

			return candidate;
		}

		return base.HintCandidate();
	}
}
