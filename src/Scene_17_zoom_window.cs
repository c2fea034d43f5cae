/*
 * Handles the window zoom: taking the bolt, and using the "18_boil" tool on the bowl. The bowl
 * step reveals the hidden scheme and sets "17_ship_solution_sawn", which the ship zoom reads
 * before offering its minigame panel. Tip zones describe the scheme before and after it is
 * revealed.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class Scene_17_zoom_window : ZoomScene
{
	#region Inspector Variables

	[SerializeField] private Sprite m_layerBolt;
	[SerializeField] private ActiveZone m_zoneTakeBolt;
	[SerializeField] private ActiveZone m_zoneApplyBoil;
	[SerializeField] private CompositionSequence m_animApplyBoil;
	[SerializeField] private ActiveZone m_zoneTipSolution;
	[SerializeField] private ActiveZone m_zoneTipUnvisibleSolution;

	#endregion

	#region Unity Methods

	public override void Awake()
	{
		base.Awake();
		m_animApplyBoil.Stop();
		m_animApplyBoil.Rewind(false);
		m_zoneTipSolution.Hide();
		ShowTipOnClick(m_zoneTipSolution, new[]{"17_manifested_scheme"});
		ShowTipOnClick(m_zoneTipUnvisibleSolution, new[]{"17_window_scheme"});
		ShowTipOnClick(m_zoneApplyBoil, new[]{"17_empty_bowl_1", "17_empty_bowl_2",});
	}

	public override void Start()
	{
		base.Start();
		AddFindToolTask("18_bolt", m_zoneTakeBolt, (task) =>
        	{
        		m_zoneTakeBolt.Hide();
				HideItemForTask(m_layerBolt, task);
        	});
		
		AddApplyToolTask("18_boil", m_zoneApplyBoil, (task) =>
		{
			m_zoneTipUnvisibleSolution.Hide();
			m_zoneApplyBoil.Hide();
			GameState.Set("17_ship_solution_sawn", true);
			
			// On first completion the animation plays, and the tip zone and story page appear two
			// seconds later. On a replayed completion the animation is rewound instead and both
			// are applied at once.
			if (!task.complete)
			{
				PlaySound("17/room_window");
				m_animApplyBoil.Play();
				AddTimer(2.0f, (t) =>
				{
					m_zoneTipSolution.Show();
					Profiles.current.journal.AddPage("story_page_31");	
				});
			}
			else
			{
				Profiles.current.journal.AddPage("story_page_31");	
				m_animApplyBoil.Rewind(true);
				m_zoneTipSolution.Show();
			}
		}, false);
		RecalcTasksFlag();
	}

	#endregion

	#region Override Methods

	public override void OnWrongTool(ApplyToolTask task)
	{
		// Applying "14_mug_of_water" to the bowl drops that tool and shows its own tip. Any other
		// wrong tool gets the base handling.
		if (ReferenceEquals(task.trigger, m_zoneApplyBoil) && InventoryPanel.instance.activeTool.name == "14_mug_of_water")
		{
			InventoryPanel.instance.DropActiveTool();
			ShowTip("17_wrong_mug_click");
		}
		else
		{
			base.OnWrongTool(task);
		}
	}

	#endregion


}
