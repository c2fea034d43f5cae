/*
 * Zoom onto the ladder, where applying 09_ship_ladder to the trap zone places the trap, sets
 * 11_trap_inplace and reveals a link to 12_ship_street. The grapnel on the trap zone gets its own
 * tip rather than the generic wrong-tool response. Start raises the ambient noise by half, and
 * OnDestroy restores it.
 */
using UnityEngine;

/**
 * 11_zoom_ladder
 */
public class Scene_11_zoom_ladder : ZoomScene
{
	[SerializeField] Sprite m_trap;
	[SerializeField] ActiveZone m_zoneApplyTrap;
	[SerializeField] ActiveZone m_portalForward;
	[SerializeField] Sprite m_background;

	float m_NoiseVolume = 0;

	public override void Awake()
	{
		base.Awake();

		CreateLevelLink(m_portalForward, "12_ship_street", Cursor.Type.MoveRightUp);
        m_portalForward.Hide();
		m_trap.Hide();
		m_background.PlayVideo(true);
	}

	public override void Start()
	{
		base.Start();

		m_NoiseVolume = AudioSystem.InternoiseVolume;
		AudioSystem.InternoiseVolume = m_NoiseVolume + m_NoiseVolume/2;

        ShowTipOnClick("zone_apply_trap", "11_trap_zoom");

		AddApplyToolTask("09_ship_ladder", m_zoneApplyTrap, task => {
			GameState.Set("11_trap_inplace", true);
			m_zoneApplyTrap.Hide();
			ShowItemForTask(m_trap, task);
			m_portalForward.Show();
			// The goal removal and sound happen only on first completion; an already complete task
			// restores the visuals silently.
			if (!task.complete)
			{
				Profiles.current.journal.GoalsRemove("goals_page_11_0");		
				PlaySound("11/insert_trap", false);
			}
		}, false);
	}

	public override void OnWrongTool(ApplyToolTask task)
	{
		// The grapnel is returned to the inventory with a dedicated tip; any other wrong tool
		// falls through to the base.
		if (task.trigger.name == "zone_apply_trap" && InventoryPanel.instance.activeTool.name == "01_grapnel")
		{
			InventoryPanel.instance.DropActiveTool(true);
			ShowTip("11_grapnel2trap");
			return;
		}

		base.OnWrongTool(task);
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		AudioSystem.InternoiseVolume = m_NoiseVolume;
	}

}
