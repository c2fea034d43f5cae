/*
 * Zoom onto a wired hatch, opened by three pliers tasks in a chain. Each task hides its zone,
 * shows the next one, and swaps the wire sprites from 1 to 4. The last task sets 12_hatch_open,
 * advances 12_ship_street_ho to state 1, and disables the zoom after 1 s.
 */
using UnityEngine;

/**
 * 12_zoom_hatch
 */
public class Scene_12_zoom_hatch : ZoomScene
{
	[SerializeField] ActiveZone m_zoneApplyPliers1;
	[SerializeField] ActiveZone m_zoneApplyPliers2;
	[SerializeField] ActiveZone m_zoneApplyPliers3;
	[SerializeField] Sprite m_wire1;
	[SerializeField] Sprite m_wire2;
	[SerializeField] Sprite m_wire3;
	[SerializeField] Sprite m_wire4;

	public override void Awake()
	{
		base.Awake();
		
		m_wire2.Hide();
		m_wire3.Hide();
		m_wire4.Hide();
		// Only the first pliers zone is active at the start; each task reveals the next.
		m_zoneApplyPliers2.Hide();
		m_zoneApplyPliers3.Hide();
	}

	public override void Start()
	{
		base.Start();
		Profiles.current.journal.GoalsAdd("goals_page_12_0");
		AddApplyToolTask("09_pliers", m_zoneApplyPliers1, task => {
			if (!task.complete)
			{
				Profiles.current.journal.GoalsRemove("goals_page_12_0");		
				PlaySound("12/turn_off_wire", false);
			}
			m_zoneApplyPliers1.Hide();
			m_zoneApplyPliers2.Show();
			ShowItemForTask(m_wire2, task);
			HideItemForTask(m_wire1, task);
		}, true);
		AddApplyToolTask("09_pliers", m_zoneApplyPliers2, task => {
			if (!task.complete)
			{
				PlaySound("12/turn_off_wire", false);
			}
			ShowItemForTask(m_wire3, task);
			HideItemForTask(m_wire2, task);
			m_zoneApplyPliers2.Hide();
			m_zoneApplyPliers3.Show();
		}, true);
		AddApplyToolTask("09_pliers", m_zoneApplyPliers3, task => {
			m_zoneApplyPliers3.Hide();					
			// SetIfNot leaves the flag alone if it is already set.
			GameState.SetIfNot("12_hatch_open", true);
			if (!task.complete)
			{
				PlaySound("12/turn_off_wire", false);
			}
			ShowItemForTask(m_wire4, task);
			HideItemForTask(m_wire3, task);
			DisableAt(1);
			// State 1 is the value at which the ship street hidden-object scene offers the oil can
			// target.
			HOState.ProgressTo("12_ship_street_ho", 1);
		}, false);
		ShowTipOnClick("zone_apply_pliers_1", "12_hatch_zoom");
		// The door, hatch and wall zooms each test the other two visited flags, so whichever is
		// visited last adds story_page_10.
		if (GameState.Has("12_zoom_door_visited") && GameState.Has("12_zoom_wall_visited"))
		{
			Profiles.current.journal.AddPage("story_page_10");
		}
	}
}
