/*
 * Zoom onto the iron door. Applying 28_gas_jet plays the cutting animation, or jumps to its end
 * when the task is already complete. It then sets 12_door_open and disables the zoom after 3.5 s.
 * Awake adds story_page_10 once both the hatch and wall zooms were visited.
 */
using UnityEngine;

/**
 * 12_zoom_door
 */
public class Scene_12_zoom_door : ZoomScene
{
	[SerializeField] ActiveZone m_zoneApplyGasJet;
	[SerializeField] CompositionSequence m_animCutDoor;

	public override void Awake()
	{
		base.Awake();
		if (GameState.Has("12_zoom_hatch_visited") && GameState.Has("12_zoom_wall_visited"))
		{
			Profiles.current.journal.AddPage("story_page_10");
		}
		// Stopped and rewound so the cut stays unplayed until the gas jet is used.
		m_animCutDoor.Stop();
		m_animCutDoor.Rewind(false);
	}

	public override void Start()
	{
		base.Start();
		Profiles.current.journal.GoalsAdd("goals_page_12_1");
		ShowTipOnClick("tip_door", "12_door_zoom_1", "12_door_zoom_2");
		AddApplyToolTask("28_gas_jet", m_zoneApplyGasJet, task => {
			Profiles.current.journal.GoalsRemove("goals_page_12_1");		
			if (!task.complete)
			{
				PlaySound("12/fire_gas_jet", false);
				m_animCutDoor.Play();
			} 
			else
			{
				m_animCutDoor.Rewind(true);
			}
			GameState.Set("12_door_open", true);
			DisableAt(3.5f);
		}, false);
	}
}
