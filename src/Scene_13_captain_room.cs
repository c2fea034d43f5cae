/*
 * Quest scene for the captain's room, with zoom and level links, a minigame portal, and a left
 * portal to the radio room. Start plays a one-time intro video on the first visit, using timers
 * that hide the panel and cursor and later restore them. It also restores the tubes, door and page
 * layers from GameState. OnZoomClose plays the tube animation the first time it runs after the
 * machine code is entered. Two rats loop at random intervals.
 */
using UnityEngine;

/**
 * 13_captain_room
 */
public class Scene_13_captain_room : QuestScene
{
	[SerializeField] CompositionSequence m_animTubes;
	[SerializeField] ActiveZone m_zoneZoomTubes;
	private bool m_animTubesShown;
	[SerializeField] ActiveZone m_portalMG;
	[SerializeField] ActiveZone m_portalLeft;
	[SerializeField] ActiveZone m_zoneZoomMachine;
	[SerializeField] Sprite m_layerDoorOpen;
	[SerializeField] Sprite m_layerTubesNoCork;
	[SerializeField] Sprite m_layerPages;
	[SerializeField] CompositionSequence m_rat1Anim;
	[SerializeField] CompositionSequence m_rat2Anim;
	[SerializeField] Sprite m_intro;

	public override void Awake()
	{
		base.Awake();
		RegisterClosesApplyTool("14_pages", "zone_zoom_book");
		RegisterClosesApplyTool("13_puzzle_part", m_portalMG);
		RegisterClosesApplyTool("14_ring", m_portalMG);
		CreateZoomLink("zone_zoom_machine", "13_zoom_machine");
		CreateZoomLink("zone_zoom_tube", "13_zoom_tube");
		CreateLevelLink("zone_zoom_book", "13_zoom_book", Cursor.Type.Zoom);
		CreateLevelLink("portal_back", "12_ship_street", Cursor.Type.MoveDown);
		CreateLevelLink("portal_down", "14_ship_saloon", Cursor.Type.MoveRightUp);
		CreateMGLink(m_portalMG, "13_mg_rings", Cursor.Type.Zoom);
		CreateLevelLink(m_portalLeft, "31_radio_room", Cursor.Type.MoveLeftUp);
		m_animTubes.Stop();
		m_animTubes.Hide();
		m_zoneZoomTubes.Hide();
		m_layerPages.Hide();
		m_layerTubesNoCork.Hide();
		m_portalLeft.Hide();
		m_layerDoorOpen.Hide();
		m_intro.Hide();

		ShowTipOnClick("tip_door", "13_door_seams");

		m_rat1Anim.Stop();
		m_rat2Anim.Stop();
		m_rat1Anim.onFinish += RestartManualCycledAnim;
		m_rat2Anim.onFinish += RestartManualCycledAnim;
		// The different first delays, 2 to 5 s and 6 to 8 s, keep the rats from starting together;
		// after each play, the next waits 3 to 8 s.
		m_rat1Anim.PlayAt(Randomizer.Float(2f, 5f));
		m_rat2Anim.PlayAt(Randomizer.Float(6f, 8f));
	}

	private void RestartManualCycledAnim(CompositionSequence seq)
	{
		seq.PlayAt(Randomizer.Float(3f, 8f));
	}

	public override void Start()
	{
		base.Start();
		// The book zone is built with CreateLevelLink rather than CreateZoomLink and is added to
		// m_zooms here.
		m_zooms.Add(this.GetObject<ActiveZone>("zone_zoom_book", false));
		if (!GameState.Has("13_intro_played"))
		{
			// Timeline: at 1 s the flag is set and the panel and cursor are hidden; at 1.5 s the
			// video appears; at 20.5 s it fades out; 0.5 s later the panel, cursor and music
			// return; and 1.5 s after the fade the tip shows.
			float delayToHideIntro = 19;
			float movieOffsetStart = 1f;
			float movieOffset = 0.5f;
			m_intro.Show();
			// Shown at zero opacity until the video starts at 1.5 s.
			m_intro.opacity = 0;
			AddTimer(movieOffsetStart, timer => {
				// Set when the movie begins, so a visit cut short does not replay it.
				GameState.Set("13_intro_played", true);
				IngamePanel.HideDynamically();
				IngamePanel.MovieFadeIn();
				App.OverrideCursor(Cursor.Type.None);
				PlaySound("13/intro", false);
			});
			AddTimer(movieOffsetStart + movieOffset, timer => {
				m_intro.PlayVideo(false);
				m_intro.opacity = 1;
			});
			AddTimer(movieOffsetStart + movieOffset + delayToHideIntro, timer => {
				gameObject.AddComponent<TimeBomb>().Initialize(1f).OnTime += () => { IngamePanel.SetTipShownTime(7f); };
				Profiles.current.journal.AddPage("story_page_28");
				m_intro.FadeOut(1f);
				m_fade.Show();
				m_fade.opacity = 1f;
				AddTimer(0.5f, t => {
					m_intro.Hide();
					m_fade.FadeOutAndHide();
					IngamePanel.ShowDynamically();
					IngamePanel.MovieFadeOut();
					App.OverrideCursor(null);
					AudioSystem.ContinueMusic();
				});
				AddTimer(1.5f, t => {
					ShowTip("13_after_video");
				});
			});
		}
		else
		{
			// Later visits add the page and resume the music without the movie.
			Profiles.current.journal.AddPage("story_page_28");
			AudioSystem.ContinueMusic();
		}
		
		if (GameState.Has("13_machine_code_entered"))
		{
			m_animTubes.Show();
			m_animTubes.Rewind(true);
			// Marks the tubes as shown so that OnZoomClose does not replay their animation.
			m_animTubesShown = true;
			if (!GameState.Has("13_zoom_tube_disabled"))
			{
				m_zoneZoomTubes.Show();
			}
		}
		if (GameState.Has("13_mg_rings_complete"))
		{
			m_portalMG.Hide();
			// 13_door_faded is set at once, so the door fade plays on one visit only; later visits
			// show the open door directly.
			if (!GameState.Has("13_door_faded"))
			{
				GameState.Set("13_door_faded", true);
				AddTimer(1, timer => {
					m_layerDoorOpen.Show();
					m_layerDoorOpen.FadeIn(1f);
					PlaySound("13/open_iron_door", false);
					m_portalLeft.Show();
				});
			}
			else
			{
				m_layerDoorOpen.Show();
				m_portalLeft.Show();
			}
		}
		ValidateLayers();
	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		if (GameState.Has("13_machine_code_entered"))
		{
			// The first zoom close after the code is entered plays the tube animation with its
			// sound.
			if (!m_animTubesShown)
			{
				m_animTubes.Show();
				m_animTubes.Play();
				m_animTubesShown = true;
				PlaySound("13/pipes_activate", false);
			}
			if (!GameState.Has("13_zoom_tube_disabled"))
			{
				m_zoneZoomTubes.Show();
			}
		}
		ValidateLayers();
		base.OnZoomClose(zoom);
	}

	/// <summary>
	/// Only shows layers and never hides them, so it can be called on every load and zoom close.
	/// </summary>
	private void ValidateLayers()
	{
		if (GameState.Has("13_tubes_open"))
		{
			m_layerTubesNoCork.Show();
		}
		if (GameState.Has("14_page_inplace"))
		{
			m_layerPages.Show();
		}
	}

	public override Vector2? HintCandidate()
	{
		Vector2? candidate = base.HintCandidate();
		// Points the hint at the machine once the numbers are known but the code is not yet
		// entered.
		if (candidate == null && GameState.Has("12_know_numbers") && !GameState.Has("13_machine_code_entered"))
		{
			candidate = m_zoneZoomMachine.globalPos;
		}
		return candidate;
	}
}
