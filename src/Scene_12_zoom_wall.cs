/*
 * Zoom onto a wall where the handle can be taken as a tool. Applying 17_coal hides the coal zone,
 * reveals a print and its tip zone, and sets 12_know_numbers. On first completion, it also adds
 * story_page_17 and removes the goal.
 */
using UnityEngine;

/**
 * 12_zoom_wall
 */
public class Scene_12_zoom_wall : ZoomScene
{
	[SerializeField] ActiveZone m_zoneTakeHandle;
	[SerializeField] Sprite m_handle;
	[SerializeField] ActiveZone m_zoneTipPrint;
	[SerializeField] CompositionSequence m_animShowPrint;
	[SerializeField] CompositionElement m_layerPrint;
	[SerializeField] ActiveZone m_zoneApplyCoal;

	public override void Awake()
	{
		base.Awake();
		ShowTipOnClick(m_zoneApplyCoal, "12_wall_zoom");
		ShowTipOnClick(m_zoneTipPrint, "12_numbers");
		if (GameState.Has("12_zoom_door_visited") && GameState.Has("12_zoom_hatch_visited"))
		{
			Profiles.current.journal.AddPage("story_page_10");
		}
		Profiles.current.journal.GoalsAdd("goals_page_12_2");
		// The print tip stays hidden until the coal has been applied.
		m_zoneTipPrint.Hide();
		m_animShowPrint.Stop();
	}

	public override void Start()
	{
		base.Start();
		AddFindToolTask("12_handle", m_zoneTakeHandle, task => {
			Destroy(m_handle.gameObject);
		});
		AddApplyToolTask("17_coal", m_zoneApplyCoal, task => {
			m_zoneApplyCoal.Hide();
			m_zoneTipPrint.Show();
			if (!task.complete)
			{
				Profiles.current.journal.AddPage("story_page_17");
				Profiles.current.journal.GoalsRemove("goals_page_12_2");
				PlaySound("12/coal", false);
				m_animShowPrint.Play();
				// The print frame animation starts 0.27 s after the reveal sequence.
				AddTimer(0.27f, timer => {
					m_layerPrint.PlayAnimation(ChangeType.StartToEnd);
				});
			}
			else
			{
				m_animShowPrint.Rewind(true);
				// An already complete task jumps the sequence to its end and sets the print
				// straight to frame 31.
				m_layerPrint.frame = 31;
			}
			GameState.SetIfNot("12_know_numbers", true);
		}, false);
		RecalcTasksFlag();
	}

}
