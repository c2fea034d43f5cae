/*
 * Runs the cave bridge location. Awake sets up links and hides the parts that depend on progress.
 * Start re-applies the shake and hidden-object progress, then plays the intro video on the first
 * visit and runs the keeper dialog logic otherwise. ValidateLayers is called from Start and after
 * any zoom closes, and turns the gong flags set by the zoom into the gong layer and the earthquake
 * that reveals the forward portal.
 */
using UnityEngine;
using System;

public class Scene_108_cave_bridge : QuestScene
{
	[SerializeField]
	ActiveZone m_portalForward;

	[SerializeField]
	HOPortal m_portalHO;

	[SerializeField]
	Sprite m_layerBridge;

	[SerializeField]
	Sprite m_layerGong;

	[SerializeField]
	CompositionSequence m_animEarthquake;

	[SerializeField]
	Sprite m_videoKeeperDlg1;

	[SerializeField]
	Sprite m_videoIntro;

	[SerializeField]
	Sprite m_videoCrash;
	[SerializeField]
	ActiveZone m_tipPortal;

	[SerializeField]
	ActiveZone m_tipEarthquake;
	

	/// <summary>
	/// Keeps the earthquake branch of ValidateLayers to one run per scene instance, since that
	/// method runs on Start and after every zoom close.
	/// </summary>
	bool m_earthquakeAnimInProgress = false;

	public override void Awake()
	{
		base.Awake ();
		CreateLevelLink("portal_back", "107_corridor", Cursor.Type.MoveDown);
		CreateLevelLink(m_portalForward, "109_cave");
		CreateHOLink(m_portalHO, "108_cave_bridge_ho");
		CreateZoomLink("zone_zoom_gong", "108_zoom_gong");
		RegisterClosesApplyTool("105_gong", "zone_zoom_gong");
		RegisterClosesApplyTool("108_mallet", "zone_zoom_gong");

		m_layerGong.Hide();
		m_animEarthquake.Stop();
		m_animEarthquake.Hide();
		m_portalForward.Hide();

		ShowTipOnClick(m_tipEarthquake, "108_need_earthquake");
		ShowTipOnClick(m_tipPortal, "108_portal_lock");
	}

	public override void Start()
	{
		base.Start ();

		if (GameState.Has("CE_ShakeDaGround"))
		{
			MakeDaShake(true, true);
		}

		// Moves this location's hidden-object progress to stage 1 before ShowIfNeeded decides on
		// the portal.
		HOState.ProgressTo("108_cave_bridge_ho", 1);
		m_portalHO.ShowIfNeeded();

		// The funnel is the stage 1 target tool of this location's hidden-object scene; holding it
		// moves the 105 downstairs scene to stage 4.
		if (Tools.Have("108_funnel"))
		{
			HOState.ProgressTo("105_downstairs_ho", 4);
		}

		if (!GameState.Has("108_intro_shown"))
		{
			GameState.Set("108_intro_shown", true);
			ShowIntro();
		} else
		{
			ShowKeeperDialog();
		}
		AudioSystem.PlayInternoise("CE/108/idle");

		ValidateLayers();
	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose (zoom);

		// The gong zoom can set 108_gong_inplace or 108_gong_solved, so the layers are checked
		// again when it closes.
		ValidateLayers();
	}

	void ValidateLayers()
	{
		if (GameState.Has("108_gong_solved") && m_earthquakeAnimInProgress == false)
		{
			m_earthquakeAnimInProgress = true; 

			m_animEarthquake.Show();
			m_tipPortal.Hide();
			m_tipEarthquake.Hide();

			// On the first solve the sound plays, both goals are dropped and the portal shows when
			// the animation ends. On later loads the portal shows at once and the animation is
			// rewound, with no sound and no journal changes.
			if (!GameState.Has("108_earthquake_anim"))
			{
				GameState.Set("108_earthquake_anim", true);
				PlaySound("CE/108/build_bridge");
			
	
				Profiles.current.journal.GoalsRemove("goals_108_0");
				Profiles.current.journal.GoalsRemove("goals_108_1");
				m_animEarthquake.Play();

				m_animEarthquake.onFinish = (CompositionSequence anim)=>
				{
					ShowTip("108_whoa");
					m_portalForward.Show();
					
				};
			} else
			{
				m_portalForward.Show();
				m_animEarthquake.Rewind(true);
			}
		}
		if (GameState.Has("108_gong_inplace"))
		{
			m_layerGong.Show();
		} 
		
	}

	void ShowIntro()
	{
		float videoDuration = 3.5f;
		m_videoIntro.Show();
		IngamePanel.HideDynamically();
		App.OverrideCursor(Cursor.Type.None);
		m_videoIntro.PlayVideo();
		PlaySound("CE/108/cutscene_coming");
		AddTimer(videoDuration, (Timer timer)=>
		{
			m_videoIntro.FadeOut(1f);
			m_videoIntro.Hide();
			App.OverrideCursor();
			ShowKeeperDialog();
		});
	}



	void ShowKeeperDialog()
	{
		// The dialog plays once, and its end hides the bridge layer and starts the crash video,
		// whose timer adds the goal and story page. After that, this branch adds them and hides
		// the bridge directly.
		if (!GameState.Has("108_keeper_dialog"))
		{
			GameState.Set("108_keeper_dialog", true);
			m_inputBlocker.Show();
			var dlg = CreateDialog(new object[]{m_videoKeeperDlg1, "108_keeper_dlg1"});
			dlg.onFinish = ()=>
			{
				m_inputBlocker.Hide();
				m_layerBridge.Hide();
				ShowCrashVideo();
			};
			dlg.frames[0].displayTime = 7.5f;
			dlg.Play();
		} else
		{
			Profiles.current.journal.AddPage("story_page_108_1");
			Profiles.current.journal.GoalsAdd("goals_108_0");
			m_layerBridge.Hide();
		}
	}

	void ShowCrashVideo()
	{
		float videoDuration = 5f;
		m_videoCrash.Show();
		App.OverrideCursor(Cursor.Type.None);
		m_videoCrash.PlayVideo();
		PlaySound("CE/108/crash_video");
		AddTimer(0f, (Timer t)=>
		{
			IngamePanel.HideDynamically();
		});
		AddTimer(videoDuration, (Timer timer)=>
		{
			m_videoCrash.FadeOut(1f);
			m_videoCrash.Hide();
			IngamePanel.ShowDynamically();
			App.OverrideCursor();
			Profiles.current.journal.GoalsAdd("goals_108_0");
			Profiles.current.journal.AddPage("story_page_108_1");
		});
	}
}
