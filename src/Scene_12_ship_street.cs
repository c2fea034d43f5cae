/*
 * Quest scene for the ship street, with zoom links to the door, hatch and wall, a hidden-object
 * portal, and level links back and forward. Awake, Start and OnZoomClose sync the hatch, handle
 * and door sprites with GameState and tools. This way, changes made inside a zoom appear on
 * return. The door opening plays 0.5 s after a zoom closes with 12_door_open set. A gull animation
 * replays at random intervals.
 */
using UnityEngine;

public class Scene_12_ship_street : QuestScene
{
	[SerializeField] HOPortal m_hoPortal;
	[SerializeField] Sprite m_hatchClosed;
	[SerializeField] Sprite m_hatchOpen;
	[SerializeField] Sprite m_handle;
	[SerializeField] Sprite m_doorOpen;
	[SerializeField] Sprite m_doorClosed;
	[SerializeField] ActiveZone m_zoneZoomDoor;
	[SerializeField] ActiveZone m_zoneZoomWall;
	[SerializeField] CompositionSequence m_gullFlyAnim;

	public override void Awake()
	{
		base.Awake();
		RegisterClosesApplyTool("09_pliers", this.GetObject<ActiveZone>("zone_zoom_hatch", false));
		RegisterClosesApplyTool("28_gas_jet", this.GetObject<ActiveZone>("zone_zoom_door", false));
		RegisterClosesApplyTool("17_coal", m_zoneZoomWall);
		CreateZoomLink("zone_zoom_door", "12_zoom_door");
		CreateZoomLink("zone_zoom_hatch", "12_zoom_hatch");
		CreateZoomLink("zone_zoom_wall", "12_zoom_wall");
		CreateHOLink("portal_ho", "12_ship_street_ho");
		CreateLevelLink("portal_back", "11_old_ships", Cursor.Type.MoveDown);
		CreateLevelLink("portal_forward", "13_captain_room", Cursor.Type.MoveUp);

		ShowTipOnClick("tip_boat", "12_boat");
		m_hatchOpen.Hide();
		m_doorOpen.Hide();

		m_gullFlyAnim.Stop();
		// onFinish re-arms the same sequence, so the gull loops with a random 6 to 12 s wait
		// before each play, including the first.
		m_gullFlyAnim.onFinish += RestartManualCycledAnim;
		RestartManualCycledAnim(m_gullFlyAnim);

		if (Tools.Have("12_handle"))
		{
			m_handle.Hide();
		} 
		if (GameState.Has("12_door_open"))
		{
			m_doorClosed.Hide();
			m_doorOpen.Show();
			m_zoneZoomDoor.Hide();
		}
		// Once the machine code is entered, the wall zoom is no longer offered.
		if (GameState.Has("13_machine_code_entered"))
		{
			m_zoneZoomWall.Hide();
		}

		AudioSystem.StopMusic();
		AudioSystem.PlayInternoise("12/internoise");
		AudioSystem.PlayRandomFxSound("12/fx");
	}

	private void RestartManualCycledAnim(CompositionSequence seq)
	{
		seq.PlayAt(Randomizer.Float(6f, 12f));
	}

	public override void Start()
	{
		base.Start();
		m_hoPortal.ShowIfNeeded();
		// Holding a live pick axe advances 19_room_underground_ho to state 4.
		if (Tools.HaveAlive("12_pick_axe"))
		{
			HOState.ProgressTo("19_room_underground_ho", 4);
		}
		if (GameState.Has("12_hatch_open"))
		{
			m_hatchClosed.Hide();
			m_hatchOpen.Show();
		}
	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		m_hoPortal.ShowIfNeeded();
		if (GameState.Has("12_hatch_open"))
		{
			m_hatchClosed.Hide();
			m_hatchOpen.Show();
		}
		if (Tools.Have("12_handle"))
		{
			m_handle.Hide();
		}
		// The visibility test makes the door animation run once; after m_doorOpen is shown, later
		// zoom closes skip it.
		if (GameState.Has("12_door_open") && !m_doorOpen.visible)
		{
			gameObject.AddComponent<Timer>().Init(0.5f, t =>
			{
				PlaySound("12/open_iron_door", false);
				m_doorOpen.Show();
				m_doorOpen.FadeIn(1f);
				m_doorClosed.FadeOut(1f);
			}, false);
		}
		// The base is called after the scene's own layers are updated.
		base.OnZoomClose(zoom);
	}
}
