/*
 * Sets up a room with links back and to two zooms, a telescope that one trigger lowers and a
 * second looks through, and engine-zone rules that depend on game state. Each trigger checks
 * task.complete: on first use it plays sound, animation or a ten-second video, and on a later
 * visit it sets the end state directly. The engine zoom zone hides once the engine, the second
 * cube piece and the tap are all held.
 */
using UnityEngine;

public class Scene_104_lightroom : QuestScene
{
	[SerializeField] private ActiveZone m_zoneZoomEngine;
	[SerializeField] private ActiveZone m_zoneUseTelescope;
	[SerializeField] private ActiveZone m_zoneLookTelescope;
	[SerializeField] private ActiveZone m_zoneTipTelescope;

	[SerializeField] private CompositionSequence m_animTelescopeLowering;

	[SerializeField] private Sprite m_layerEngine;
	[SerializeField] private Sprite m_janeSailingVideo;

    public override void Awake()
    {
        base.Awake();

		RegisterClosesApplyTool("111_propeller_screw", m_zoneZoomEngine);
		RegisterClosesApplyTool("113_cord", m_zoneZoomEngine);
		RegisterCloseTaskForCoverEngine();

		CreateLevelLink("portal_back", "103_before_lightroom", Cursor.Type.MoveDown);
		CreateFSZoomLink("zone_zoom_engine", "104_zoom_engine", Cursor.Type.Zoom);
		CreateZoomLink("zone_zoom_chess", "104_zoom_chess");
		m_zoneLookTelescope.Hide();
		m_zoneTipTelescope.Hide();
		m_animTelescopeLowering.Stop();
        AddAttractionStar(m_zoneUseTelescope);

		ShowTipOnClick("tip_lamp", "104_lamp_1", "104_lamp_2", "104_lamp_3");
		ShowTipOnClick("tip_telescope", "104_telescope");

		AudioSystem.ContinueMusic();
    }

    public override void Start()
    {
        base.Start();

        AddTriggerTask(m_zoneUseTelescope,
                       delegate(Task task) {
                m_zoneUseTelescope.Hide();
                if(!task.complete)
                {
                    PlaySound("CE/104/telescope");
                    m_animTelescopeLowering.Play();
					m_animTelescopeLowering.onFinish =
						delegate(CompositionSequence anim) {
		                   m_zoneLookTelescope.Activate();
	                    };
                }
                else
                {
                   m_animTelescopeLowering.Rewind(immediately: true); 
				   m_zoneLookTelescope.Activate();
                }
              
            });

		// With the engine taken, the engine layer goes; the zoom zone also hides, but only once
		// the cube piece and the tap are held too.
		if(Tools.Have("104_engine"))
		{
			m_layerEngine.Hide();
			if(GameState.Has(FindToolTask.PieceFoundTag("102_cube", 2)) &&
				Tools.Have("104_tap"))
			{
				m_zoneZoomEngine.Hide();
			}
		}

		AddTriggerTask(m_zoneLookTelescope, 
                        delegate(Task task) {
				m_zoneLookTelescope.Hide();
				m_zoneTipTelescope.Activate();

				if(!task.complete)
				{
					ShowJaneSailingVideo();
				}
				else
				{
					Profiles.current.journal.AddPage("story_page_104_1");
					Profiles.current.journal.GoalsAdd("goals_104_0");
				}

			});
	}

	/// <summary>
	/// Which tools are registered for the engine zone depends on progress flags, so this runs on
	/// each Awake to match the saved state.
	/// </summary>
	private void RegisterCloseTaskForCoverEngine()
	{
		if(GameState.Has("104_plug_taked"))
		{
			RegisterClosesApplyTool("108_funnel", m_zoneZoomEngine);
		}
		if(GameState.Has("104_funnel_placed"))
		{
			RegisterClosesApplyTool("105_fuel", m_zoneZoomEngine);
		}
	}
	
	/// <summary>
	/// The video fades in over one second and runs for ten. Then m_fade covers the screen, and half
	/// a second later the video is hidden and the fade lifted, with the tip at eleven seconds from
	/// the start and the page at eleven and a half. The UI and cursor stay hidden until the end.
	/// </summary>
	private void ShowJaneSailingVideo()
	{
		float time = 10.0f;
		m_janeSailingVideo.Show();
		m_janeSailingVideo.opacity = 0.0f;
		IngamePanel.HideDynamically();
		App.OverrideCursor(Cursor.Type.None);
		Profiles.current.journal.GoalsAdd("goals_104_0");

		PlaySound("CE/104/cutscene");
		m_janeSailingVideo.PlayVideo(false);
		m_janeSailingVideo.FadeIn(1.0f);

		AddTimer(time,
				 delegate(Timer timer) {
					m_janeSailingVideo.FadeOut(1.0f);
					m_fade.Show();
					m_fade.opacity = 1.0f;
					AddTimer(0.5f,
						delegate {
							AddTimer(0.5f,
							         delegate(Timer t) {
									    ShowTip("104_saw_jane");
							     });
							AddTimer(1.0f,
							         delegate(Timer t) {
										Profiles.current.journal.AddPage("story_page_104_1");
							});
							m_janeSailingVideo.Hide();	
							m_fade.FadeOutAndHide();
							IngamePanel.ShowDynamically();
							App.OverrideCursor();
				     });
				 });
	}
}
