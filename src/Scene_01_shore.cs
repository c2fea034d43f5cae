/*
 * Sets up the shore location. Awake registers tool targets, links the zoom, hidden-object and
 * forward portals, starts ambient sound and hides layers for GameState flags such as
 * 02_bridge_down. Start installs a tutorial window and, half a second later, either points at
 * zone_zoom_key or, on a first adventure run, asks whether to show the tutorial. DoUpdate clears
 * the first goal once 01_stone is placed, and the zoom-close and focus handlers re-aim tutorial
 * hints.
 */
using UnityEngine;

public class Scene_01_shore : QuestScene
{
	[SerializeField]
	private HOPortal	m_portalHO;

	[SerializeField]
	private Sprite	m_layerBridgeUp;
	[SerializeField]
	private Sprite	m_layerDoorOpen;
	[SerializeField]
	private Sprite	m_layerHangingBoat;
	
	public override void Awake()
	{
		base.Awake();

        this.RegisterClosesApplyTool("01_stone", this.GetObject<ActiveZone>("zone_zoom_key"));
		// фикс: в туториале, если разбить очки, то горит подсказка, что можно положить в телескоп
		if (GameState.Has("01_glasses_broken")) this.RemoveClosesApplyTool("01_stone", this.GetObject<ActiveZone>("zone_zoom_key"));

		this.RegisterClosesApplyTool("06_lighthouse_sign", this.GetObject<ActiveZone>("zone_zoom_key"));

		Profiles.current.journal.AddPage("story_page_1");
	
		this.GetObject<Sprite>("background").PlayVideo(true);
		
		HOState.ProgressTo("01_shore_ho", 1);
		
		this.CreateZoomLink("zone_zoom_key", "01_zoom_key");
		this.CreateLevelLink("portal_forward", "02_stairway");
		this.CreateHOLink(m_portalHO, "01_shore_ho");

		this.ShowTipOnClick("tip_boat", "01_boat");
		this.ShowTipOnClick("tip_lighthouse", new string[] { "01_far_lighthouse_1", "01_far_lighthouse_2" });
		this.ShowTipOnClick("tip_cliff", "01_hut_on_cliff");
		
		AudioSystem.StopMusic();
		AudioSystem.PlayInternoise("01/01_internoise");
		AudioSystem.PlayRandomFxSound("01/01_fx");

		// Each flag hides the sprite showing the earlier state: once 02_bridge_down is set,
		// m_layerBridgeUp is hidden.
		if (GameState.Has("02_bridge_down"))
		{
			m_layerBridgeUp.Hide();
		}

		if (GameState.Has("02_door_open"))
		{
			m_layerDoorOpen.Hide();
		}

		if (GameState.Has("03_boat_down"))
		{
			m_layerHangingBoat.Hide();
		}
		Profiles.current.journal.GoalsAdd("goals_page_1_0");
		Profiles.current.journal.GoalsAdd("goals_page_1_1");
	}

	
	public override void Start()
	{
		Tutorial.ClearActiveResponders();
		Tutorial.InitSkipBtn(this);

		Tutorial.SetCurrent(TutorialWindow.Create(this));
		base.Start();

		IngamePanel.Show();
		
		GameState.Remove("t_hide_tutorial_01");
		{
			m_portalHO.ShowIfNeeded();
			
			// Runs 0.5 s later; by then the player may have left, which is why the branch rechecks
			// that the current scene is still 01_shore.
			Scene.CurrentScene.gameObject.AddComponent<TimeBomb>().Initialize(0.5f).OnTime += () => {
						if (GameState.Has("01_shore_ho_visited")) {
							if(Scene.CurrentScene.name == "01_shore" && Tools.HaveAlive("01_stone")) {
								if(Tutorial.IsNeedZoomPoints()) Tutorial.SetResponder(this.GetObject<ActiveZone>("zone_zoom_key"));
								Tutorial.ZoomPoints("zone_zoom_key");
							}
						} else {
							// Asked only in ADVENTURE mode and only once: ask_tutorial is set when
							// the dialog closes, whatever the answer.
							if (Profiles.current.options.gameType == GameType.ADVENTURE && !GameState.Has("ask_tutorial")) {
								// The menu button is disabled while the dialog is open and
								// re-enabled in its callback; both steps tolerate a missing
								// button.
								var btn_menu = IngamePanel.instance.m_panelLeft.GetComponent<Sprite>().GetObject<Button>("button_menu");
								if(btn_menu != null) btn_menu.Disable();
								RequestDialog<bool>.DoShow("yesno_dialog", (dialog) => {
										if(btn_menu != null) btn_menu.Enable();
										GameState.SetIfNot("ask_tutorial", true);

										if(dialog.result) {
												GameState.SetIfNot("t_need_tutorial", true);
												Tutorial.Init();
												Tutorial.InitSkipBtn(null);
												// The portal responder is set now and again after
												// 0.5 s, when the HO info hint appears.
												gameObject.AddComponent<TimeBomb>().Initialize(0.5f).OnTime += () => {
																	if(Tutorial.IsNeedHOInfo()) Tutorial.SetResponder(m_portalHO);
																	Tutorial.HOInfo(m_portalHO.name);
															};
												if(Tutorial.IsNeedHOInfo()) Tutorial.SetResponder(m_portalHO);
										}
								}, Localization.GetString("want_tutorial"));
							}
						}
				};
		}
	}

	public	override	void	DoUpdate(float timeDelta)	{
		base.DoUpdate(timeDelta);
		
		// Once the goal is removed, this check skips the tool lookup on every later frame.
		if (!Profiles.current.journal.IsGoalRemoved("goals_page_1_0")) {
			var tool = Profiles.current.GetTool("01_stone");
			if (tool != null && tool.state == Tool.State.PLACED) {
				Profiles.current.journal.GoalsRemove("goals_page_1_0");
			}
		}
	}

	void PortalAction()
	{
		// Lets the block zone take clicks; the first click clears responders, detaches this
		// handler, makes the zone ignore the mouse again and fades the tutorial out.
		Tutorial.GetCurrent().blockZone.ignoreMouse = false;
		Tutorial.GetCurrent().blockZone.onMouseClick = (responder) => {
				Tutorial.ClearActiveResponders();
				Tutorial.GetCurrent().blockZone.onMouseClick = null;
				Tutorial.GetCurrent().blockZone.ignoreMouse = true;
				Tutorial.FadeOut();
			};
	}
	

	public override void OnZoomClose(ZoomScene zoom)
	{
		Tutorial.FadeOut();
		base.OnZoomClose(zoom); 
		
		// фикс: в туториале, если разбить очки, то горит подсказка, что можно положить в телескоп
		if (GameState.Has("01_glasses_broken")) this.RemoveClosesApplyTool("01_stone", this.GetObject<ActiveZone>("zone_zoom_key"));

		// Holding 01_key when a zoom closes brings up the portal hint 0.2 s later.
		if(Tools.HaveAlive("01_key")) {
				gameObject.AddComponent<TimeBomb>().Initialize(0.2f).OnTime += () => {
								if(Tutorial.IsNeedPortal()) PortalAction();
								Tutorial.Portal();
					};
		}
	}
	
	public override void OnBecameTop()
	{
		Tutorial.FadeInIfNeeded();
		Tutorial.HideSkipBtn();
		
		Tutorial.ResumeActiveResponders();
		Tutorial.WindowFocus(name);
		if (GameState.Has("01_shore_ho_visited")) {
		    if (Tutorial.IsNeedZoomPoints()) Tutorial.SetResponder(this.GetObject<Sprite>("background"));
				// The timer checks both that a scene is current and that it is still 01_shore.
				gameObject.AddComponent<TimeBomb>().Initialize(0.6f).OnTime += () => {
							if (Scene.CurrentScene != null && Scene.CurrentScene.name == "01_shore" && Tools.HaveAlive("01_stone")) Tutorial.ZoomPoints("zone_zoom_key");
					};
		}

		base.OnBecameTop();
	}

	public override void OnResignTop()
	{
		// Pairs with ResumeActiveResponders in OnBecameTop: responders sleep while another screen
		// is on top.
		Tutorial.SleepActiveResponders();
		base.OnResignTop();
	}

}
