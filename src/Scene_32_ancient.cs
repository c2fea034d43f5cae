/*
 * Ruins scene with four sign animations replayed on random timing and several tip zones. The first
 * visit plays a 12 s intro video with the panel and cursor hidden, then fades back to the normal
 * view. Later visits go straight to the idle ambience. Both paths add story_page_34.
 */
using System;
using UnityEngine;

public class Scene_32_ancient : QuestScene
{
	[SerializeField]
	private CompositionSequence m_sign1Anim;
	[SerializeField]
	private CompositionSequence m_sign2Anim;
	[SerializeField]
	private CompositionSequence m_sign3Anim;
	[SerializeField]
	private CompositionSequence m_sign4Anim;

	[SerializeField]
	private Sprite m_introVideo;

	public override void Awake()
	{
		base.Awake();

		CreateLevelLink("portal_back", "29_cave_entrance", Cursor.Type.MoveDown);
		
		CreateZoomLink("zone_zoom_footrpint", "32_zoom_footprint");
		CreateZoomLink("zone_zoom_ring", "32_zoom_ring");

		RegisterClosesApplyTool("19_scoop", "zone_zoom_ring");

		m_sign1Anim.Stop();
		m_sign2Anim.Stop();
		m_sign3Anim.Stop();
		m_sign4Anim.Stop();

		// Each onFinish restarts its own sequence, so every sign keeps looping with a fresh random
		// value passed to PlayAt.
		m_sign1Anim.onFinish = RestartRandomlyCycledAnim;
		m_sign2Anim.onFinish = RestartRandomlyCycledAnim;
		m_sign3Anim.onFinish = RestartRandomlyCycledAnim;
		m_sign4Anim.onFinish = RestartRandomlyCycledAnim;

		RestartRandomlyCycledAnim(m_sign1Anim);
		RestartRandomlyCycledAnim(m_sign2Anim);
		RestartRandomlyCycledAnim(m_sign3Anim);
		RestartRandomlyCycledAnim(m_sign4Anim);


		// таблички на стелле
		ShowTipOnClick("tip_sign1", "32_sign_1", "32_sign_2");
		ShowTipOnClick("tip_sign2", "32_sign_1", "32_sign_2");
		ShowTipOnClick("tip_sign3", "32_sign_1", "32_sign_2");
		ShowTipOnClick("tip_sign4", "32_sign_1", "32_sign_2");
		ShowTipOnClick("tip_sign5", "32_sign_1", "32_sign_2");

		// таблички на руинах
		ShowTipOnClick("tip_build1", "32_builds_1", "32_builds_2", "32_builds_3");
		ShowTipOnClick("tip_build2", "32_builds_1", "32_builds_2", "32_builds_3");

		// пирамида
		ShowTipOnClick("tip_pyramid", "32_main_pyramid_1", "32_main_pyramid_2");
	}

	public override void Start()
	{
		base.Start();

		if (!GameState.Has("32_intro_shown"))
		{
			ShowIntro();
			// The flag is set as soon as the intro starts, so leaving before it ends still counts
			// it as shown.
			GameState.Set("32_intro_shown");
		}
		else
		{
			AudioSystem.PlayInternoise("32/idle");
			Profiles.current.journal.AddPage("story_page_34");
		}
	}

	void RestartRandomlyCycledAnim(CompositionSequence seq)
	{
		// The random value from 2 to 8 means the four signs do not play in step.
		seq.PlayAt(Randomizer.Float(2f, 8f));
	}

	void ShowIntro()
	{
		const float introDuration = 12f;

		m_introVideo.Show();
		IngamePanel.HideDynamically();
		App.OverrideCursor(Cursor.Type.None);
		m_introVideo.PlayVideo();
		PlaySound("32/cutscene");

		AddTimer(introDuration, timer =>
		{
			// At 12 s the video fades out over 1 s while m_fade covers the screen at full opacity;
			// 0.5 s later the video is hidden and the fade lifts.
			m_introVideo.FadeOut(1f);
			m_fade.Show();
			m_fade.opacity = 1f;

			AddTimer(0.5f, tt =>
			{
				m_introVideo.Hide();
				m_fade.FadeOutAndHide();
				IngamePanel.ShowDynamically();
				App.OverrideCursor();
				ShowTip("32_after_intro");
				Profiles.current.journal.AddPage("story_page_34");
				AudioSystem.PlayInternoise("32/idle");
			});
		});
	}
}
