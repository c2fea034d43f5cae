/*
 * Zoom on the cell where applying the boat hook yields the capsule. The first application replaces
 * journal goal 9_0 with 9_1, plays the take animation and, after a one-second Timer, adds the
 * 09_capsule tool, shows the found screen and disables the zoom. When the task is already
 * complete, only the animation is hidden.
 */
using UnityEngine;

public class Scene_09_zoom_cell : ZoomScene
{
	public ActiveZone m_zoneApplyHook;
	[SerializeField] private CompositionSequence m_takeCapsulaAnim; 
	
	public override void Awake()
	{
		base.Awake();
		
		m_takeCapsulaAnim.Stop();

		ShowTipOnClick("tip_skelet", "09_skelet_zoom");
		ShowTipOnClick("zone_apply_hook", "09_capsule_zoom");
	}

	public override void Start()
	{
		base.Start();
		
		Profiles.current.journal.GoalsAdd("goals_page_9_0");
		
		AddApplyToolTask("10_boat_hook", m_zoneApplyHook, delegate(Task task)
		{
			if (!task.complete)
			{
				Profiles.current.journal.GoalsRemove("goals_page_9_0");
				Profiles.current.journal.GoalsAdd("goals_page_9_1");
				PlaySound("09/sceleton_capsule", false);
				m_takeCapsulaAnim.Play();
				
				gameObject.AddComponent<Timer>().Init(1f, delegate(Timer timer)
				{
					Tools.Add("09_capsule");
					ToolFoundScreen.Show(Tools.Get("09_capsule"), delegate(ToolFoundScreen tfs)
					{
						// The inventory panel is reloaded when the found screen closes, after the
						// capsule was added.
						InventoryPanel.Reload();
					});
					Disable();
				}, false);
			}
			else
			{
				m_takeCapsulaAnim.Hide();
			}
		}, false);
		
		// Story page 11 is added on each Start once 09_deck_collapse is set.
		if (GameState.Has("09_deck_collapse"))
		{
			Profiles.current.journal.AddPage("story_page_11");
		}


		RecalcTasksFlag();
	}
}
