/*
 * Sets up the street by the house, links its portals, zooms and the snake minigame, and restores
 * state that other scenes saved in GameState. Start reveals the door after the minigame and the
 * path forward once the stone is cleared. After the knife is obtained it plays a keeper video
 * once, which leaves a paper to read. OnZoomClose turns flags written inside the stone and block
 * zooms into scene changes. HintCandidate adjusts the hintable zooms so the minigame portal is
 * offered and the block zoom is not.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Scene_04_house_street : QuestScene
{
	public ActiveZone m_portalMG;
	public Sprite m_stoneAnim;
	public Sprite m_openDoor;

	[SerializeField] private CompositionElement m_silouetteAnim;
	[SerializeField] private Sprite m_keeperHidingVideo;
	[SerializeField] private Sprite m_boatDowningVideo;
	[SerializeField] private ActiveZone m_portalForward;

	[SerializeField] private Sprite m_noteBig;
	[SerializeField] private CompositionSequence m_animPaper;
	[SerializeField] private ActiveZone m_zoneReadPaper;

	public override void Awake() {

		base.Awake();

		RegisterClosesApplyTool("08_beam", GetObject<ActiveZone>("zone_zoom_stone"));
		RegisterClosesApplyTool("18_lever", GetObject<ActiveZone>("zone_zoom_block"));
		RegisterClosesApplyTool("03_lock_part", m_portalMG);

		GetObject<Sprite>("background").ignoreMouse = true;
		CreateLevelLink("portal_back", "03_boat_street", Cursor.Type.MoveDown);
		CreateLevelLink("portal_right", "05_house_inside", Cursor.Type.MoveRightUp);
		CreateLevelLink("portal_forward", "06_cliff", null);
		CreateLevelLink("portal_left", "07_cemetery_gate", Cursor.Type.MoveLeft);
		CreateMGLink(m_portalMG, "04_mg_snake", Cursor.Type.Zoom);

		CreateZoomLink("zone_zoom_stone", "04_zoom_stone");
		CreateZoomLink("zone_zoom_block", "04_zoom_block");
		// The boat corner zoom is also linked from the boat street, so the matches can be found
		// from either scene.
		CreateZoomLink("zone_zoom_boat_corner", "03_zoom_boat_corner");

		ShowTipOnClick("tip_flag", "04_flag");

		m_openDoor.Hide();
		m_boatDowningVideo.Hide();

		// The forward portal stays hidden until the stone is cleared; Start or OnZoomClose shows
		// it.
		m_portalForward.Hide();

		// Audio
		AudioSystem.StopMusic();
		AudioSystem.PlayInternoise("04/internoise");
		AudioSystem.PlayRandomFxSound("04/fx");

		m_animPaper.Stop();
		m_animPaper.Hide();
		AddAttractionStar(m_zoneReadPaper);
		m_zoneReadPaper.Hide();

		ShowTipOnClick("tip_lighthouse", "04_lighthouse");
	}

	public override void Start() {

		base.Start();

		if (GameState.Has("04_mg_snake_complete")) {

			m_portalMG.Hide();
			m_openDoor.Show();

			// On the first arrival after the minigame the door fades in one second later; later
			// visits show it at once.
			if (!GameState.Has("04_door_anim")) {
				GameState.Set("04_door_anim", true);
				m_openDoor.opacity = 0;
				AddTimer(1, t => {
					m_openDoor.FadeIn(1);
					PlaySound("04/door_open");
				});
			}
		}

		// 04_stone_free goes from 1, when the beam is placed in the zoom, to 2, once the fall has
		// played here. It is written as a float (1f, 2f), hence the cast. At 2 the stone is
		// destroyed and the path opens.
		if (GameState.Has("04_stone_free") && (float) GameState.Get("04_stone_free") == 2)
		{
			Destroy(m_stoneAnim.gameObject);

			m_portalForward.Show();
		}

		Profiles.current.journal.AddPage("story_page_2");

		if (GameState.Has("05_house_inside_visited")) {
			Destroy(m_silouetteAnim.gameObject);
			m_silouetteAnim = null;
		}

		// The keeper video plays once, the first time the scene starts with the knife held. After
		// 8 seconds the paper animation starts with PlayAt(1), and the read zone activates 1
		// second plus the animation's duration later.
		if (Tools.Have("07_knife")) {
			if (!GameState.Has("04_keeper_video")) {
				GameState.Set("04_keeper_video", true);
				PlaySound("04/evil_man");
				m_keeperHidingVideo.PlayVideo(false);
				IngamePanel.HideDynamically();

				AddTimer(8, (timer) => {
					
					m_keeperHidingVideo.Hide();
					IngamePanel.ShowDynamically();

					ShowTip("04_keeper_hiding");
					m_animPaper.Show();
					m_animPaper.PlayAt(1);
					AddTimer(1 + m_animPaper.duration, t => m_zoneReadPaper.Activate());
				});

			} else {
				// Revisits skip the video and put the paper straight into its animation with the
				// read zone live.
				m_keeperHidingVideo.Hide();
				m_animPaper.Show();
				m_animPaper.Play();
				m_animPaper.Rewind(1.5f);
				m_zoneReadPaper.Activate();
			}
		} else {
			m_keeperHidingVideo.Hide();
		}

		AddTriggerTask(m_zoneReadPaper, (task) => {

			m_zoneReadPaper.Hide();
			m_animPaper.Hide();
	
			// The note and the diary page appear only the first time; a completed task just hides
			// the paper again.
			if (!task.complete) {
				void postCardComplete() {
					FlyToDiary(m_noteBig, "story_page_24");
				}

				ShowPostCard(m_noteBig, postCardComplete);
			}
		});
	}

	public override void OnZoomClose(ZoomScene zoom) {

		// Sprite processing (without animation)
		if (zoom.name == "04_zoom_stone" && GameState.Has("04_stone_free") && (float) GameState.Get("04_stone_free") == 1)
		{
			// Stone state 1 means the beam was just placed in the zoom. Closing the zoom plays the
			// fall here and moves the state to 2, so the fall runs once.
			PlaySound("04/stone_drop_main_scene");
			m_stoneAnim.PlayAnimation(ChangeType.StartToEnd);

			m_portalForward.Show();

			GameState.Set("04_stone_free", 2f);
		}

		// The boat-lowering movie plays once, when the block zoom closes after the lever has set
		// 03_boat_down. The 03_boat_down_anim flag stops it from repeating.
		if (zoom.name == "04_zoom_block" && GameState.Has("03_boat_down") && !GameState.Has("03_boat_down_anim")) {

			GameState.Set("03_boat_down_anim", true);
			PlaySound("03/boat_downing_movie");
			m_boatDowningVideo.Show();
			m_boatDowningVideo.PlayVideo(false);
			IngamePanel.HideDynamically();
			IngamePanel.MovieFadeIn();
			App.OverrideCursor(Cursor.Type.None);

			AddTimer(4, (timer) => {
				m_boatDowningVideo.Hide();
				IngamePanel.ShowDynamically();
				IngamePanel.MovieFadeOut();
				App.OverrideCursor();
			});
		}

		base.OnZoomClose(zoom);
	}

	public override Vector2? HintCandidate() {

		// The Contains checks keep m_zooms free of duplicates, since every hint request edits this
		// list.
		if (!m_zooms.Contains(m_portalMG))
			m_zooms.Add(m_portalMG);	// Add MG portal

		ActiveZone blockZone = GetObject<ActiveZone>("zone_zoom_block");
		if (m_zooms.Contains(blockZone))
			m_zooms.Remove(blockZone);	// Remove Block zone

		Vector2? result = base.HintCandidate();
		// When nothing else is hintable and Tools.HaveAlive reports the lock part, the hint falls
		// back to the minigame portal.
		if (result == null && Tools.HaveAlive("03_lock_part")) {
			m_lastHintedName = m_portalMG.name;
			return m_portalMG.transform.position;
		}
		return result;
	}
}
