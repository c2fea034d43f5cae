/*
 * Runs a straw-clearing zoom: three straw zones must be cleared in a fixed chain, each trigger
 * hiding its own zone and sprite and activating the next one. The third trigger activates the
 * scoop zone, and picking up the scoop disables the whole zoom. Awake hides every zone except the
 * first, so at the start only the first straw can be clicked.
 */
using UnityEngine;

public class Scene_19_zoom_straw : ZoomScene
{
	[SerializeField]
	private Sprite		m_straw1;
	
	[SerializeField]
	private Sprite		m_straw2;
	
	[SerializeField]
	private Sprite		m_straw3;
	
	[SerializeField]
	private Sprite		m_scoop;
	
	[SerializeField]
	private ActiveZone	m_zoneStraw1;
	
	[SerializeField]
	private ActiveZone	m_zoneStraw2;
	
	[SerializeField]
	private ActiveZone	m_zoneStraw3;
	
	[SerializeField]
	private ActiveZone	m_zoneTakeScoop;
	
	public override void Awake()
	{
		base.Awake();
		
		// Прячем всё
		m_zoneStraw2.Hide();
		m_zoneStraw3.Hide();
		m_zoneTakeScoop.Hide();
	}
	
	public override void Start()
	{
		base.Start();
		
		// Снимаем сено
		AddTriggerTask(m_zoneStraw1, (task)=>{
			// The hay sound plays only while task.complete is false. Hiding the zone, activating
			// the next one and setting the state flag run in either case.
			if(!task.complete)
				PlaySound("19/remove_hay", false);
			
            m_zoneStraw1.Hide();
			m_zoneStraw2.Activate();
			
			HideItemForTask(m_straw1, task);
            
            // Records in GameState that the first straw layer has been cleared. The other two
            // triggers set their own numbered flags in the same way.
            GameState.Set("19_straw_use_1", true);
		});
		
		AddTriggerTask(m_zoneStraw2, (task)=>{
			if(!task.complete)
				PlaySound("19/remove_hay", false);
			
            m_zoneStraw2.Hide();
			m_zoneStraw3.Activate();
			
			HideItemForTask(m_straw2, task);
            
            GameState.Set("19_straw_use_2", true);
		});
		
		AddTriggerTask(m_zoneStraw3, (task)=>{
			if(!task.complete)
				PlaySound("19/remove_hay", false);
			
            m_zoneStraw3.Hide();
			m_zoneTakeScoop.Activate();
			
			HideItemForTask(m_straw3, task);
            
            GameState.Set("19_straw_use_3", true);
		});
		
		AddFindToolTask("19_scoop", m_zoneTakeScoop, (task)=>{
			HideItemForTask(m_scoop, task);
            
            m_zoneTakeScoop.Hide();
            // The scoop is the last step of the chain, so the zoom disables itself once it is
            // taken.
            Disable();
		});
		
		// Контроль перехода задания
		RecalcTasksFlag();
	}
}
