/*
 * Zoom on the trap, where three tools are applied in a fixed chain: boards, then nails, then
 * hammer, after which the trap can be taken as the 09_ship_ladder tool. Awake hides every later
 * layer and zone. Each apply callback hides its own zone and shows the next one, so one apply zone
 * is open at a time. Callbacks run both on first completion and for already complete tasks, with
 * sounds and fades only in the first case. Finding the ladder disables the zoom.
 */
using UnityEngine;

public class Scene_09_zoom_trap : ZoomScene
{
	[SerializeField] private Sprite m_boardsInplace;
	[SerializeField] private Sprite m_nails;
	[SerializeField] private Sprite m_nailsIn;
	
	[SerializeField] private ActiveZone m_zoneApplyBoards;
	[SerializeField] private ActiveZone m_zoneApplyNails;
	[SerializeField] private ActiveZone m_zoneApplyHammer;
	[SerializeField] private ActiveZone m_zoneTakeTrap;
	
	[SerializeField] private ActiveZone m_tipTrap;
	[SerializeField] private ActiveZone m_tipTrapBoards;

	public override void Awake()
	{
		base.Awake();

		m_boardsInplace.Hide();
		m_nails.Hide();
		m_nailsIn.Hide();
		m_zoneApplyNails.Hide();
		m_zoneApplyHammer.Hide();
		m_zoneTakeTrap.Hide();

		ShowTipOnClick("tip_trap", "09_trap_zoom_1", "09_trap_zoom_2");
		ShowTipOnClick("zone_apply_boards", "09_trap_zoom_1", "09_trap_zoom_2");

		ShowTipOnClick("tip_trap_boards", "09_trap_after_boards_zoom");
		ShowTipOnClick("zone_apply_nails", "09_trap_after_boards_zoom");

		ShowTipOnClick("zone_apply_hammer", "09_nails_zoom");
	}

	public override void Start()
	{
		base.Start();

		AddApplyToolTask("11_boards", m_zoneApplyBoards, delegate(Task task)
		{
			if (!task.complete)
			{
				GameState.SetIfNot("09_insert_boards");
				PlaySound("09/insert_boards");
			}
			
			// Once boards are in place, the plain trap tip stops taking clicks, leaving the tip
			// for the boarded trap.
			m_tipTrap.ignoreMouse = true;
			
			m_boardsInplace.Show();  
			m_zoneApplyNails.Show(); 
			m_zoneApplyBoards.Hide();
		});

		AddApplyToolTask("05_nails", m_zoneApplyNails, delegate(Task task)
		{
			// After the nails, the boarded-trap tip is switched off so the hammer zone takes the
			// clicks.
			m_tipTrapBoards.ignoreMouse = true;
			
			m_nails.Show();
			
			if (!task.complete)
			{
				GameState.SetIfNot("09_insert_nails");
				m_nails.FadeIn();
				PlaySound("09/insert_nails");
			}

			m_zoneApplyNails.Hide();
			m_zoneApplyHammer.Show();
		});

		AddApplyToolTask("08_hammer", m_zoneApplyHammer, delegate(Task task)
		{
			m_nailsIn.Show();

			if (!task.complete)
			{
				m_nails.FadeOut();
				PlaySound("09/hammered_nails");
			}
			else
			{
				m_nails.Hide();
			}
				
			m_zoneApplyHammer.Hide();
			m_zoneTakeTrap.Activate();
			
			// 09_hammer_done is set in both cases. The active hammer is dropped only when
			// 07_hammer_done is absent, the same condition passed as the task's last argument.
			GameState.SetIfNot("09_hammer_done");
			
			if (!GameState.Has("07_hammer_done"))
			{
				InventoryPanel.instance.DropActiveTool(true);
			}
			
		}, !GameState.Has("07_hammer_done"));

		AddFindToolTask("09_ship_ladder", m_zoneTakeTrap);
		
		RecalcTasksFlag();
	}
	
	public override void OnToolFound(Task task)
	{
		base.OnToolFound(task);
		
		Disable();
	}
}
