/*
 * Sets up the harbour street with the boat. It links the scene's portals, its zooms and its
 * hidden-object scene, then rebuilds the view from GameState flags written by its own zooms and by
 * the crane zoom on the house street. Awake restores the fixed layers, the boat and the cave
 * portal, and starts two background animations that replay at random intervals. Start plays the
 * one-time intro movie on a chain of timers. OnZoomClose re-reads the flags set inside the window
 * and stash zooms, so the broken window and the cleared ivy appear as soon as a zoom closes.
 */
using UnityEngine;
using System;

public class Scene_03_boat_street : QuestScene {

	[SerializeField] private HOPortal m_portalHO;
	[SerializeField] private Sprite m_intro;
	[SerializeField] private Sprite m_windowBroken;
	[SerializeField] private CompositionSequence m_bugAnimation;
	[SerializeField] private CompositionSequence m_stoneFallingAnimation;
	[SerializeField] private Sprite m_layerIvyRemoved;

	[SerializeField] private ActiveZone m_portalCave;

	[SerializeField] private ActiveZone m_tipHook;
	[SerializeField] private ActiveZone m_tipBoat;

	[SerializeField] private Sprite m_boat;

	public override void Awake() {

		base.Awake();

		// Inits
		RegisterClosesApplyTool("01_stone", GetObject<ActiveZone>("zone_zoom_window"));
		RegisterClosesApplyTool("15_secateurs", GetObject<ActiveZone>("zone_zoom_stash"));

		GetObject<Sprite>("background").ignoreMouse = true;
		CreateLevelLink("portal_back", "02_stairway", Cursor.Type.MoveDown);
		CreateLevelLink("portal_forward", "04_house_street", null);
		CreateLevelLink(m_portalCave, "29_cave_entrance", Cursor.Type.MoveUp);

		// HO link
		CreateHOLink(m_portalHO, "03_boat_street_ho");
		m_portalHO.ShowIfNeeded();

		// View state control
		if (!GameState.Has("03_glass_broken"))
			m_windowBroken.Hide();

		// Once the lever in the block zoom has lowered the boat, the boat sprite and its two tips
		// are removed and the cave portal stays usable. Before that, the cave portal is hidden.
		if (GameState.Has("03_boat_down")) {
			m_boat.Hide();
			Destroy(m_boat.gameObject);
			m_tipHook.Hide();
			m_tipBoat.Hide();
		} else {
			m_portalCave.Hide();
		}

		// Zooms links
		CreateZoomLink("zone_zoom_stash", "03_zoom_stash");
		CreateZoomLink("zone_zoom_window", "03_zoom_window");
		CreateZoomLink ("zone_zoom_boat_corner", "03_zoom_boat_corner");

		SetSparkleDelay(GetObject<ActiveZone>("zone_zoom_boat_corner"), 5f);

		// Intro
		if (GameState.Has("03_intro_played")) {
			Destroy(m_intro.gameObject);
		}
		m_intro.Hide();

		// Other
		ShowTipOnClick("tip_hook", "03_hook");

		// The boat tip takes clicks only once the lock part from the hidden-object scene exists.
		// While Tools.Get gives null, the tip keeps ignoring the mouse.
		if (Tools.Get("03_lock_part") != null)
			GetObject<ActiveZone>("tip_boat").ignoreMouse = false;

		ShowTipOnClick("tip_boat", "03_boat");
		
		// Audio
		AudioSystem.StopMusic();
		AudioSystem.PlayInternoise("03/internoise");

		// Bug and falling animations
		m_bugAnimation.Stop();
		// Subscribing before the first call makes each finished run schedule the next one, so the
		// animation loops with a fresh random pause every time.
		m_bugAnimation.onFinish += RestartManualCycledAnim;
		RestartManualCycledAnim(m_bugAnimation);

		m_stoneFallingAnimation.Stop();
		m_stoneFallingAnimation.onFinish += RestartManualCycledAnim;
		RestartManualCycledAnim(m_stoneFallingAnimation);

		m_layerIvyRemoved.Hide();
	}
		
	/// <summary>
	/// Adds a new one-shot Timer component with a random delay between 7 and 17 seconds, then plays
	/// the sequence with the falling-rock sound. Both background animations share this method and
	/// this sound.
	/// </summary>
	void RestartManualCycledAnim(CompositionSequence seq) {
		gameObject.AddComponent<Timer>().Init(Randomizer.Float(7f, 17f), (timer) => {
			seq.Play();
			PlaySound("03/droop_rock");
		});
	}

	public override void Start() {

		base.Start();

		if (!GameState.Has("03_intro_played")) {

			// Timeline from Start: at 1 s the intro flag is saved and the UI and cursor hide. At
			// 1.5 s the video starts fully opaque. At 13.5 s it fades out under the opaque fade
			// layer, the UI and cursor return at 14 s, and the tip follows at 14.5 s.
			float movieEnd = 12;
			float fadeInTime = 1;
			float fadeOutTime = 0.5f;

			m_intro.Show();
			m_intro.opacity = 0;

			// The flag is saved here, before the movie ends, so leaving the scene mid-movie still
			// skips the intro on the next visit.
			AddTimer(fadeInTime, tm => {
				GameState.Set("03_intro_played", true);
				IngamePanel.HideDynamically();
				IngamePanel.MovieFadeIn();
				App.OverrideCursor(Cursor.Type.None);

				PlaySound("03/drowning");
			});

			AddTimer(fadeInTime + fadeOutTime, tm => {
				Profiles.current.journal.GoalsAdd("goals_page_3_0");
				m_intro.PlayVideo(false);
				m_intro.opacity = 1;
			});

			AddTimer(fadeInTime + fadeOutTime + movieEnd, tm => {

				AddTimer(1.0f, t => {
					ShowTip("03_boat_movie");
					IngamePanel.SetTipShownTime(7);
				});
					
				Profiles.current.journal.AddPage("story_page_4");

				m_intro.FadeOut(1);

				m_fade.Show();
				m_fade.opacity = 1;

				AddTimer(0.5f, tt => {
					m_intro.Hide();
					m_fade.FadeOutAndHide();
					IngamePanel.ShowDynamically();
					IngamePanel.MovieFadeOut();
					App.OverrideCursor();
				});
			});
		} else {
			// On later visits the story page is added right away; the movie path adds it only when
			// the movie ends.
			Profiles.current.journal.AddPage("story_page_4");
		}

		if (GameState.Has("03_ivy_removed"))
			m_layerIvyRemoved.Show();
	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		// Sprites without animation
		if (zoom.name == "03_zoom_window" && GameState.Has("03_glass_broken")) {
			m_windowBroken.Show();
			m_portalHO.ShowIfNeeded();
		}
	
		if (GameState.Has("03_ivy_removed")) {
			// The fade-in runs only when the layer is not yet visible, as on the first close after
			// the ivy is cut. Show then keeps it visible in either case.
			if (!m_layerIvyRemoved.visible) m_layerIvyRemoved.FadeIn(1);
			m_layerIvyRemoved.Show();
		}

		base.OnZoomClose(zoom);
	}
}
