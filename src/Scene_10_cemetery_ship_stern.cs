/*
 * Stern of the ship. It links to four zooms and back to 09_cemetery_ship, and mirrors the state
 * those zooms write. Awake and OnZoomClose both derive the harpoon handle, head and note layers
 * from Tools and GameState, so a rule changed in one must be copied to the other. The chest-open
 * layer follows 10_chest_open. The gull is a trigger task whose completion removes the idle gull,
 * sets 10_gull_flyed and reveals the lantern zoom zone.
 */
using UnityEngine;
using System;

public class Scene_10_cemetery_ship_stern : QuestScene
{
	[SerializeField] private Sprite m_harpoonHandle;
	[SerializeField] private Sprite m_harpoonHead;
	[SerializeField] private Sprite m_harpoonNote;
	[SerializeField] private Sprite m_chestOpen;
	[SerializeField] private Sprite m_gullIdle;
	[SerializeField] private CompositionSequence m_gullFlyAway;

	[SerializeField] private ActiveZone m_zoneGull;
	[SerializeField] private ActiveZone m_zoneZoomLantern;
	
	public override void Awake()
	{
		base.Awake();

		RegisterClosesApplyTool("12_handle", 	this.GetObject<ActiveZone>("zone_zoom_harpoon"));
		RegisterClosesApplyTool("28_chest_key",	this.GetObject<ActiveZone>("zone_zoom_chest")); 
		RegisterClosesApplyTool("18_valve",		this.GetObject<ActiveZone>("zone_zoom_lantern"));

		CreateZoomLink("zone_zoom_barrel", 	"10_zoom_barrel");
		CreateZoomLink("zone_zoom_harpoon",	"10_zoom_harpoon");
		CreateZoomLink("zone_zoom_lantern",	"10_zoom_lantern");
		CreateZoomLink("zone_zoom_chest", 	"10_zoom_chest");

		CreateLevelLink("portal_back",	"09_cemetery_ship", Cursor.Type.MoveDown);
		
		// With the boat hook in the inventory, handle and head are both hidden; otherwise the head
		// stays and the handle shows only when 10_harpoon_handle_inplace is set.
		if (Tools.Have("10_boat_hook"))
		{
			m_harpoonHandle.Hide();
			m_harpoonHead.Hide();
		} 
		else if (!GameState.Has("10_harpoon_handle_inplace"))
		{
			m_harpoonHandle.Hide();
		}

		if (!GameState.Has("10_chest_open"))
			m_chestOpen.Hide();
		
		if (GameState.Has("10_hook_note_taken"))
			m_harpoonNote.Hide();
		
		ShowTipOnClick("tip_skelet", "10_skelet");
		
		AudioSystem.StopMusic();
		AudioSystem.PlayInternoise("10/internoise");
		// случайный фоновый звук
		AudioSystem.PlayRandomFxSound("10/fx");
		
		m_gullFlyAway.Stop();
		m_gullFlyAway.Hide();
		
		// The lantern zoom zone stays hidden until the gull task runs.
		m_zoneZoomLantern.Hide();
		
		AddAttractionStar(m_zoneGull);
	}

	public override void Start()
	{
		base.Start();
		
		// The looped idle sound plays only until the gull has flown, and the first completion
		// stops it.
		if (!GameState.Has("10_gull_flyed"))
			PlaySound("10/gull_idle", true);
		
		AddTriggerTask(m_zoneGull, delegate(Task task)
		{
			m_zoneGull.Hide();
			
			Destroy(m_gullIdle.gameObject);
			
			GameState.Set("10_gull_flyed");
			
			// The lantern zoom is revealed unless 10_zoom_lantern_disabled is set.
			if (!GameState.Has("10_zoom_lantern_disabled"))
				m_zoneZoomLantern.Show();
				
			// On a replay of a completed task the fly-away animation is destroyed; on first
			// completion it plays once and destroys itself at its end.
			if (task.complete)
			{
				Destroy(m_gullFlyAway.gameObject);
			}
			else
			{
				StopSound("10/gull_idle");
				PlaySound("10/gull_fly", false);
				m_gullFlyAway.destroysOnEnd = true;
				m_gullFlyAway.cyclic = false;
				m_gullFlyAway.Show();
				m_gullFlyAway.Play();
			}
		});
	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		
		// Only the harpoon and chest zooms trigger a refresh here; closing any other zoom changes
		// nothing beyond the base call.
		if (zoom.name == "10_zoom_harpoon")
		{
			if (Tools.Have("10_boat_hook"))
			{
				m_harpoonHandle.Hide();
				m_harpoonHead.Hide();
			}
			else if (GameState.Has("10_harpoon_handle_inplace"))
			{
				m_harpoonHandle.Show();
			}
				
			if (GameState.Has("10_hook_note_taken"))
				m_harpoonNote.Hide();
		}
		else if (zoom.name == "10_zoom_chest" && GameState.Has("10_chest_open"))
		{
			m_chestOpen.Show();
		}
	}
}
