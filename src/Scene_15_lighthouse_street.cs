/*
 * Sets up the lighthouse street: level links, the stone close-up, ambient sound, tips, and an idle
 * gull that flies off when clicked. The door-open and window-light layers are destroyed unless
 * 16_mg_compass_complete is set. The moved-stone layer appears once 15_stone_moved is set, checked
 * at Start and again after every close-up closes.
 */
using UnityEngine;


public class Scene_15_lighthouse_street : QuestScene
{
	[SerializeField]
    private Sprite m_background;
	[SerializeField]
	private Sprite m_layerDoorOpen;
	[SerializeField]
	private Sprite m_layerWindowLight;
	[SerializeField]
    private ActiveZone m_zoneZoomStone;
	[SerializeField]
    private ActiveZone m_zoneGull;
	[SerializeField]
    private CompositionSequence m_animGullIdle;
	[SerializeField]
    private CompositionSequence m_animGullFly;
	[SerializeField]
	private Sprite m_layerStoneMoved;
	
	public override void Awake()
	{
		base.Awake();

        RegisterClosesApplyTool("05_shovel", GetObject<ActiveZone>("zone_zoom_stone", false));
		
		CreateZoomLink(m_zoneZoomStone, "15_zoom_stone");
		
		CreateLevelLink("portal_back", "11_old_ships", Cursor.Type.MoveDown);
		CreateLevelLink("portal_forward", "16_lighthouse_entrance", Cursor.Type.MoveUp);
		
		AudioSystem.StopMusic();
		AudioSystem.PlayInternoise("15/internoise");
		AudioSystem.PlayRandomFxSound("15/fx");
		
		ShowTipOnClick("tip_tombs", "15_tombs");
		ShowTipOnClick("tip_bridge", "15_bridge_1", "15_bridge_2");
		
		m_animGullIdle.Hide();
		m_animGullIdle.Stop();
		
		m_animGullFly.Hide();
		m_animGullFly.Stop();
		
		m_layerStoneMoved.Hide();
		
		IngamePanel.Show();
	}

	public override void Start()
	{
		base.Start();
		
		SetSparkleDelay(m_zoneZoomStone, 5f);

		// Survey and demo builds hide the stone close-up and the gull; the idle gull animation
		// starts only in other builds.
		if (App.SURVEY || App.DEMO)
		{
			m_zoneZoomStone.Hide();
			m_zoneGull.Hide();
		}
		else
		{
			m_animGullIdle.Show();
			m_animGullIdle.Play();
		}
		
		m_background.PlayVideo(true);
		
		if (!GameState.Has("16_mg_compass_complete"))
		{
			// Destroying the layers and clearing the fields removes the open door and lit window
			// until the compass puzzle is solved.
			Destroy(m_layerDoorOpen.gameObject);
			m_layerDoorOpen = null;

			Destroy(m_layerWindowLight.gameObject);
			m_layerWindowLight = null;
		}
		
		AddTriggerTask(m_zoneGull, task =>
		{
			m_zoneGull.Hide();
			m_animGullIdle.Stop();
			m_animGullIdle.Hide();
			
			// When the task is already complete, the gull is only removed, with no sound or flight
			// animation.
			if(!task.complete)
			{
				PlaySound("15/gull");
				m_animGullFly.Show();
				m_animGullFly.Play();
			}
		});
		
		ValidateLayers();
	}
	
	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		// Rechecked here because the stone close-up can set 15_stone_moved while it is open.
		ValidateLayers();
	}
	
	private void ValidateLayers()
	{
		if(GameState.Has("15_stone_moved"))
		{
			m_layerStoneMoved.Show();
		}
	}
}
