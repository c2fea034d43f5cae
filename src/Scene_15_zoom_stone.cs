/*
 * Runs the stone close-up as a chain: taking the secateurs reveals the stone, moving it sets
 * 15_stone_moved and reveals ground to dig, digging with the shovel uncovers the magnets, and
 * taking them disables the scene. Sounds and fades play only when a task is not already complete;
 * otherwise the final sprites are set directly.
 */
using UnityEngine;

public class Scene_15_zoom_stone : ZoomScene
{
    [SerializeField]
    private Sprite m_secateurs;
	[SerializeField]
    private ActiveZone m_takeSecateurs;
	[SerializeField]
    private Sprite m_stone;
	[SerializeField]
    private Sprite m_stoneMoved;
	[SerializeField]
    private ActiveZone m_zoneMoveStone;
	[SerializeField]
    private Sprite m_magnets;
	[SerializeField]
	private Sprite m_ground;
	[SerializeField]
	private Sprite m_dirt;
	[SerializeField]
    private ActiveZone m_zoneApplyShowel;
	[SerializeField]
    private ActiveZone m_zoneTakeMagnets;
	

	public override void Awake()
	{
		base.Awake();
        
		m_stoneMoved.Hide();
		
		m_zoneMoveStone.Hide();
		
		m_magnets.Hide();
		
		m_ground.Hide();
		m_dirt.Hide();
		
		m_zoneApplyShowel.Hide();
		
		m_zoneTakeMagnets.Hide();
		
		ShowTipOnClick("zone_apply_showel", "15_ground_zoom");
	}

    public override void Start()
    {
        base.Start();
		
		AddFindToolTask("15_secateurs", m_takeSecateurs, task =>
		{
			m_takeSecateurs.Hide();
			m_secateurs.Hide();
			m_zoneMoveStone.Show();
			
			HOState.ProgressTo("06_cliff_ho", 4);
		});
		
		AddTriggerTask(m_zoneMoveStone, task =>
		{
			m_ground.Show();
			m_zoneApplyShowel.Show();
			m_zoneMoveStone.Hide();
			m_stoneMoved.Show();
			
			GameState.Set("15_stone_moved", true);
			
			if (!task.complete)
			{
				PlaySound("15/shift_stone");
				m_stoneMoved.FadeIn(duration: 1.0f);
				m_stone.FadeOut(duration: 1.0f);
				// The stone stays visible during its 1 s fade, so it is set to ignore the mouse
				// from here on.
				m_stone.ignoreMouse = true;
			}
			else
			{
				m_stone.Hide();
			}
		});
		
		AddApplyToolTask("05_shovel", m_zoneApplyShowel, task =>
		{
			m_zoneApplyShowel.Hide();
			m_magnets.Show();
			// The magnets zone is activated only after digging, so the magnets cannot be taken
			// before that.
			m_zoneTakeMagnets.Activate();
			m_dirt.Show();
			
			if (!task.complete)
			{
				PlaySound("15/dig_hole");
				m_dirt.FadeIn(duration: 1.0f);
				m_ground.FadeOut(duration: 1.0f);
				m_ground.ignoreMouse = true;
			}
			else
			{
				m_ground.Hide();
			}
			
			// Set in both branches, so the dirt layer ignores the mouse whether or not the dig was
			// animated.
			m_dirt.ignoreMouse = true;
		});
		
		AddFindToolTask("15_magnets", m_zoneTakeMagnets, task =>
		{
			m_zoneTakeMagnets.Hide();
			m_magnets.Hide();
			Disable();
		});

        RecalcTasksFlag();
    }
}
