/*
 * Lowers the boat with the lever. Applying it to the block tip sets 03_boat_down, which both
 * streets read, plays the crane video and closes the zoom after 4 seconds. Trying the knife there
 * drops it and shows a dedicated tip.
 */
using UnityEngine;

public class Scene_04_zoom_block : ZoomScene {

	[SerializeField] private ActiveZone m_zoneTipBlock;
	[SerializeField] private Sprite m_videoCraneDowning;

	public override void Awake() {

		base.Awake();

		m_videoCraneDowning.Hide();

		ShowTipOnClick(m_zoneTipBlock, "04_block_zoom");
	}

	public override void Start() {

		base.Start();

		// Set behaviour
		AddApplyToolTask("18_lever", m_zoneTipBlock, task => {
			// A lever already used on an earlier visit plays nothing again.
			if (task.complete) {
				return;
			}
			PlaySound("04/crane_anim");
			GameState.Set("03_boat_down", true);
			m_videoCraneDowning.Show();
			m_videoCraneDowning.PlayVideo(false);
			DisableAt(4);
		}, false);
	}

	public override void OnWrongTool(ApplyToolTask task) {
		if (task.trigger.name == "tip_block" && InventoryPanel.instance.activeTool.name == "07_knife") {
			InventoryPanel.instance.DropActiveTool(true);
			ShowTip("04_knife2block");
			return;
		}

		base.OnWrongTool(task);
	}

}
