/*
 * Runs the cave location from GameState flags and the inventory. After the fight minigame the
 * pyramid opens, the portals show, and a one-time epic video and dialog play. While the engine is
 * held, a spirit sequence takes over: the ancient video, start dialog and bridge reveal the
 * gossamer minigame portal, and once that minigame is complete a one-time end dialog is chosen by
 * CE_HAPPY_ENDING. One-time steps are guarded with GameState.SetIfNot.
 */
using UnityEngine;

public class Scene_109_cave : QuestScene {

	[SerializeField]
	Sprite m_background;
	[SerializeField]
	ActiveZone m_portalBack;
	[SerializeField]
	ActiveZone m_portalForward;

	[SerializeField]
	CompositionSequence m_animBridge;
	[SerializeField]
	CompositionSequence m_animStair;

	[SerializeField]
	CompositionSequence m_animPyramidClosed;
	[SerializeField]
	Sprite m_layerPyramidOpen;
	[SerializeField]
	ActiveZone m_zoneApplyStick;
	[SerializeField]
	Sprite m_epicVideo;
	[SerializeField]
	Sprite m_ancientVideo;
	[SerializeField]
	CompositionSequence m_animKeeperIdle;

	[SerializeField]
	Sprite m_layerStick;
	[SerializeField]
	ActiveZone m_zoneTakeStick;

	[SerializeField]
	Sprite m_layerAncient;
	[SerializeField]
	ActiveZone m_portalMG;
	[SerializeField]
	ActiveZone m_tipSpirit;

	[SerializeField]
	Sprite m_videoJaneEpic1;
	[SerializeField]
	Sprite m_videoJaneEpic2;
	[SerializeField]
	Sprite m_videoMikeEpic1;
	[SerializeField]
	Sprite m_videoMikeEpic2;
	[SerializeField]
	Sprite m_videoAncientDialogStart;
	[SerializeField]
	Sprite m_videoAncientDialogHappy;
	[SerializeField]
	Sprite m_videoAncientDialogSad;

	public override void Awake()
	{
		base.Awake ();
		CreateLevelLink(m_portalBack, "108_cave_bridge", Cursor.Type.MoveDown);
		CreateLevelLink(m_portalForward, "110_cave_entrance", Cursor.Type.MoveUp);
		CreateMGLink(m_portalMG, "109_mg_gossamer", Cursor.Type.Zoom);

		m_portalBack.Hide();
		m_portalForward.Hide();
		m_animBridge.Stop();
		m_animStair.Stop();
		m_layerPyramidOpen.Hide();
		m_layerAncient.Hide();
		m_portalMG.Hide();

		m_background.PlayVideo (true);

		ShowTipOnClick("tip_statues", "109_statues");
		ShowTipOnClick(m_tipSpirit, "109_spirit");
        m_tipSpirit.Hide();
    }

    public override void Start()
	{
		base.Start ();

		// CE_ShakeDaGround is set by ShowEpicVideo and is checked on every later Start here and in
		// the bridge scene.
		if (GameState.Has("CE_ShakeDaGround"))
		{
			MakeDaShake(true, true);
		}

		AudioSystem.PlayInternoise("CE/109/idle");

        AddAttractionStar (m_portalMG);
		ShowTipOnClick(m_zoneApplyStick, "109_keeper");

		if (GameState.Has ("109_mg_fight_complete"))
		{
			Profiles.current.journal.GoalsRemove("goals_109_0");
			m_animKeeperIdle.Stop ();
			m_animKeeperIdle.Hide ();
			m_layerPyramidOpen.Show ();
			// The closed pyramid is destroyed and its field cleared once the fight is won.
			Destroy (m_animPyramidClosed.gameObject);
			m_animPyramidClosed = null;
			m_portalBack.Show ();
			m_portalForward.Show ();
			// The true branch plays the epic video once; on later visits only goals_115_1 is
			// removed, which the video's timer also does.
			if (GameState.SetIfNot ("109_epic_video_shown", true))
			{
				ShowEpicVideo (null);
			}
			else
			{
				Profiles.current.journal.GoalsRemove ("goals_115_1");
			}
		
		}


		// Runs on every Start; it plays the stair animation only the first time.
		ShowStairAnim ();		
         
        // Holding the engine hides both portals even when the fight branch above has just shown
        // them; they return only through the spirit branches below.
        if (Tools.Have ("104_engine")) {
			m_portalBack.Hide ();
            m_portalForward.Hide();

			if (GameState.SetIfNot ("109_ancient_video", true))
			{
				Profiles.current.journal.GoalsAdd("goals_109_2");
				ShowAncientVideo();
			}
			else
			{
				// The spirit was already met, so the bridge is rewound instead of played. The
				// minigame portal and spirit stay up until 109_mg_gossamer_complete is set.
				m_animBridge.Rewind(true);
				if (!GameState.Has ("109_mg_gossamer_complete"))
				{
					m_tipSpirit.Show();
					PlaySound ("CE/109/soul_idle", true);
					m_portalMG.Show();
					m_layerAncient.Show();
				} else 
				{
					Profiles.current.journal.GoalsRemove ("goals_109_2");
					// The end dialog plays once and shows the portals from its callback; later
					// visits show them directly.
					if ((GameState.SetIfNot ("109_ancient_final_dlg", true)))
					{
						ShowAncientEndDialog(()=>
						{
							m_portalBack.Show();
							m_portalForward.Show();
						});
					}
					else
					{
	 					m_portalBack.Show();
                   		m_portalForward.Show();
					}
				}
			}
		}

		AddApplyToolTask("109_stick", m_zoneApplyStick, (Task task)=>
		{
			// The fight minigame is loaded only while the task is not yet complete; the zone hides
			// either way.
			m_zoneApplyStick.Hide();
			if (!task.complete)
			{
				App.LoadLevel("109_mg_fight");
			}
		});

		AddFindToolTask("109_stick", m_zoneTakeStick, (Task task)=>
		{
			m_zoneTakeStick.Hide();
			HideItemForTask(m_layerStick, task);
		});
	}

	void ShowEpicVideo(System.Action onFinish)
	{
		// The timer's check reads CE_ShakeDaGround, which is set just below, to start the shake at
		// the video's end.
		float videoDuration = 13f;
		m_epicVideo.Show();
		IngamePanel.HideDynamically();
		App.OverrideCursor(Cursor.Type.None);
		m_epicVideo.PlayVideo();
		PlaySound("CE/109/cutscene");
		GameState.Set("CE_ShakeDaGround", true);

		AddTimer(videoDuration, (Timer timer)=>
		{
			m_epicVideo.FadeOut(1f);
			m_epicVideo.ignoreMouse = true;
			IngamePanel.ShowDynamically();
			App.OverrideCursor();

			if (GameState.Has("CE_ShakeDaGround"))
			{
				MakeDaShake(true, true);
			}

			Profiles.current.journal.GoalsRemove("goals_115_1");
			Profiles.current.journal.GoalsAdd("goals_109_1");
			ShowEpicDialog();

		});
	}

	void ShowEpicDialog()
	{
		// Items alternate between sprite and text key, giving four frames whose display times are
		// set by index below.
		var dlg = CreateDialog(new object[]{m_videoJaneEpic1, "109_jane_epic1", 
											m_videoMikeEpic1,  "109_mike_epic1",
											m_videoJaneEpic2, "109_jane_epic2",
											m_videoMikeEpic2, "109_mike_epic2"});
		dlg.frames[0].displayTime = 3.5f;
		dlg.frames[1].displayTime = 7.5f;
		dlg.frames[2].displayTime = 7f;
		dlg.frames[3].displayTime = 1f;
		dlg.onFinish = ()=>
		{
			m_portalForward.Show();
			m_portalBack.Show();
			Profiles.current.journal.AddPage("story_page_109_1");
		};
		dlg.Play();
	}

	void ShowAncientVideo()
	{
		float videoDuration = 8f;
		m_ancientVideo.Show();
		IngamePanel.HideDynamically();
		App.OverrideCursor(Cursor.Type.None);
		m_ancientVideo.PlayVideo();
		PlaySound("CE/109/soul");
		AddTimer(videoDuration, (Timer timer)=>
		{
			m_ancientVideo.FadeOut(1f);
			m_ancientVideo.ignoreMouse = true;
			IngamePanel.ShowDynamically();
			App.OverrideCursor();
			m_layerAncient.Show();
			
			ShowAncientStartDialog(()=>
			{
				PlaySound ("CE/109/soul_idle", true);
				m_tipSpirit.Show();
				PlaySound("CE/109/stone_up");
				m_animBridge.Play();
				m_animBridge.onFinish = (CompositionSequence anim)=>
				{
					m_portalMG.Show();
				};
			});
		});
	}

	void ShowAncientStartDialog(System.Action onFinish = null)
	{
		var dlg = CreateDialog(new object[]{m_videoAncientDialogStart, "109_ancient_start"});
		dlg.frames[0].displayTime = 11f;
		// Assigning first drops any earlier handler. The += then works even when onFinish is null,
		// because combining with a null delegate yields the added one.
		dlg.onFinish = onFinish;
		dlg.onFinish += ()=>
		{
			Profiles.current.journal.AddPage("story_page_109_2");
		};
		dlg.Play();
	}

	void ShowAncientEndDialog(System.Action onFinish = null)
	{
		CharacterDialog dlg = null;
		// Each branch shows its tip one second after the dialog ends; the caller's onFinish is
		// appended afterwards, so it runs after that timer is scheduled.
		if (GameState.Has("CE_HAPPY_ENDING"))
		{
			dlg = CreateDialog(new object[]{m_videoAncientDialogHappy, "109_ancient_happy"});
			dlg.frames[0].displayTime = 6f;
			dlg.onFinish = ()=>
			{
				AddTimer(1f, (Timer t)=>
				{
					ShowTip("109_good_dialog");
				});
			};
		} else
		{
			dlg = CreateDialog(new object[]{m_videoAncientDialogSad, "109_ancient_sad"});
			dlg.frames[0].displayTime = 5f;
			dlg.onFinish = ()=>
			{
				AddTimer(1f, (Timer t)=>
				{
					ShowTip("109_bad_dialog");
				});
			};
		}
		dlg.onFinish += onFinish;
		dlg.Play();
	}

	void ShowStairAnim()
	{
		// The first run plays the stair animation, whose end shows a tip and adds goals_109_0;
		// later runs rewind it.
		if (GameState.SetIfNot("109_stair_anim", true))
		{
			m_animStair.Play();
			m_animStair.onFinish = (CompositionSequence anim)=>
			{
				ShowTip("109_after_ladder");
				Profiles.current.journal.GoalsAdd("goals_109_0");

			};
		} else
		{
			m_animStair.Rewind(true);
		}
	}
}
