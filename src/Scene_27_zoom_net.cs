/*
 * Net close-up where 27_jewels_chain is taken, which hides the zone and jewels layer and disables
 * the zoom.
 */
using UnityEngine;

public class Scene_27_zoom_net : ZoomScene
{
	[SerializeField] private Sprite m_layerJewels;
	[SerializeField] private ActiveZone m_zoneTakeJewels;

	public override void Start()
	{
		base.Start();

		AddFindToolTask("27_jewels_chain", m_zoneTakeJewels, delegate(Task task)
		{
			m_zoneTakeJewels.Hide();
			HideItemForTask(m_layerJewels, task);
			Disable();
		});

		RecalcTasksFlag();
	}
}
