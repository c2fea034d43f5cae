/*
 * Skeleton close-up where 26_sign_key_part is taken, after which the zoom is disabled.
 */
using UnityEngine;

public class Scene_26_zoom_skeleton : ZoomScene
{
	[SerializeField] private Sprite m_singPart;
	[SerializeField] private ActiveZone m_zoneTakeSingPart;

	public override void Awake()
	{
		base.Awake();
		ShowTipOnClick("zone_tip_skeleton", tip: "26_skeleton");
	}

	public override void Start()
	{
		base.Start();

		AddFindToolTask("26_sign_key_part", m_zoneTakeSingPart, delegate (Task task) 
		{
			// The goal is removed only when both other sign key parts are already held.
			if (!task.complete && Tools.Have("23_sign_key_part") && Tools.Have("27_sign_key_part"))
				Profiles.current.journal.GoalsRemove("goals_page_29_0");

			m_zoneTakeSingPart.Hide();
			HideItemForTask(m_singPart, task);
			Disable();
		});
	}
}
