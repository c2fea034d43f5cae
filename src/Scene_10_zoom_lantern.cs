/*
 * Lantern zoom. Applying the valve reveals it and a use zone. Using the valve turns it and moves
 * the wick, after which the wick can be taken as 10_wick and the zoom disables itself.
 */
using UnityEngine;

public class Scene_10_zoom_lantern : ZoomScene
{
	[SerializeField] private Sprite m_wick;
	[SerializeField] private Sprite m_valve;
	
	[SerializeField] private ActiveZone m_zoneApplyValve;
	[SerializeField] private ActiveZone m_zoneUseValve;
	[SerializeField] private ActiveZone m_zoneTakeWick;

	public override void Awake()
	{
		base.Awake();
		
		m_valve.Hide();
		m_zoneUseValve.Hide();
		m_zoneTakeWick.Hide();

		ShowTipOnClick("background", 	"10_lanter_main");
		ShowTipOnClick("tip_fuse", 		"10_lanter_main");
		ShowTipOnClick("zone_apply_valve", 	"10_lanter_main");
	}

	public override void Start()
	{
		base.Start();
		
		AddApplyToolTask("18_valve", m_zoneApplyValve, delegate(Task task)
		{
			// The insert sound plays even when the completed task is replayed; only the fade is
			// limited to the first time.
			PlaySound("10/insert_valve");
			
			m_zoneApplyValve.Hide();
			m_zoneUseValve.Show();
			
			m_valve.Show();
			
			if (!task.complete)
			{
				m_valve.FadeIn(1.0f);
			}
			
		}, false);
		
		AddTriggerTask(m_zoneUseValve, delegate(Task task)
		{
			if (!task.complete)
			{
				PlaySound("10/rotate_valve");
				
				// The animated path and the replay path must use the same end values, 270 degrees
				// and the same wick position; otherwise a reopened zoom would show the parts
				// elsewhere.
				m_valve.gameObject.AddComponent<LocalRotationChanger>().Change(270.0f, 0.0f, 0.75f, ChangeType.StartToEnd);
				
				m_wick.gameObject.AddComponent<LocalPositionChanger>().Change(new Vector3(452.0f, 586.0f, -90.0f), 0.0f, 0.75f, ChangeType.StartToEnd);
			}
			else
			{
				m_valve.angle = 270.0f;
				m_wick.transform.localPosition = new Vector3(452.0f, 586.0f, -90.0f);
			}
			
			// The wick zone becomes active in both paths, so the wick can be taken after a replay.
			m_zoneTakeWick.Activate();
			m_zoneUseValve.Hide();
		});
		
		AddFindToolTask("10_wick", m_zoneTakeWick);
	}
	
	public override void OnToolFound(Task task)
	{
		base.OnToolFound(task);
		
		Disable();
	}
}
