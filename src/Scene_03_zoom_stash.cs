/*
 * Cuts the ivy in three steps with the secateurs and then hands over the balls. Each apply task
 * hides its zone and a weed sprite and reveals the next zone. The third cut saves 03_ivy_removed,
 * which the boat street reads on zoom close. Taking the balls advances 05_house_inside_ho to state
 * 4 and closes the zoom.
 */
using UnityEngine;

public class Scene_03_zoom_stash : ZoomScene {

	[SerializeField] private ActiveZone m_zoneUseSecateurs3;
	[SerializeField] private ActiveZone m_zoneUseSecateurs2;
	[SerializeField] private ActiveZone m_zoneUseSecateurs1;
	[SerializeField] private ActiveZone m_zoneTakeBalls;

	[SerializeField] private Sprite m_weed4;
	[SerializeField] private Sprite m_weed3;
	[SerializeField] private Sprite m_weed2;

	public override void Awake() {

		base.Awake();

		// Only the first cut zone is live at the start; each later zone appears when the cut
		// before it completes.
		m_zoneUseSecateurs2.Hide();
		m_zoneUseSecateurs1.Hide();
		m_zoneTakeBalls.Hide();

		ShowTipOnClick("tip_rag", "03_rag_zoom");
	}

	public override void Start() {

		base.Start();

		// Template and actions
		ShowTipOnClick(m_zoneUseSecateurs3, "03_stash_zoom");
		ShowTipOnClick(m_zoneUseSecateurs2, "03_stash_zoom");
		ShowTipOnClick(m_zoneUseSecateurs1, "03_stash_zoom");

		AddApplyToolTask("15_secateurs", m_zoneUseSecateurs3, task => {

			// The sound plays only for a new cut, not when the callback runs for a task that is
			// already complete.
			if (!task.complete)
				PlaySound("03/swifts");

			m_zoneUseSecateurs3.Hide();
			m_zoneUseSecateurs2.Show();

			HideItemForTask(m_weed4, task);
		}, true);

		AddApplyToolTask("15_secateurs", m_zoneUseSecateurs2, task => {

			if (!task.complete)
				PlaySound("03/swifts");

			m_zoneUseSecateurs2.Hide();
			m_zoneUseSecateurs1.Show();

			HideItemForTask(m_weed3, task);
		}, true);

		AddApplyToolTask("15_secateurs", m_zoneUseSecateurs1, task => {

			if (!task.complete)
				PlaySound("03/swifts");

			m_zoneUseSecateurs1.Hide();
			m_zoneTakeBalls.Activate();

			HideItemForTask(m_weed2, task);

			GameState.Set("03_ivy_removed", true);
		}, false);

		AddFindToolTask("03_balls", m_zoneTakeBalls, task => {
			HOState.ProgressTo("05_house_inside_ho", 4);
			Disable();
		});
			
		RecalcTasksFlag();
	}

	public override void OnWrongTool(ApplyToolTask task) {
		// Trying the knife on any of the three ivy zones drops it and shows a dedicated tip. Other
		// wrong tools, and the knife elsewhere, fall through to the base handling.
		if (task.trigger.name == "zone_use_secateurs_1" || task.trigger.name == "zone_use_secateurs_2" || task.trigger.name == "zone_use_secateurs_3")
			if (InventoryPanel.instance.activeTool.name == "07_knife") {
				InventoryPanel.instance.DropActiveTool(true);
				ShowTip("03_knife2ivy");
				return;
			}

		base.OnWrongTool(task);
	}
}
