using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game itself: it lives on the first level's object and is kept across levels. It starts the
/// localization and the profiles, loads levels and screens, turns the engine's mouse into the game's
/// mouse events and keeps the cursor.
/// </summary>
public class App : MonoBehaviourEx
{
	public const bool COLLECTORS_EDITION = true;
	public const bool DEMO = false;
	public const bool SURVEY = false;
	public const bool CHEATS_ENABLED = false;
	public const string COMPANY_NAME = "DefaultCompany";
	public const string PRODUCT_NAME = "HiddenObjectAdventure";

	/// <summary>
	/// The folder of the resources that holds the localization tables and subtitles.
	/// </summary>
	public const string LOCALIZATION_DIRECTORY = "localization";

	public const int ScreenWidth = G.ScreenWidth;
	public const int ScreenHeight = G.ScreenHeight;

	/// <summary>
	/// The depth of the game's mouse point: rays cast from it along the view axis reach the scenes'
	/// content.
	/// </summary>
	private const float c_mouseDepth = -1000f;

	/// <summary>
	/// Where the picking ray starts, in front of everything.
	/// </summary>
	private const float c_eyeDepth = -100000f;

	private static App s_instance;
	private static ScreenStack s_screenStack = new ScreenStack();
	private static Vector3 s_mousePosition;
	private static MouseResponder s_objectUnderMouse;
	private static List<MouseResponder> s_targetResponders;
	private static Cursor.Type? s_overridenCursor;
	private static List<Cursor.Type> s_cursorStack = new List<Cursor.Type>();
	private static bool s_useSystemCursor;

	private static GameElement s_dragItem;
	private static Vector3 s_dragOrigin;
	private static Vector3 s_dragOffset;
	private static Func<Vector2, bool> s_onDragFinish;
	private static Action<Vector2> s_onDragAbort;
	private static Action<Vector2> s_onTrackMove;
	private static Action<Vector2> s_onTrackFinish;

	void Awake()
	{
		s_instance = this;
		DontDestroyOnLoad(gameObject);
		s_screenStack = new ScreenStack();
		s_objectUnderMouse = null;
		s_targetResponders = null;
		s_overridenCursor = null;
		s_cursorStack.Clear();
		s_dragItem = null;
		s_onTrackMove = null;
		s_onTrackFinish = null;
	}

	/// <summary>
	/// The first frame: the localization tables, then the profiles, and the current one applied.
	/// </summary>
	void Start()
	{
		if (Localization.rootDirectory == string.Empty)
		{
			Localization.Init(LOCALIZATION_DIRECTORY);
		}
		Profiles.Load();
		Profiles.ApplyCurrent();
	}

	/// <summary>
	/// The game pauses while the window has no focus.
	/// </summary>
	void OnApplicationFocus(bool focus)
	{
		if (!focus && PauseScreen.instance == null)
		{
			LoadScreen("pause");
		}
		else if (focus && PauseScreen.instance != null)
		{
			s_screenStack.Pop(PauseScreen.instance);
		}
	}

	void OnApplicationQuit()
	{
		if (Profiles.current != null)
		{
			Profiles.current.Save();
		}
	}

	#region Levels and screens

	public static ScreenStack screenStack
	{
		get { return s_screenStack; }
	}

	/// <summary>
	/// Replaces the level after the delay. The current profile is saved, with the level as the one
	/// to continue from when it is one of the game's locations.
	/// </summary>
	public static void LoadLevel(string id, float delay = 0)
	{
		if (delay > 0)
		{
			s_instance.AddTimer(delay, (t) => { LoadLevel(id); });
			return;
		}
		Profile profile = Profiles.current;
		if (profile != null)
		{
			if (Levels.List().ContainsKey(id))
			{
				profile.lastLevel = id;
			}
			profile.Save();
		}
		Application.LoadLevel(id);
	}

	/// <summary>
	/// Loads a screen over the present ones after the delay. A screen that is already on the stack is
	/// brought back to the top instead, the screens over it closed.
	/// </summary>
	public static void LoadScreen(string id, float delay = 0)
	{
		if (delay > 0)
		{
			s_instance.AddTimer(delay, (t) => { LoadScreen(id); });
			return;
		}
		if (!s_screenStack.PopTo(id))
		{
			Application.LoadLevelAdditive(id);
		}
	}

	#endregion

	#region Mouse

	/// <summary>
	/// The mouse in the game's 1024x768 space, y up.
	/// </summary>
	public static Vector3 mousePosition
	{
		get { return s_mousePosition; }
	}

	public static MouseResponder objectUnderMouse
	{
		get { return s_objectUnderMouse; }
	}

	/// <summary>
	/// While a list is set, only its responders take the mouse.
	/// </summary>
	public static void SetTargetResponders(List<MouseResponder> responders)
	{
		s_targetResponders = responders;
	}

	/// <summary>
	/// Whether the mouse is over the collider, whatever lies in front of it.
	/// </summary>
	public static bool HitTestItem(Collider c)
	{
		RaycastHit hit;
		return c != null && c.Raycast(EyeRay(), out hit, float.PositiveInfinity);
	}

	/// <summary>
	/// The item follows the mouse until the button is released; onFinish says whether it may stay
	/// where it was dropped, else it goes back. A right click aborts the drag.
	/// </summary>
	public static void DragItem(GameElement item, Func<Vector2, bool> onFinish, Action<Vector2> onAbort = null)
	{
		s_dragItem = item;
		s_dragOrigin = item.transform.position;
		s_dragOffset = item.transform.position - s_mousePosition;
		s_onDragFinish = onFinish;
		s_onDragAbort = onAbort;
	}

	/// <summary>
	/// Reports each frame's mouse to onMove until the button is released, then to onFinish.
	/// </summary>
	public static void TrackMouse(Action<Vector2> onMove, Action<Vector2> onFinish)
	{
		s_onTrackMove = onMove;
		s_onTrackFinish = onFinish;
	}

	static Ray EyeRay()
	{
		return new Ray(new Vector3(s_mousePosition.x, s_mousePosition.y, c_eyeDepth), Vector3.forward);
	}

	/// <summary>
	/// The nearest responder under the mouse that takes it: shown, enabled, not ignoring the mouse,
	/// its hit test passed, one of the target responders while they are set, and not inside a
	/// screen other than the top one.
	/// </summary>
	static MouseResponder Pick()
	{
		Screen top = s_screenStack.Top();
		foreach (RaycastHit hit in Physics.RaycastAll(EyeRay()))
		{
			MouseResponder responder = hit.collider.GetComponent<MouseResponder>();
			if (responder == null || responder.ignoreMouse || !responder.enabled)
			{
				continue;
			}
			if (s_targetResponders != null && !s_targetResponders.Contains(responder))
			{
				continue;
			}
			Screen owner = responder.transform.root.GetComponent<Screen>();
			if (owner != null && top != null && owner != top)
			{
				continue;
			}
			if (responder.HitTest(hit))
			{
				return responder;
			}
		}
		return null;
	}

	public override void DoUpdate(float timeDelta)
	{
		Vector3 mouse = Input.mousePosition;
		Vector3 mp = new Vector3(mouse.x * ScreenWidth / UnityEngine.Screen.width, mouse.y * ScreenHeight / UnityEngine.Screen.height, c_mouseDepth);
		bool moved = mp != s_mousePosition;
		s_mousePosition = mp;

		if (s_onTrackMove != null)
		{
			s_onTrackMove(mp);
			if (Input.GetMouseButtonUp(0))
			{
				Action<Vector2> onFinish = s_onTrackFinish;
				s_onTrackMove = null;
				s_onTrackFinish = null;
				onFinish(mp);
			}
			return;
		}

		UpdateHover(mp, moved);

		if (s_dragItem != null)
		{
			UpdateDrag(mp);
			return;
		}

		MouseResponder responder = s_objectUnderMouse;
		if (Input.GetMouseButtonDown(0) && responder)
		{
			responder.LeftMouseDown(mp);
		}
		if (Input.GetMouseButtonUp(0))
		{
			if (responder)
			{
				responder.LeftMouseUp(mp);
			}
			// A held tool goes back to the inventory after a click that nothing kept it for.
			if (!Scene.m_dontDropTool && InventoryPanel.instance != null)
			{
				InventoryPanel.instance.DropActiveTool(true);
			}
			Scene.m_dontDropTool = false;
		}
		if (Input.GetMouseButtonDown(1) && responder)
		{
			responder.RightMouseDown(mp);
		}
		if (Input.GetMouseButtonUp(1) && responder)
		{
			responder.RightMouseUp(mp);
		}
	}

	static void UpdateHover(Vector2 mp, bool moved)
	{
		MouseResponder over = Pick();
		MouseResponder previous = s_objectUnderMouse;
		if (!ReferenceEquals(over, previous))
		{
			s_objectUnderMouse = over;
			if (previous)
			{
				previous.MouseLeft(mp);
			}
			else if (!ReferenceEquals(previous, null) && previous.cursor != Cursor.Type.None)
			{
				// It was destroyed under the mouse: its cursor is taken back for it.
				PopCursor();
			}
			if (over != null)
			{
				over.MouseEntered(mp);
			}
		}
		else if (moved && over != null)
		{
			over.MouseMoved(mp);
		}
	}

	static void UpdateDrag(Vector3 mp)
	{
		GameElement item = s_dragItem;
		if (!item)
		{
			s_dragItem = null;
			return;
		}
		item.transform.position = new Vector3(mp.x + s_dragOffset.x, mp.y + s_dragOffset.y, item.transform.position.z);
		if (Input.GetMouseButtonUp(0))
		{
			s_dragItem = null;
			if (!s_onDragFinish(mp))
			{
				item.transform.position = s_dragOrigin;
			}
		}
		else if (Input.GetMouseButtonDown(1))
		{
			s_dragItem = null;
			item.transform.position = s_dragOrigin;
			if (s_onDragAbort != null)
			{
				s_onDragAbort(mp);
			}
		}
	}

	#endregion

	#region Cursor

	/// <summary>
	/// The override when there is one, else the cursor of the responder last entered, else the
	/// default one.
	/// </summary>
	public static Cursor.Type currentCursor
	{
		get
		{
			if (s_overridenCursor != null)
			{
				return s_overridenCursor.Value;
			}
			return s_cursorStack.Count > 0 ? s_cursorStack[s_cursorStack.Count - 1] : Cursor.Type.Default;
		}
	}

	public static Cursor.Type? overridenCursor
	{
		get { return s_overridenCursor; }
	}

	public static void OverrideCursor(Cursor.Type? c = null)
	{
		s_overridenCursor = c;
		UpdateSystemCursor();
	}

	public static void PushCursor(Cursor.Type c)
	{
		s_cursorStack.Add(c);
	}

	public static void PopCursor()
	{
		if (s_cursorStack.Count > 0)
		{
			s_cursorStack.RemoveAt(s_cursorStack.Count - 1);
		}
	}

	/// <summary>
	/// The system's cursor instead of the game's own.
	/// </summary>
	public static bool useSystemCursor
	{
		get { return s_useSystemCursor; }
		set
		{
			s_useSystemCursor = value;
			UpdateSystemCursor();
		}
	}

	static void UpdateSystemCursor()
	{
		UnityEngine.Screen.showCursor = s_useSystemCursor && currentCursor != Cursor.Type.None;
	}

	#endregion

	#region Display

	/// <summary>
	/// A window is allowed only where the display is larger than the game in both directions.
	/// </summary>
	public static bool windowedModeAllowed
	{
		get
		{
			Resolution display = UnityEngine.Screen.currentResolution;
			return display.width > ScreenWidth && display.height > ScreenHeight;
		}
	}

	public static void ShowFullscreenChangeForbidden()
	{
		MessageDialog.DoShow("message_dialog", Localization.GetString("fullscreen_change_forbidden"));
	}

	#endregion
}
