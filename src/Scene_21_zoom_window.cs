/*
 * Lets the player take the hook: the task hides the hook's zone and sprite and then disables the
 * zoom.
 */
using UnityEngine;

public class Scene_21_zoom_window : ZoomScene
{
	[SerializeField]
	private ActiveZone	m_zoneTakeHook;
	
	[SerializeField]
	private Sprite		m_hook;
	
	public override void Awake()
	{
		base.Awake();
	}
	
	public override void Start()
	{
		base.Start();
		
        // Взять крюк
		AddFindToolTask("21_hook", m_zoneTakeHook, (task)=> {
		    m_zoneTakeHook.Hide();
		    m_hook.Hide();
		    Disable();
		});
		
		// Контроль перехода задания
		RecalcTasksFlag();
	}
}
