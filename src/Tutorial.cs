/*
 * Runs a step-by-step tutorial through one shared TutorialWindow. Each step method checks
 * GameState flags, shows the window with text and up to two arrows at fixed positions, and limits
 * which MouseResponders the App accepts. A step called while the last reported screen is outside
 * m_allowScenes is parked in m_invocation. ForwardInvocation replays it when ScreenStarted or
 * WindowFocus reports an allowed screen. ScreenStarted, registered by Init, also hides the window
 * on other screens and flags a fade-in for FadeInIfNeeded. All state is static, so SetCurrent must
 * supply a window before any step or visibility method runs.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class Tutorial
{
	/// <summary>
	/// The single live window; SetCurrent destroys the one it replaces.
	/// </summary>
	static private TutorialWindow s_tutorialWindow = null;

	/// <summary>
	/// Intended visibility, read by the delayed callback in Hide so that a FadeIn within its 0.4 s
	/// delay keeps the window shown.
	/// </summary>
	static private bool m_isVisible = false;

	/// <summary>
	/// Screen component on the window's parent, used to resolve responders by object name.
	/// </summary>
	static private Screen m_currentScreen = null;
	/// <summary>
	/// Name of the screen that held the previous window, or empty when there was none or the main
	/// menu was reached; ScreenStarted only replays m_currInvocation while this is empty.
	/// </summary>
	static private string m_prevSceneName = string.Empty;
	/// <summary>
	/// Last screen name reported; SaveInvocation decides from it whether a step runs now or is
	/// deferred.
	/// </summary>
	static private string m_currentScreenName = string.Empty;
	/// <summary>
	/// Steps run immediately only on these screens; on any other screen the window is hidden and
	/// new steps are parked.
	/// </summary>
	static private List<string> m_allowScenes = new List<string>(new string[]{ "01_shore", "01_shore_ho", "01_zoom_key",
		"02_mg_weights", "02_stairway", "02_zoom_barrel", "02_zoom_boat", "02_zoom_lock"});
	/// <summary>
	/// Set when leaving the allowed screens hid the window; FadeInIfNeeded consumes it.
	/// </summary>
	static private bool m_isNeedFadeIn = false;
	/// <summary>
	/// True once a step has shown the window; FadeOut clears it, so FadeInIfNeeded will not revive
	/// a dismissed step.
	/// </summary>
	static private bool m_isWindowShowed = false;
	/// <summary>
	/// Skip button found by InitSkipBtn, or null when the screen has none.
	/// </summary>
	static private Button m_skip = null;
	/// <summary>
	/// Responder filter last installed, kept so ResumeActiveResponders can restore it after
	/// SleepActiveResponders.
	/// </summary>
	static private List<MouseResponder> m_activeResponders = null;

	//Buttons:
	static public Action<MouseResponder> s_tmpHintAction = null;
	/// <summary>
	/// Original click handler of the help button, restored after the Help and Skip steps.
	/// </summary>
	static public Action<MouseResponder> s_tmpHelpAction = null;
	static public Button s_hintBtn = null;
	static public Button s_helpBtn = null;
	static public Button s_skipBtn = null;

	/// <summary>
	/// Step that last ran on an allowed screen; m_currKeyInvocation holds the GameState flag
	/// removed before ScreenStarted replays it.
	/// </summary>
	static private Action<object> m_currInvocation = null;
	static private string m_currKeyInvocation = string.Empty;

	/// <summary>
	/// Deferred step and its argument; m_invocationParam is also the argument replayed with
	/// m_currInvocation, so each SaveInvocation call overwrites it for both.
	/// </summary>
	static private Action<object> m_invocation = null;
	static private object m_invocationParam = null;

	/// <summary>
	/// The new window's parent object is expected to carry the Screen component that becomes
	/// m_currentScreen.
	/// </summary>
	static public void SetCurrent(TutorialWindow tutorialwindow)
	{
		if (s_tutorialWindow != null)
		{
			// Destroying immediately rather than at frame end keeps two tutorial windows from
			// existing at once.
			UnityEngine.Object.DestroyImmediate(s_tutorialWindow.gameObject);
		}
		s_tutorialWindow = tutorialwindow;
		if (m_currentScreen == null)
		{
			m_prevSceneName = string.Empty;
		}
		else
		{
			m_prevSceneName = m_currentScreen.name;
		}
		m_currentScreen = tutorialwindow.transform.parent.gameObject.GetComponent<Screen>();
	}

	static public TutorialWindow GetCurrent()
	{
		return s_tutorialWindow;
	}

	/// <summary>
	/// Switches the window, both arrows and both texts on or off at once, with no fade; arrows are
	/// always set to ignore the mouse so they never take clicks.
	/// </summary>
	static public void SetVisible(bool isVisible)
	{
		m_isVisible = isVisible;
		s_tutorialWindow.window.visible = isVisible;
		s_tutorialWindow.arrow.visible = isVisible;
		s_tutorialWindow.arrow.ignoreMouse = true;
		s_tutorialWindow.additionalArrow.visible = isVisible;
		s_tutorialWindow.additionalArrow.ignoreMouse = true;
		Color col = s_tutorialWindow.text.renderer.material.color;
		// Only alpha changes: 1 when visible, 0 when hidden, keeping the text colour.
		s_tutorialWindow.text.renderer.material.color = new Color(col.r, col.g, col.b, isVisible? 1 : 0);
		col = s_tutorialWindow.actionText.renderer.material.color;
		s_tutorialWindow.actionText.renderer.material.color = new Color(col.r, col.g, col.b, isVisible? 1 : 0);
	}

	static void ScreenStarted(Notification notify)
	{
		// The sender is assumed to be a Screen.
		string scene_name = (notify.sender as Screen).name;

		m_currentScreenName = scene_name;
		// The tool-found screen only updates the name; it neither hides the window nor replays or
		// clears steps.
		if ("tool_found_screen" == scene_name)
		{
			return;
		}

		if ("main_menu" == scene_name)
		{
			m_prevSceneName = string.Empty;
		}

		if (m_allowScenes.Contains(m_currentScreenName))
		{
			ForwardInvocation();

			// Replays the current step only when no earlier window screen is recorded and the
			// tutorial has not been closed.
			if (m_currInvocation != null && (m_prevSceneName == string.Empty))
			{
				if (! GameState.Has("t_tutorial_closed"))
				{
					UnityEngine.Debug.Log("INVOCATION");
					// Removing the step's flag first lets its IsNeed check pass again, so the call
					// redraws the step instead of returning early.
					GameState.Remove(m_currKeyInvocation);
					m_currInvocation(m_invocationParam);
				}
			}
		}

		// Clearing here means a current step is replayed at most once per screen start.
		if (m_allowScenes.Contains(m_currentScreenName))
		{
			m_currInvocation = null;
		}

		// Leaving the allowed screens hides the window and arms FadeInIfNeeded to bring it back
		// later.
		if (false == m_allowScenes.Contains(scene_name))
		{
			Hide();
			m_isNeedFadeIn = true;
		}
	}

	/// <summary>
	/// Same forwarding as ScreenStarted but without hiding, replaying the current step or touching
	/// m_prevSceneName.
	/// </summary>
	static public void WindowFocus(string focusScene)
	{
		m_currentScreenName = focusScene;
		if (m_allowScenes.Contains(m_currentScreenName))
		{
			ForwardInvocation();
		}
	}

	/// <summary>
	/// CloseTutorial removes this observer again when a skip button exists.
	/// </summary>
	static public void Init()
	{
		m_isNeedFadeIn = false;
		m_isWindowShowed = false;
		NotificationCenter.AddObserver("ScreenStarted", ScreenStarted);
	}

	static public void FadeInIfNeeded()
	{
		// Fades in only a window that a step actually showed and that was hidden by a screen
		// change, and not while TutorialWindow.isEmptyTutorial is set.
		if (m_isNeedFadeIn && m_isWindowShowed && (! TutorialWindow.isEmptyTutorial) )
		{
			m_isNeedFadeIn = false;
			FadeIn();
		}		
	}

	static public void CloseTutorialIfNeeded()
	{
		if (IsTutorialFinished())
		{
			CloseTutorial();
		}
	}

	/// <summary>
	/// The responder filter is cleared and "t_tutorial_closed" set even with no skip button; the
	/// later steps (observer removal, unblocking the minigame, dropping a deferred step) only run
	/// when m_skip exists.
	/// </summary>
	static private void CloseTutorial()
	{
		UnityEngine.Debug.Log ("CLOSE TUTORIAL");
		ClearActiveResponders();
		GameState.SetIfNot("t_tutorial_closed", true);
		if (m_skip == null)
		{
			return;
		}
		m_skip.Disable();
		m_skip.ignoreMouse = true;
		m_skip.FadeOut(1f);
		NotificationCenter.RemoveObserver(ScreenStarted);
		GameState.Set("mg2_isBlockGame", false);
		m_invocation = null;
	}

	/// <summary>
	/// Starts a 1 s fade of the window and arrows, then 0.4 s later forces everything invisible
	/// through SetVisible(false), unless a FadeIn made the window visible again in the meantime.
	/// </summary>
	static public void Hide()
	{
		if (s_tutorialWindow != null)
		{
			s_tutorialWindow.window.FadeOut(1f);
			s_tutorialWindow.arrow.FadeOut(1f);
			if (s_tutorialWindow.additionalArrow.visible)
			{
				s_tutorialWindow.additionalArrow.FadeOut(1f);
			}
			TextsFadeOut();
			m_isVisible = false;
			// Scene.CurrentScene is preferred for the timer; the current screen is used only if it
			// is a Scene, and with neither the delayed hide is skipped.
			Scene scene = m_currentScreen as Scene;
			if (Scene.CurrentScene != null)
			{
				scene = Scene.CurrentScene;
			}
			if (scene != null)
			{
				scene.gameObject.AddComponent<TimeBomb>().
					Initialize(0.4f).OnTime += delegate()
					{ 
						if (! m_isVisible)
						{
							SetVisible(false);
						}
					};
			}
		}
	}

	/// <summary>
	/// Also forgets the current step, so ScreenStarted will not replay it, and cancels any pending
	/// fade-in.
	/// </summary>
	static public void FadeOut()
	{
		m_currInvocation = null;
		Hide();
		m_isNeedFadeIn = false;
		m_isWindowShowed = false;
	}

	/// <summary>
	/// SetVisible(true) runs first so the texts get full alpha and the parts are enabled before
	/// their fade animations start.
	/// </summary>
	static public void FadeIn()
	{
		if (s_tutorialWindow != null)
		{
			SetVisible(true);
			s_tutorialWindow.window.FadeIn(1f);
			s_tutorialWindow.arrow.FadeIn(1f);
			if (s_tutorialWindow.additionalArrow.visible)
			{
				s_tutorialWindow.additionalArrow.FadeIn(1f);
			}
			TextsFadeIn();
		}
	}

	/// <summary>
	/// Base form with no arrow placement. It marks the window as shown, lets the window take
	/// clicks, and sets the text, its size and the action line.
	/// </summary>
	static private void ShowInfoWindow(Vector3 windowPos, string text, string actionText = "", float characterSize = 12)
	{
		ShowSkipBtn();
		TutorialWindow.isEmptyTutorial = false;
		m_isWindowShowed = true;
		ShowSkipBtn();
		SetVisible(true);
		s_tutorialWindow.window.ignoreMouse = false;
		s_tutorialWindow.window.transform.localPosition = windowPos;
		s_tutorialWindow.text.text = text;
		s_tutorialWindow.text.characterSize = characterSize;
		s_tutorialWindow.actionText.text = actionText;
		s_tutorialWindow.window.FadeIn(1f);
		TextsFadeIn();
	}

	/// <summary>
	/// Places and turns the main arrow, angleArrow degrees about Z, before showing the window; the
	/// arrow's fade starts after the window's.
	/// </summary>
	static private void ShowInfoWindow(Vector3 windowPos, Vector3 arrowPos, float angleArrow, string text, 
		string actionText = "", float characterSize = 12)
	{
		s_tutorialWindow.arrow.transform.localPosition = arrowPos;
		s_tutorialWindow.arrow.transform.localRotation = Quaternion.Euler(0, 0, angleArrow);
		ShowInfoWindow(windowPos, text, actionText, characterSize);
		s_tutorialWindow.arrow.FadeIn(1f);
	}

	/// <summary>
	/// Two-arrow form. The base SetVisible(true) also shows the additional arrow, which is why
	/// single-arrow steps hide it again after calling ShowInfoWindow.
	/// </summary>
	static private void ShowInfoWindow(Vector3 windowPos, Vector3 arrowPos, float angleArrow,
		Vector3 additionalArrowPos, float additionalArrowAngle, string text, string actionText = "", float characterSize = 12)
	{
		s_tutorialWindow.additionalArrow.visible = true;
		s_tutorialWindow.additionalArrow.ignoreMouse = true;
		s_tutorialWindow.additionalArrow.transform.localPosition = additionalArrowPos;
		s_tutorialWindow.additionalArrow.transform.localRotation = Quaternion.Euler(0, 0, additionalArrowAngle);
		ShowInfoWindow(windowPos, arrowPos, angleArrow, text, actionText, characterSize);
		s_tutorialWindow.additionalArrow.FadeIn(1f);
	}

	/// <summary>
	/// Works only while the tutorial is open. It looks for "btn_skipTutorial", then
	/// "layer_btn_skipTutorial", on the given screen or else the current scene. With
	/// "t_need_tutorial" set, it shows the button at zero opacity and attaches the skip handler.
	/// </summary>
	static public void InitSkipBtn(Screen currScreen = null)
	{
		if (! GameState.Has("t_tutorial_closed"))
		{
			m_skip = null;
			if (currScreen != null)
			{
				m_skip = currScreen.GetObject<Button>("btn_skipTutorial");
			}
			else
			{
				m_skip = Scene.CurrentScene.GetObject<Button>("btn_skipTutorial");
			}
			if (m_skip == null)
			{
				if (currScreen != null)
				{
					m_skip = currScreen.GetObject<Button>("layer_btn_skipTutorial");
				}
				else
				{
					m_skip = Scene.CurrentScene.GetObject<Button>("layer_btn_skipTutorial");
				}
			}
			if (m_skip != null && GameState.Has("t_need_tutorial"))
			{
				m_skip.opacity = 0;
				m_skip.visible = true;
				m_skip.onMouseClick += 
					delegate(MouseResponder responder)
					{
						// Clicks are ignored while the button is nearly transparent (opacity below
						// 0.1), that is before ShowSkipBtn has faded it in.
						if (m_skip.opacity < 0.1f)
						{
							return;
						}
						s_tutorialWindow.blockZone.ignoreMouse = true;
						ClearActiveResponders();
						// Removing "t_need_tutorial" makes every IsNeed check false, so no later
						// step appears.
						GameState.Remove("t_need_tutorial");
						CloseTutorial();
						FadeOut();
						if (s_tmpHelpAction != null && (s_helpBtn != null))
						{
							s_helpBtn.onMouseClick = s_tmpHelpAction;
						}
					};
			}
		}
	}

	/// <summary>
	/// Resolves each name on the current screen and passes the list on; names that are not found
	/// reach the overload as whatever GetObject returns.
	/// </summary>
	static public void SetResponders(List<string> responders)
	{
		List<MouseResponder> resp = new List<MouseResponder>();
		foreach(string r in responders)
		{
			resp.Add(m_currentScreen.GetObject<MouseResponder>(r));
		}
		SetResponders(resp);
	}

	/// <summary>
	/// Installs the list as the App's only click targets, appending the skip button, the panel's
	/// menu button and the block zone so these stay usable. The caller's list itself is modified,
	/// and a null list removes the filter.
	/// </summary>
	static public void SetResponders(List<MouseResponder> responders)
	{
		m_activeResponders = responders;
		if (m_activeResponders != null)
		{
			if (m_skip != null)
			{
				m_activeResponders.Add(m_skip);
			}
			if (IngamePanel.instance != null)
			{
				IngamePanel panel = IngamePanel.instance;
				Button btn = panel.m_panelLeft.GetComponent<Sprite>().GetObject<Button>("button_menu");
				m_activeResponders.Add(btn);
			}
			m_activeResponders.Add(s_tutorialWindow.blockZone);
		}
		App.SetTargetResponders(responders);
	}

	/// <summary>
	/// A null responder removes the filter without touching m_activeResponders.
	/// </summary>
	static public void SetResponder(MouseResponder responder)
	{
		if (responder != null)
		{
			List<MouseResponder> resp = new List<MouseResponder>();
			resp.Add(responder);
			SetResponders(resp);
		}
		else
		{
			App.SetTargetResponders(null);
		}
	}

	static public void ClearActiveResponders()
	{
		m_activeResponders = null;
		App.SetTargetResponders(null);
	}

	/// <summary>
	/// Unlike ClearActiveResponders, this keeps m_activeResponders, so ResumeActiveResponders can
	/// bring the filter back.
	/// </summary>
	static public void SleepActiveResponders()
	{
		App.SetTargetResponders(null);
	}

	static public void ResumeActiveResponders()
	{
		if (m_activeResponders != null)
		{
			App.SetTargetResponders(m_activeResponders);
		}
	}

	static public void ShowSkipBtn()
	{
		// Nothing to do when there is no button or it is already nearly opaque (above 0.9).
		if (m_skip == null || m_skip.opacity > 0.9f)
		{
			return;
		}
		m_skip.Enable();
		m_skip.ignoreMouse = false;
		m_skip.FadeIn(1f);
	}

	static public void HideSkipBtn()
	{
		if (m_skip == null || m_skip.opacity < 0.1f)
		{
			return;
		}
		m_skip.Disable();
		m_skip.ignoreMouse = true;
		m_skip.FadeOut(1f);
	}

	static public bool IsNeedHOInfo()
	{
		// Every step follows this pattern: it shows only while "t_need_tutorial" exists and its
		// own flag does not, and it sets that flag when shown, so each step appears once per
		// tutorial.
		return GameState.Has("t_need_tutorial") && (! GameState.Has("t_HOInfo"));
	}

	/// <summary>
	/// userInfo is the name of the HOPortal that becomes the only clickable target.
	/// </summary>
	static public void HOInfo(object userInfo = null)
	{
		if (IsNeedHOInfo())
		{
			if (SaveInvocation(HOInfo, userInfo, "t_HOInfo"))
			{
				return;
			}
			IngamePanel.HideDiaryParticles();
			// Positions are in the window's local space and the arrow angle is in degrees; the
			// same holds for every step.
			ShowInfoWindow(new Vector3(300, 300, -100), new Vector3(634, 221, -100), 332, 
				           Localization.GetString( "ho_sparkles", "tutorial"), Localization.GetString("ho_click", "tutorial"), 12);
			GameState.SetIfNot("t_HOInfo", true);
			s_tutorialWindow.additionalArrow.visible = false;
			SetResponder(m_currentScreen.GetObject<HOPortal>(userInfo as string));
		}
	}

	static public bool IsNeedFindAllItems()
	{
		return GameState.Has("t_need_tutorial") && (! GameState.Has("t_FindAllItems"));
	}

	/// <summary>
	/// userInfo is a list of responder names. Only the block zone accepts clicks while the message
	/// shows. A click restores the named responders, fades the window and, 0.5 s later, calls
	/// HandPoints with the same list.
	/// </summary>
	static public void FindAllItems (object userInfo = null)
	{
		if (IsNeedFindAllItems())
		{
			if (SaveInvocation(FindAllItems, userInfo, "t_FindAllItems"))
			{
				return;
			}
			GameState.SetIfNot("t_FindAllItems", true);
			ShowInfoWindow(new Vector3(367, 294, -100), new Vector3(683, 170, -100), 311, 

			Localization.GetString("find_items", "tutorial") + "\n" + Localization.GetString("color_items", "tutorial"), Localization.GetString("click_to_continue", "tutorial"), 12);
			// Clearing right after this leaves the block zone, set on the next lines, as the real
			// target.
			SetResponder(GetCurrent().window);
			ClearActiveResponders();
			GetCurrent().blockZone.ignoreMouse = false;
			SetResponder(GetCurrent().blockZone);

			GetCurrent().blockZone.onMouseClick = delegate(MouseResponder responder) {
				GetCurrent().blockZone.onMouseClick = null;
				GetCurrent().blockZone.ignoreMouse = true;
				SetResponders(userInfo as List<string>);
				FadeOut();
				m_currentScreen.gameObject.AddComponent<TimeBomb>().Initialize(0.5f).OnTime += 
					delegate() {
						HandPoints(userInfo as List<string>);
					};
				// HandPoints is still waiting on its 0.5 s timer here, so its flag is normally
				// unset and the names are applied once more.
				if (IsNeedHandPoints())
				{
					SetResponders(userInfo as List<string>);
				}
			};
		}
	}

	public static bool IsNeedHandPoints()
	{
		return GameState.Has("t_need_tutorial") && (! GameState.Has("t_HandPoints"));
	}

	/// <summary>
	/// Two-arrow step that drops any window click handler and leaves only the named responders,
	/// plus the extras SetResponders adds, clickable.
	/// </summary>
	static public void HandPoints(object userInfo = null)
	{
		if (IsNeedHandPoints())
		{
			if (SaveInvocation(HandPoints, userInfo, "t_HandPoints"))
			{
				return;
			}
			GameState.SetIfNot("t_HandPoints", true);
			s_tutorialWindow.window.onMouseClick = null;
			ShowInfoWindow(new Vector3(302, 522, -100), new Vector3(439, 351, -100), 276, 
			               new Vector3(726, 465, -100), 343, 

			Localization.GetString("hand_points", "tutorial"), 

			Localization.GetString("drag_hand", "tutorial"), 12);
			SetResponders(userInfo as List<string>);
		}
	}

	static public bool IsNeedZoomPoints()
	{
		return GameState.Has("t_need_tutorial") && (! GameState.Has("t_ZoomPoints"));
	}

	/// <summary>
	/// Makes only "zone_zoom_key" on the current screen clickable.
	/// </summary>
	static public void ZoomPoints(object userInfo = null)
	{
		if (IsNeedZoomPoints())
		{
			if (SaveInvocation(ZoomPoints, userInfo, "t_ZoomPoints"))
			{
				return;
			}
			GameState.SetIfNot("t_ZoomPoints", true);
			ShowInfoWindow(new Vector3(717, 392, -100), new Vector3(440, 238, -100), 211, 
			               Localization.GetString("you_can_zoom", "tutorial"), Localization.GetString("click_on_area", "tutorial") , 12);
			SetResponder(m_currentScreen.GetObject<ActiveZone>("zone_zoom_key", false));
		}
	}

	static public bool IsNeedUseItem()
	{
		return GameState.Has("t_need_tutorial") && (! GameState.Has("t_UseItem"));
	}

	/// <summary>
	/// Uses an empty flag key and leaves the responder filter alone; it shows two arrows and opens
	/// the inventory panel.
	/// </summary>
	static public void UseItem(object userInfo = null)
	{
		if (IsNeedUseItem())
		{
			if (SaveInvocation(UseItem, userInfo, string.Empty))
			{
				return;
			}
			GameState.SetIfNot("t_UseItem", true);
			ShowInfoWindow(new Vector3(295, 312, -100), new Vector3(250, 160, -100), 270, 
			               new Vector3(385, 473, -100), 24, 

			Localization.GetString("use_item", "tutorial"), 

			Localization.GetString("break_glass", "tutorial"), 12);
			s_tutorialWindow.additionalArrow.visible = true;
			s_tutorialWindow.additionalArrow.ignoreMouse = true;
			InventoryPanel.DoOpen();
		}
	}

	static public bool IsNeedArrowToKey()
	{
		return GameState.Has("t_need_tutorial") && (! GameState.Has("t_ArrowToKey"));
	}

	/// <summary>
	/// Single-arrow step with an empty flag key and no change to the responder filter.
	/// </summary>
	static public void ArrowToKey(object userInfo = null)
	{
		if (IsNeedArrowToKey())
		{
			if (SaveInvocation(ArrowToKey, userInfo, string.Empty))
			{
				return;
			}
			GameState.SetIfNot("t_ArrowToKey", true);
			s_tutorialWindow.additionalArrow.visible = false;
			ShowInfoWindow(new Vector3(302, 525, -100), new Vector3(418, 382, -100), 316, 
			               Localization.GetString("you_can_pick_items", "tutorial") + "\n" + Localization.GetString("when_cursor_becomes_hand", "tutorial"),
			               Localization.GetString("pickup_key", "tutorial"), 12);
		}
	}

	static public bool IsNeedPortal()
	{
		return GameState.Has("t_need_tutorial") && (! GameState.Has("t_Portal"));
	}

	/// <summary>
	/// Raises the block zone to local Z 2900 while the message shows; a click on it puts the zone
	/// back at -110, clears the filter, hides the window and the skip button.
	/// </summary>
	static public void Portal(object userInfo = null)
	{
		if (IsNeedPortal())
		{
			if (SaveInvocation(Portal, userInfo, "t_Portal"))
			{
				return;
			}
			GameState.SetIfNot("t_Portal", true);
			s_tutorialWindow.additionalArrow.visible = false;
			ShowInfoWindow(new Vector3(545, 481, -100), new Vector3(217, 351, -100), 211, 
			               Localization.GetString("you_can_move", "tutorial"), Localization.GetString("click_to_continue", "tutorial"), 12);
			GetCurrent().blockZone.transform.SetLocalZ(2900);
			GetCurrent().blockZone.ignoreMouse = false;
			GetCurrent().blockZone.onMouseClick = delegate(MouseResponder responder) {
				GetCurrent().blockZone.transform.SetLocalZ(-110);
				ClearActiveResponders();
				GetCurrent().blockZone.onMouseClick = null;
				GetCurrent().blockZone.ignoreMouse = true;
				FadeOut();
				HideSkipBtn();
			};
		}
	}

	static public bool IsNeedDiary()
	{
		return GameState.Has("t_need_tutorial") && (! GameState.Has("t_Diary"));
	}

	/// <summary>
	/// The diary zone on the left panel becomes the only target, and HideDiary is added to its
	/// click handlers; without the panel no target is set.
	/// </summary>
	static public void Diary(object userInfo = null)
	{
		if (IsNeedDiary())
		{
			if (SaveInvocation(Diary, userInfo, "t_Diary"))
			{
				return;
			}
			GameState.SetIfNot("t_Diary", true);
			s_tutorialWindow.additionalArrow.visible = false;
			ShowInfoWindow(new Vector3(355, 338, -100), new Vector3(130, 187, -100), 227, 
			               Localization.GetString("import_information", "tutorial"), Localization.GetString("click_on_diary", "tutorial"), 12);
			if (IngamePanel.instance != null)
			{
				ActiveZone btn = IngamePanel.instance.m_panelLeft.GetComponent<Sprite>().GetObject<Sprite>("diary").GetObject<ActiveZone>(string.Empty);
				btn.onMouseClick += HideDiary;
				SetResponder(btn);
			}

		}
	}

	/// <summary>
	/// Removes itself from the diary zone's handlers, so it runs once. It closes the tutorial if
	/// "t_closed" is already set and records "tutorial_diary_load".
	/// </summary>
	static private void HideDiary(MouseResponder responder)
	{
		FadeOut();
		ClearActiveResponders();
		if (IsTutorialFinished())
		{
			CloseTutorial();
		}
		responder.onMouseClick -= HideDiary;
		GameState.SetIfNot("tutorial_diary_load", true);
	}

	/// <summary>
	/// Temporary hint-button handler: dismisses the hint step and puts the saved handler back, so
	/// the dismissing click does not run the saved action.
	/// </summary>
	static private void HintClick(MouseResponder responder)
	{
		ClearActiveResponders();
		GetCurrent().blockZone.onMouseClick = null;
		GetCurrent().blockZone.ignoreMouse = true;
		FadeOut();
		HideSkipBtn();
		responder.onMouseClick = s_tmpHintAction;
	}

	static public bool IsNeedHint()
	{
		return GameState.Has("t_need_tutorial") && (! GameState.Has("t_Hint"));
	}

	static public void Hint(object userInfo = null)
	{
		// Unlike most steps, SaveInvocation runs before the IsNeed check, so Hint is recorded as
		// the current step even when its flag is already set.
		if (SaveInvocation(Hint, userInfo, "t_Hint"))
		{
			return;
		}
		if (IsNeedHint())
		{
			if (IngamePanel.instance != null)
			{
				s_hintBtn = IngamePanel.instance.m_panelRight.GetComponent<Sprite>().GetObject<Button>("button_hint");
				// The button's existing handler is saved before HintClick replaces it; both
				// HintClick and the block zone handler restore it.
				s_tmpHintAction = s_hintBtn.onMouseClick;
				s_hintBtn.onMouseClick = HintClick;
			}
			GameState.SetIfNot("t_Hint", true);
			s_tutorialWindow.additionalArrow.visible = false;
			ShowInfoWindow(new Vector3(701, 376, -100), new Vector3(930, 184, -100), 284, 
			               Localization.GetString("you_can_use_hint", "tutorial"), Localization.GetString("click_to_continue", "tutorial"), 12);

			List<MouseResponder> resp = new List<MouseResponder>();
			resp.Add(GetCurrent().blockZone);
			resp.Add(s_hintBtn);
			SetResponders(resp);

			GetCurrent().blockZone.onMouseClick = delegate(MouseResponder responder) {
				ClearActiveResponders();
				GetCurrent().blockZone.onMouseClick = null;
				GetCurrent().blockZone.ignoreMouse = true;
				FadeOut();
				s_hintBtn.onMouseClick = s_tmpHintAction;
				HideSkipBtn();
			};
			GetCurrent().blockZone.ignoreMouse = false;
		}
	}

	static public bool IsNeedHelp()
	{
		return GameState.Has("t_need_tutorial") && (! GameState.Has("t_Help"));
	}

	/// <summary>
	/// Unblocks the minigame and hides the window. After 0.3 s, if the tutorial is still open, it
	/// blocks the minigame again and shows the Skip step. The block zone calls this with a null
	/// responder.
	/// </summary>
	static private void HelpBtnClick(MouseResponder responder)
	{
		GameState.Set("mg2_isBlockGame", false);
		FadeOut();
		GetCurrent().blockZone.ignoreMouse = true;
		Scene.CurrentScene.gameObject.AddComponent<TimeBomb>().Initialize(0.3f).OnTime += 
			delegate() {
				if (! GameState.Has("t_tutorial_closed"))
				{
					GameState.Set("mg2_isBlockGame", true);
					Skip();
				}
				if (s_tmpHelpAction != null)
				{
					s_helpBtn.onMouseClick = s_tmpHelpAction;
				}
			};
		// The saved help handler is restored at once and again when the timer fires.
		s_helpBtn.onMouseClick = s_tmpHelpAction;
	}

	static public void Help(object userInfo = null)
	{
		if (SaveInvocation(Help, userInfo, "t_Help"))
		{
			return;
		}
		// The help step blocks the minigame through "mg2_isBlockGame" until HelpBtnClick or a
		// later step clears it.
		if (IsNeedHelp())
		{
			GameState.SetIfNot("t_Help", true);
			ShowInfoWindow(new Vector3(524, 308, -100), new Vector3(511, 130, -100), 270, 
			               Localization.GetString("tutorial_help", "tutorial"), Localization.GetString("click_to_continue", "tutorial"), 12);
			s_tutorialWindow.additionalArrow.visible = false;
			if (IngamePanel.instance != null)
			{
				s_helpBtn = IngamePanel.instance.GetObject<MinigamePanel>(string.Empty).m_helpButton;
				// Captured only while empty, so a rerun of Help does not save HelpBtnClick as the
				// original handler.
				if (s_tmpHelpAction == null)
				{
					s_tmpHelpAction = s_helpBtn.onMouseClick;
				}
				s_helpBtn.onMouseClick = HelpBtnClick;
			}
			GetCurrent().blockZone.ignoreMouse = false;
			GameState.Set("mg2_isBlockGame", true);
			GetCurrent().blockZone.onMouseClick = 
				delegate(MouseResponder responder) {
					HelpBtnClick(null);
				};
		}
	
	}

	static public bool IsNeedSkip()
	{
		return GameState.Has("t_need_tutorial") && (! GameState.Has("t_Skip"));
	}

	/// <summary>
	/// Points at the panel's skip button. Clicking the block zone sets "t_closed", unblocks the
	/// minigame and, through CloseTutorialIfNeeded, then closes the tutorial.
	/// </summary>
	static public void Skip(object userInfo = null)
	{
		if (SaveInvocation(Skip, userInfo, "t_Skip"))
		{
			return;
		}
		if (IsNeedSkip())
		{
			GameState.Set("mg2_isBlockGame", true);
			// s_helpBtn is only assigned by Help, so this step expects Help to have run first.
			s_helpBtn.onMouseClick = s_tmpHelpAction;
			GameState.SetIfNot("t_Skip", true);
			ShowInfoWindow(new Vector3(524, 308, -100), new Vector3(840, 133, -100), 320, 
			               Localization.GetString("tutorial_skip", "tutorial"), Localization.GetString("click_to_continue", "tutorial"), 12);
			s_tutorialWindow.additionalArrow.visible = false;
			List<MouseResponder> resp = new List<MouseResponder>();

			resp.Add(GetCurrent().blockZone);
			if (IngamePanel.instance != null)
			{
				Button btn = IngamePanel.instance.GetObject<Sprite>("panel_right").GetObject<Button>("button_skip");
				if (btn != null)
				{
					resp.Add(btn);
				}
			}
			SetResponders(resp);
			GetCurrent().blockZone.ignoreMouse = false;
			GetCurrent().blockZone.onMouseClick = delegate(MouseResponder zone) {
				GameState.Set("t_closed", true);
				GameState.Set("mg2_isBlockGame", false);
				GetCurrent().blockZone.onMouseClick = null;
				GetCurrent().blockZone.ignoreMouse = true;
				FadeOut();
				CloseTutorialIfNeeded();
			};
		}
	}

	static public bool IsNeedJournal()
	{
		return GameState.Has("t_need_tutorial") && (! GameState.Has("t_Journal"));
	}

	/// <summary>
	/// Journal skips SaveInvocation, so it shows on any screen and never becomes the current step;
	/// the skip button is moved to local X 780 even when the step is not needed.
	/// </summary>
	static public void Journal(object userInfo)
	{
		if (m_skip != null)
		{
			m_skip.transform.SetLocalX(780);
		}
		if (IsNeedJournal())
		{
			GameState.SetIfNot("t_Journal", true);
			// Uses character size 9 instead of 12 and hides both arrows after showing the window.
			ShowInfoWindow(new Vector3(534, 434, -100), new Vector3(140, 416, -100), 180, 
			               Localization.GetString("journal", "tutorial"), Localization.GetString("click_to_continue", "tutorial"), 9);
			s_tutorialWindow.additionalArrow.visible = false;
			s_tutorialWindow.arrow.visible = false;
			s_tutorialWindow.additionalArrow.visible = false;
			s_tutorialWindow.blockZone.ignoreMouse = false;
			s_tutorialWindow.blockZone.onMouseClick = 
				delegate(MouseResponder responder) {
					ClearActiveResponders();
					FadeOut();
					s_tutorialWindow.blockZone.ignoreMouse = true;
					HideSkipBtn();
				};
		}
	}

	/// <summary>
	/// Only the Skip step's block-zone click sets "t_closed".
	/// </summary>
	static private bool IsTutorialFinished()
	{
		return GameState.Has("t_closed");
	}

	/// <summary>
	/// Returns true when the step was deferred and the caller must stop. An empty screen name,
	/// meaning nothing reported yet, counts as allowed. Deferring sleeps the responder filter and
	/// leaves the current step untouched. Otherwise the step becomes the current one, with key as
	/// the flag ScreenStarted removes before a replay.
	/// </summary>
	static private bool SaveInvocation(Action<object> invocation, object invocationParam, string key)
	{
		if ((m_currentScreenName != string.Empty) 
		    && (! m_allowScenes.Contains(m_currentScreenName)) )
		{
			m_invocation = invocation;
			m_invocationParam = invocationParam;
			SleepActiveResponders();
			return true;
		}
		m_currInvocation = invocation;
		m_invocationParam = invocationParam;
		m_currKeyInvocation = key;
		return false;
	}

	/// <summary>
	/// Resuming before the call restores the filter the deferred step expected; m_invocation is
	/// cleared afterwards whether or not a step was waiting.
	/// </summary>
	static private void ForwardInvocation()
	{
		if (m_invocation != null)
		{
			UnityEngine.Debug.Log("FORWARD INVOCATION");
			ResumeActiveResponders();
			m_invocation(m_invocationParam);
		}
		m_invocation = null;
	}

	/// <summary>
	/// Restores full alpha, undoing the zero alpha left by SetVisible(false), before the texts fade
	/// in.
	/// </summary>
	static private void TextsFadeIn()
	{
		Color col = s_tutorialWindow.text.renderer.material.color;
		s_tutorialWindow.text.renderer.material.color = new Color(col.r, col.g, col.b, 1);
		col = s_tutorialWindow.actionText.renderer.material.color;
		s_tutorialWindow.actionText.renderer.material.color = new Color(col.r, col.g, col.b, 1);
		s_tutorialWindow.text.FadeInOldWay(1, 0.25f);
		s_tutorialWindow.actionText.FadeInOldWay(1, 0.25f);
	}

	/// <summary>
	/// Only the texts fade here; Hide fades the window and arrows itself.
	/// </summary>
	static private void TextsFadeOut()
	{
		s_tutorialWindow.text.FadeOutOldWay(0.25f);
		s_tutorialWindow.actionText.FadeOutOldWay(0.25f);
	}
}
