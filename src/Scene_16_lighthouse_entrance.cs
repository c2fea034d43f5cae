using UnityEngine;


/// <summary>
/// Drives the lighthouse entrance from saved GameState flags. Start removes the Mike layer once
/// 23_mike_gone is set, opens the door after the compass puzzle, and on the first visit plays the
/// intro video before the keeper dialog. The dialog leads into the keeper-fleeing movie, which adds
/// a journal page and then either restores input or, in survey and demo builds, ends the session
/// through ShowEndSurvey. ValidateLayers hides the note once it has been taken in the wall
/// close-up.
/// </summary>
public class Scene_16_lighthouse_entrance : QuestScene
{
	[SerializeField]
	private ActiveZone m_portalMG;
	[SerializeField]
	private ActiveZone m_portalForward;
	[SerializeField]
    private Sprite m_doorOpen;
	[SerializeField]
    private Sprite m_intro;
	[SerializeField]
    private Sprite m_keeperFleeing;
	
	[SerializeField]
    private Sprite m_keeper_first_met1_video;
	[SerializeField]
    private Sprite m_keeper_first_met2_video;
	[SerializeField]
    private ActiveZone m_zoneKeeperDialog;
	[SerializeField]
	private Sprite m_layerKeeper;
	[SerializeField]
	private Sprite m_layerKeeperRope;
	[SerializeField]
	private Sprite m_layerHandHold;
	
	[SerializeField]
    private ActiveZone m_zoneTipMike;
	[SerializeField]
    private Sprite m_layerMike;
	
	[SerializeField]
	private Sprite m_layerNote;
	
	public override void Awake()
	{
		base.Awake();
		
		// The compasses and the magnets are all registered against the compass puzzle portal.
		RegisterClosesApplyTool("01_compass", m_portalMG);
		RegisterClosesApplyTool("10_compass", m_portalMG);
		RegisterClosesApplyTool("14_compass", m_portalMG);
        RegisterClosesApplyTool("15_magnets", m_portalMG);
		
		CreateLevelLink("portal_back",  "15_lighthouse_street", 	Cursor.Type.MoveDown);
		CreateLevelLink(m_portalMG,     "16_mg_compass", 			Cursor.Type.Zoom);
		CreateLevelLink(m_portalForward, 	"17_living_room", 			Cursor.Type.MoveRightUp);
		
		CreateZoomLink("zone_zoom_wall", "16_zoom_wall");
		
		m_portalForward.Hide();
		m_doorOpen.Hide();
		
		ShowTipOnClick("tip_bridge", "16_bridge");
		ShowTipOnClick("tip_mike", "16_mike");
		
		m_inputBlocker.Hide();
		m_keeperFleeing.Hide();
		
		AudioSystem.StopMusic();
		AudioSystem.PlayInternoise("16/internoise");
	}

	public override void Start()
	{
		base.Start();
		
		if(GameState.Has("23_mike_gone"))
		{
			m_zoneTipMike.Hide();
			Destroy(m_layerMike.gameObject);
		}

		// Если пройдена МГ doorOpen
		if(GameState.Has("16_mg_compass_complete"))
		{
			m_portalMG.Hide();
			
			// The 16_door_faded flag makes the door fade in with a sound only on the first visit
			// after the puzzle; later visits show it at once.
			if(!GameState.Has("16_door_faded"))
			{
				GameState.Set("16_door_faded", true);
				
				AddTimer(time: 1.0f, timer =>
				{
					m_doorOpen.Show();
					m_doorOpen.FadeIn(duration: 1.0f);
					
					PlaySound("04/door_open");
					m_portalForward.Show();
				});
			}
			else
			{
				m_doorOpen.Show();
				m_portalForward.Show();
			}
		}
		
		// Если еще не показывали интро
		if(!GameState.Has("16_intro_shown"))
		{
			// Timeline: at 1 s the panel and cursor are hidden and the flag is saved, at 1.5 s the
			// video starts, and 5 s after that the intro ends and the keeper dialog begins.
			float introDelay = 1f;
			float cursorDelay = 0.5f;
			
			// The intro stays invisible until its video starts.
			m_intro.opacity = 0f;
			
			AddTimer(introDelay, timer =>
			{
				GameState.Set("16_intro_shown", true);
				
				IngamePanel.HideDynamically();
				IngamePanel.MovieFadeIn();
				App.OverrideCursor(Cursor.Type.None);
			});
			
			AddTimer(introDelay + cursorDelay, timer =>
			{
				m_intro.PlayVideo(false);
				PlaySound("16/intro");
				m_intro.opacity = 1f;
				
				AddTimer(time: 5.0f, timer2 =>
				{
					IngamePanel.MovieFadeOut();
					App.OverrideCursor();
					m_intro.Hide();
					
					ShowKeeperDialog();
					
					IngamePanel.MovieFadeOut();
				});
			});
		}
		else
		{
			m_intro.Hide();
			
			// Если еще надо показывать диалог
			if(!GameState.Has("16_keeper_dialog"))
			{
				ShowKeeperDialog();
			}
			else
			{
				m_zoneKeeperDialog.Hide();
				
				m_layerHandHold.Hide();
				m_layerKeeper.Hide();
				m_layerKeeperRope.Hide();
				
				// With the dialog already done, the keeper layers stay hidden and the story page
				// is added here too; survey and demo builds end the session at this point.
				Profiles.current.journal.AddPage("story_page_18");
				
				if(App.SURVEY || App.DEMO)
				{
					ShowEndSurvey();
				}
			}
		}
		
		ValidateLayers();
	}
	
	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		
		ValidateLayers();
	}
	
	private void ShowEndSurvey()
	{
		// Input stays blocked; 2 s later a message shows the demo or survey ending text, and its
		// callback loads the outro screen.
		m_inputBlocker.Show();
		
		AddTimer(2, timer => 
		{
			MessageDialog.DoShow("message_dialog", Localization.GetString(App.DEMO ? "end_of_demo" : "end_of_survey"), dialog => 
			{
				App.LoadLevel("outro_screen");
			}, 8);
		});
	}
	
	private void ShowKeeperDialog()
	{
		// Input is blocked from here until the fleeing movie ends or a completed dialog task is
		// restored.
		m_inputBlocker.Show();
		
		if(!GameState.Has("16_keeper_dialog"))
		{
			IngamePanel.ShowDynamically();
		}
		
		AddTriggerTask(m_zoneKeeperDialog, task =>
		{
			m_zoneKeeperDialog.Hide();
			
			if(!task.complete)
			{
				// The flag is saved before the dialog plays, so a later visit skips the dialog.
				GameState.Set("16_keeper_dialog", true);
				
				CharacterDialog dialog = CreateDialog(m_keeper_first_met1_video, "16_keeper_first_met1", m_keeper_first_met2_video, "16_keeper_first_met2");
				dialog.onFinish = () => ShowKeeperFleeingMovie();
				
				// Frame 0 is shown for 16 s and frame 1 for 8 s; when the dialog finishes,
				// onFinish starts the fleeing movie.
				dialog.frames[0].displayTime = 16f;
				dialog.frames[1].displayTime = 8f;
				
				dialog.Play();
			}
			else
			{
                m_zoneKeeperDialog.Hide();
				m_inputBlocker.Hide();
				
				m_layerKeeper.Hide();
				m_layerKeeperRope.Hide();
				
				m_layerHandHold.Hide();
			}
		});
	}
	
	private void ShowKeeperFleeingMovie()
	{
		// Because introDelay is 0, the panel and cursor are hidden at once; the video starts 0.5 s
		// later, and the cleanup runs 6 s after that.
		float introDelay = 0f;
		float cursorDelay = 0.5f;
		
		m_keeperFleeing.opacity = 0f;
		m_keeperFleeing.Show();
		
		AddTimer(introDelay, timer =>
		{
			IngamePanel.MovieFadeIn();
			IngamePanel.HideDynamically();
			App.OverrideCursor(Cursor.Type.None);
		});
		
		AddTimer(introDelay + cursorDelay, timer =>
		{
			PlaySound("16/after_dialog");
			m_keeperFleeing.PlayVideo(false);
			m_keeperFleeing.opacity = 1f;
			
			AddTimer(time: 6.0f, timer2 =>
			{
				m_layerHandHold.Hide();
				m_layerKeeper.Hide();
				m_layerKeeperRope.Hide();
				
				App.OverrideCursor();
				
				m_keeperFleeing.Hide();
				
				IngamePanel.MovieFadeOut();
				
				Profiles.current.journal.AddPage("story_page_18");
				
				// Survey and demo builds keep input blocked and show the end message; other builds
				// restore input and the panel.
				if(App.SURVEY || App.DEMO)
				{
					ShowEndSurvey();
				}
				else
				{
					m_inputBlocker.Hide();
					IngamePanel.ShowDynamically();
				}
			});
		});
	}
	
	private void ValidateLayers()
	{
		// This flag is set by the wall close-up when the note is taken.
		if(GameState.Has("16_note_taken"))
		{
			m_layerNote.Hide();
		}
	}
}
