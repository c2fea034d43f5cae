/*
 * Lets the player take the rope: the task hides the rope's zone and sprite and then disables the
 * zoom.
 */
using UnityEngine;

public class Scene_20_zoom_rope : ZoomScene
{
	[SerializeField]
	private ActiveZone	m_zoneTakeRope;
	
	[SerializeField]
	private Sprite		m_rope;
	
	public override void Awake()
	{
		base.Awake();	
	}
	
	public override void Start()
	{
		base.Start();
		
        // Забрать верёвку
		AddFindToolTask("20_rope", m_zoneTakeRope, (task)=> {
            m_zoneTakeRope.Hide();
            m_rope.Hide();
            Disable();
		});
		
		// Контроль перехода задания
		RecalcTasksFlag();
	}
}
