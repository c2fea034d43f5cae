/*
 * Old ships scene. It registers tool closures for its portals and ladder zoom, links to three
 * levels and four zooms, and sets layer visibility from GameState. The left portal's target
 * depends on 15_lighthouse_street_visited, read once in Awake. OnZoomClose re-reads flags, so the
 * resin registration, the trap layer and the boat zoom zone update while the scene stays loaded.
 */
using UnityEngine;
using System;

public class Scene_11_old_ships : QuestScene
{
	[SerializeField] private Sprite m_layerTrap;
	[SerializeField] private Sprite m_layerDoorClosed;
	
	[SerializeField] private ActiveZone m_zoneZoomBoat;
	[SerializeField] private ActiveZone m_zoneZoomLadder;

	public override void Awake()
	{
		base.Awake();

		RegisterClosesApplyTool("09_ladder", 		this.GetObject<ActiveZone>("portal_forward"));
		RegisterClosesApplyTool("02_oar", 			this.GetObject<ActiveZone>("portal_left"));
		RegisterClosesApplyTool("03_laddle", 		this.GetObject<ActiveZone>("portal_left"));
		RegisterClosesApplyTool("09_ship_ladder", 	this.GetObject<ActiveZone>("zone_zoom_ladder"));
		
		// The resin is registered on the left portal only after 11_water_done. The same check
		// repeats in OnZoomClose so a flag set during a zoom takes effect.
		if (GameState.Has("11_water_done"))
			RegisterClosesApplyTool("28_resin", 	this.GetObject<ActiveZone>("portal_left"));
		
		// The background sprite plays its video in a loop.
		this.GetObject<Sprite>("background").PlayVideo(loop: true);

		CreateLevelLink("portal_forward", 	"12_ship_street", Cursor.Type.MoveUp);
		CreateLevelLink("portal_left", GameState.Has("15_lighthouse_street_visited") ? "15_lighthouse_street" : "15_lighthouse_intro", Cursor.Type.MoveLeftUp);
		CreateLevelLink("portal_back", 		"06_cliff", Cursor.Type.MoveDown);

		CreateZoomLink(m_zoneZoomBoat, 		"11_zoom_boat");
		CreateZoomLink("zone_zoom_ladder",		"11_zoom_ladder");
		CreateZoomLink("zone_zoom_broken_ship",	"11_zoom_broken_ship");
		CreateZoomLink("zone_zoom_newspaper",	"11_zoom_newspaper");
		
		// With the trap in place, the trap layer stays and the ladder zoom zone is hidden; before
		// that, the trap layer is hidden.
		if (!GameState.Has("11_trap_inplace"))
		{
			m_layerTrap.Hide();
		}
		else
		{
			m_zoneZoomLadder.Hide();
		}
		
		if (GameState.Has("12_door_open"))
		{
			m_layerDoorClosed.Hide();
		}
		
		// The boat zoom zone disappears once 11_boat_ready is set, here and again on each zoom
		// close.
		if (GameState.Has("11_boat_ready"))
		{
			m_zoneZoomBoat.Hide();
		}
		
		ShowTipOnClick("tip_lighthouse", "11_lighthouse_1", "11_lighthouse_2");
		
		Profiles.current.journal.GoalsAdd("goals_page_11_0");
		
		AudioSystem.StopMusic();
		AudioSystem.PlayInternoise("11/internoise");
		// случайный фоновый звук
		AudioSystem.PlayRandomFxSound("11/fx");
	}
	
	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		
		if (GameState.Has("11_water_done"))
			RegisterClosesApplyTool("28_resin", this.GetObject<ActiveZone>("portal_left"));
		
		// The trap layer is shown, and the ladder zoom hidden, only after the ladder zoom sets its
		// flag.
		if (zoom.name == "11_zoom_ladder" &&GameState.Has("11_trap_inplace"))
		{
			m_layerTrap.Show();
			m_zoneZoomLadder.Hide();
		}
		
		if (GameState.Has("11_boat_ready"))
			m_zoneZoomBoat.Hide();
	}
}
