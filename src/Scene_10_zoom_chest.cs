/*
 * Chest zoom in three steps. Applying the chest key shows the key and enables the compass.
 * Clicking the key opens the chest and sets 10_chest_open. Taking the compass finds the 10_compass
 * tool and disables the zoom.
 */
using UnityEngine;

public class Scene_10_zoom_chest : ZoomScene
{
	[SerializeField] private ActiveZone m_zoneApplyKey;
	[SerializeField] private Sprite m_key;
	[SerializeField] private Sprite m_compass;
	[SerializeField] private Sprite m_chestClosed;
	
	public override void Awake()
	{
		base.Awake();
		
		m_key.Hide();
		// The compass takes no clicks until Activate runs in the key callback.
		m_compass.ignoreMouse = true;
	}

	public override void Start()
	{
		base.Start();
		
		Profiles.current.journal.GoalsAdd("goals_page_10_0");
		
		AddApplyToolTask("28_chest_key", m_zoneApplyKey, delegate(Task task)
		{
			m_key.Show();
			m_zoneApplyKey.Hide();
			m_compass.Activate();
			
			if (!task.complete)
			{
				PlaySound("10/insert_key");
				m_key.FadeIn();
			}
		}, false);
		
		AddTriggerTask(m_key, delegate(Task task)
		{
			// The flag and the goal removal run in both branches, so reopening the zoom keeps them
			// in place.
			GameState.SetIfNot("10_chest_open");
			
			Profiles.current.journal.GoalsRemove("goals_page_10_0");
			
			// On a replay the closed chest and the key are hidden at once, without fades.
			if(!task.complete)
			{
				PlaySound("10/rotate_key");
				m_chestClosed.FadeOut();
				m_chestClosed.ignoreMouse = true;
				m_key.FadeOut();
				m_key.ignoreMouse = true;
			}
			else
			{
				m_chestClosed.Hide();
				m_key.Hide();
			}
		});
		
		AddFindToolTask("10_compass", m_compass);
		
		ShowTipOnClick("zone_apply_key", "10_chest_zoom");
		
		// Story page 12 is added here when the barrel zoom was visited first.
		if (GameState.Has("10_zoom_barrel_visited"))
		{
			Profiles.current.journal.AddPage("story_page_12");
		}		
	
		RecalcTasksFlag();
	}
	
	public override void OnToolFound(Task task)
	{
		base.OnToolFound(task);
		
		Disable();
	}
}
