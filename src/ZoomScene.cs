/*
 * Shows a close-up scene as an overlay. Its sprites move to layer 20, where a private orthographic
 * camera draws them into a render texture. A root sprite displays that texture in front of a
 * half-transparent full-screen plane, inside a border with a close button and a hover glow.
 * Becoming the top screen fades these parts in and losing the top fades them out, and a fading
 * flag blocks closing for half a second around each fade. Clicking the plane outside the central
 * area, or clicking the button, closes the scene: it notifies onClose and pops the scene from the
 * screen stack. HintCandidate picks a task zone to point the player toward.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class ZoomScene : Scene
{
	protected Sprite m_border;
	protected Sprite m_glow;
	/// <summary>
	/// When true, the scene stays hidden on becoming top again. It is set while a postcard is
	/// shown.
	/// </summary>
	protected bool m_stayFadedOut = false;

	/// <summary>
	/// Turns false only in Disable. FadeBackFromNowhere then skips fading back in.
	/// </summary>
	private bool m_enabled = true;
	private bool m_disabling = false;
	/// <summary>
	/// Shared by every instance and loaded on first use.
	/// </summary>
	private static Texture s_borderTexture = null;
	private static Texture s_closeButtonTexture = null;
	private static Texture s_glowTexture = null;
	/// <summary>
	/// True for half a second after each FadeIn or FadeOut. Close ignores clicks meanwhile.
	/// </summary>
	private bool m_fading;
	private RenderTexture m_renderTexture;
	private Sprite m_rootSprite;
	protected ColorPlane m_closeZone;
	protected Button m_closeButton;
	private bool m_closing = false;
	/// <summary>
	/// Called from DoClose before the scene is popped.
	/// </summary>
	public Action<ZoomScene> onClose;

	/// <summary>
	/// Runs after Awake has moved the existing sprites to layer 20. The border, plane, button and
	/// glow made here stay on their own layer, outside the zoom camera's mask.
	/// </summary>
	private void OnAwake()
	{
		GameObject borderGameObject = new GameObject("zoom_border");
		borderGameObject.transform.parent = transform;

		Sprite sprite = borderGameObject.AddComponent<Sprite>();
		if (s_borderTexture == null)
		{
			s_borderTexture = Resources.Load("gui/zoom/zoom_border") as Texture;
		}
		sprite.hotSpot = new Vector2(376, 308);
		sprite.Init(null, s_borderTexture);
		borderGameObject.transform.position = new Vector3(G.ScreenWidth / 2 + 12.75f, G.ScreenHeight / 2 + 6f, -990f);
		m_border = sprite;

		GameObject closeZoneGameObject = new GameObject("close_zone");
		closeZoneGameObject.transform.parent = transform;

		m_closeZone = closeZoneGameObject.AddComponent<ColorPlane>();
        // A full-screen black plane at half opacity. Clicks on it reach Close, which ignores those
        // in the central area.
        m_closeZone.transform.position = new Vector3(G.ScreenWidth / 2, G.ScreenHeight / 2, 1f);
		m_closeZone.hotSpot = new Vector2(App.ScreenWidth, App.ScreenHeight) / 2f;
		m_closeZone.Init(new Vector2(App.ScreenWidth, App.ScreenHeight));
        m_closeZone.transform.parent = transform;
        m_closeZone.renderer.sharedMaterial.color = Color.black;
		m_closeZone.opacity = 0.5f;
		m_closeZone.onMouseClick = Close;

		if (s_closeButtonTexture == null)
		{
			s_closeButtonTexture = Resources.Load("gui/zoom/button_close") as Texture;
		}
		m_closeButton = Button.Create("close_zone", null, s_closeButtonTexture, borderGameObject.transform);
		m_closeButton.transform.localPosition = new Vector3(305f, 253f, -2f);
		m_closeButton.onMouseClick = Close;

		{
			if (s_glowTexture == null)
			{
				s_glowTexture = Resources.Load("gui/zoom/glow") as Texture;
			}
			GameObject go = new GameObject("closing_glow");
			go.transform.parent = borderGameObject.transform;

			Sprite glowSprite = go.AddComponent<Sprite>();
			glowSprite.ignoreMouse = true;
			glowSprite.hotSpot = new Vector2(85f, 55f);
			// The glow is additive and starts at zero opacity, so it shows only while the pointer
			// is over the close button.
			glowSprite.Init(ShaderHelper.Find("Sprites/Additive"), s_glowTexture);
			glowSprite.opacity = 0f;
			go.transform.localPosition = new Vector3(263.5f,251f, -1f);
			m_glow = glowSprite;
		}

		m_closeButton.onMouseEnter += (cb) => { m_glow.FadeIn(1f); };
		m_closeButton.onMouseLeave += (cb) => { m_glow.FadeOut(1f); };


		PlaySound("common/zoom_open", false);
	}

	/// <summary>
	/// Every part fades up from zero: the root sprite over 0.25 s and the rest over 0.5 s, with the
	/// plane stopping at its resting opacity of 0.5. Each call adds new OpacityChanger components.
	/// </summary>
	public override void FadeIn()
	{
		m_border.hitTestBoundsOnly = false;
		m_fading = true;
		if (m_rootSprite != null)
		{
			m_rootSprite.gameObject.AddComponent<OpacityChanger>().Change(0f, 1f, 0f, 0.25f, ChangeType.StartToEnd);
		}
		if (m_closeZone != null)
		{
			m_closeZone.gameObject.AddComponent<OpacityChanger>().Change(0f, 0.5f, 0f, 0.5f, ChangeType.StartToEnd);
		}
		if (m_closeButton != null)
		{
			m_closeButton.gameObject.AddComponent<OpacityChanger>().Change(0f, 1f, 0f, 0.5f, ChangeType.StartToEnd);
		}
		if (m_border != null)
		{
			m_border.gameObject.AddComponent<OpacityChanger>().Change(0f, 1f, 0f, 0.5f, ChangeType.StartToEnd);
		}
		// These calls invoke methods by name, so renaming DropFadingFlag, DoClose or Disable
		// breaks their Invoke calls without any compile error.
		Invoke("DropFadingFlag", 0.5f);
	}

	public override void FadeOut()
	{
		m_border.hitTestBoundsOnly = true;
		m_fading = true;
		m_rootSprite.FadeOut(m_rootSprite.opacity);
		m_closeZone.FadeOut(Mathf.Min(m_closeZone.opacity, 0.5f));
		m_closeButton.FadeOut(m_closeButton.opacity);
		m_border.FadeOut(m_border.opacity);
		Invoke("DropFadingFlag", 0.5f);
	}

	void DropFadingFlag()
	{
		m_fading = false;
	}

	public override void CorrectSparkle(Sparkle sp)
	{
		base.CorrectSparkle(sp);
		// Layer 20 puts sparkles in the zoom camera's view, so they appear inside the close-up.
		sp.gameObject.layer = 20;
	}

	public override void OnResignTop()
	{
		FadeOut();
		base.OnResignTop();
	}

	public override void OnBecameTop()
	{
		if (!m_stayFadedOut)
		{
			FadeIn();
		}
		base.OnBecameTop();
	}

	void OpenInventory()
	{
		InventoryPanel.DoOpen();
	}

	/// <summary>
	/// Fades the zoom out and moves the fade plane to z -995. It chains FadeBackFromNowhere after
	/// the caller's callback, so the callback runs first and the zoom then returns.
	/// </summary>
	protected override void ShowPostCard( GameElement postcard, Action onFinish)
	{
		FadeOutAndStayThere();
		m_fade.z = -995f;
		if (onFinish != null)
		{
			onFinish += FadeBackFromNowhere;
		}
		else onFinish = FadeBackFromNowhere;
		base.ShowPostCard(postcard, onFinish);
	}

	void FadeOutAndStayThere()
	{
		FadeOut();
		m_stayFadedOut = true;
    }

	void FadeBackFromNowhere()
	{
		// Restores the fade plane's depth even when the scene is disabled, but only an enabled
		// scene fades back in.
		m_fade.z = -700f;
		if (!m_enabled) return;
		m_stayFadedOut = false;
		FadeIn();
    }

	public override void Awake()
	{
		base.Awake();

		// Only sprites that exist before the camera and frame are built are moved to layer 20.
		foreach (Sprite sprite in GetComponentsInChildren<Sprite>())
		{
			sprite.gameObject.layer = 20;
		}

		GameObject shiftedCameraGameObject = new GameObject("zoom_cam");
		shiftedCameraGameObject.transform.parent = transform;

		Camera shiftedCamera = shiftedCameraGameObject.AddComponent<Camera>();
		shiftedCamera.orthographic = true;
		// Using half the height as the orthographic size maps one world unit to one texture pixel
		// vertically.
		shiftedCamera.orthographicSize = G.EffectiveScreenHeight / 2; // 240;
		shiftedCamera.transform.position = new Vector3(G.ScreenWidth / 2, G.ScreenHeight / 2, -999f);
		shiftedCamera.far = 11000;
		shiftedCamera.clearFlags = CameraClearFlags.Color;
		// The camera renders only layer 20. A depth of -10 makes it render before cameras with a
		// higher depth.
		shiftedCamera.cullingMask = 1 << 20;
		shiftedCamera.depth = -10f;

		// The texture is sized to the effective screen, with a 24-bit depth buffer.
		m_renderTexture = new RenderTexture(G.EffectiveScreenWidth, G.EffectiveScreenHeight, 24);
		shiftedCamera.targetTexture = m_renderTexture;

		{
			GameObject gameObject = new GameObject("root_sprite");
			gameObject.transform.parent = transform;
			gameObject.transform.localPosition = new Vector3(G.ScreenWidth / 2, G.ScreenHeight / 2, -900);

			Sprite sprite = gameObject.AddComponent<Sprite>();
			// The hot spot sits at the texture centre, so the texture is centred on the
			// screen-centre position set above.
			sprite.hotSpot = new Vector2(G.EffectiveScreenWidth / 2, G.EffectiveScreenHeight / 2);
			sprite.omitColliderAutoCreation = true;
			sprite.Init(ShaderHelper.Find("Sprites/NormalNoTexAlpha"), m_renderTexture);
			m_rootSprite = sprite;
		}

		OnAwake();
    }

	public override void Start()
	{
		base.Start();
	}

	public bool enabled
	{
		get { return m_enabled; }
	}

	public void Close(MouseResponder responder)
	{
		if (m_disabling || m_closing || m_fading)
		{
			return;
		}
		// Plane clicks inside a 640 by 480 box around the screen centre are ignored. With a 1024
		// by 768 screen, that box spans x 192..832 and y 144..624.
		if (m_closeZone == responder)
		{
			Vector2 mp = App.mousePosition;
			if (mp.x < App.ScreenWidth / 2 + 320 && 
			    mp.x > App.ScreenWidth / 2 - 320 && 
			    mp.y < App.ScreenHeight / 2 + 240 && 
			    mp.y > App.ScreenHeight / 2 - 240)
			{
				return;
			}
		}
		DoClose();
		m_dontDropTool = true;
	}

	public void Close(GameEvent gameEvent)
	{
		Close(gameEvent.author);
		// The event is marked processed only if the close actually started.
		gameEvent.processed = m_closing;
	}

	public void CloseAt(float time)
	{
		Invoke("DoClose", time);
	}

	/// <summary>
	/// m_closing makes this run only once. It blocks further mouse input on the plane and the
	/// button before notifying onClose and popping the scene.
	/// </summary>
	void DoClose()
	{
		if (m_closing) return;
		m_closing = true;
		if (m_closeZone != null)
		{
            m_closeZone.ignoreMouse = true;
		}
		if (m_closeButton != null)
		{
			m_closeButton.Disable();
		}
		if (onClose != null) onClose(this);
		if (m_screenStack != null) m_screenStack.Pop(this);
	}

	public void Disable()
	{
		m_enabled = false;
		// Records the disabled state under the scene's name followed by _disabled.
		GameState.Set(name + "_disabled", 1f);
		DoClose();
    }

	/// <summary>
	/// Disables the button at once and blocks user closing through m_disabling until the delayed
	/// Disable runs.
	/// </summary>
	public void DisableAt(float time)
	{
		if (m_closeButton != null)
		{
			m_closeButton.Disable();
		}
		m_disabling = true;
		Invoke("Disable", time);
    }

	/// <summary>
	/// Returns the first responder with that name, or null if there is none. Without a list, it
	/// searches what ComponentExtensions.GetObjects returns for this scene.
	/// </summary>
	MouseResponder GetResponderByName(string name, List<MouseResponder> searchContainer = null)
	{
		List<MouseResponder> responders = searchContainer ?? ComponentExtensions.GetObjects<MouseResponder>(this, true);
		foreach (MouseResponder zone in responders)
		{
			if (zone.name == name)
			{
				return zone;
			}
		}
		return null;
	}

	/// <summary>
	/// Makes two passes over the active tasks, grouped by responder name. The first pass looks for
	/// incomplete apply-tool tasks whose trigger takes mouse input and whose tool is in
	/// Tools.GetAllAliveNames, with each name counted once. If any match, the inventory opens and
	/// one responder's position is returned. Otherwise the second pass uses incomplete find-tool or
	/// trigger tasks with a mouse-enabled zone, without opening the inventory. Returns null when
	/// neither pass finds anything.
	/// </summary>
	public override Vector2? HintCandidate()
	{
		List<MouseResponder> toolFound = new List<MouseResponder>();
		foreach (KeyValuePair<string, List<Task>> kvp in activeTasks)
		{
			foreach (var task in kvp.Value)
			{
				if (!(task is ApplyToolTask)) continue;
				if (task.complete) continue;
				if ((task as ApplyToolTask).trigger.ignoreMouse) continue;
				if (Tools.GetAllAliveNames().Contains((task as ApplyToolTask).toolName))
				{
					toolFound.Add(GetResponderByName(kvp.Key));
					break;
				}
			}
		}
		if (toolFound.Count != 0)
		{
			if (toolFound.Count == 1)
			{
				OpenInventory();
				m_lastHintedName = toolFound[0].name;
				return toolFound[0].transform.position;
			}
			// With several candidates, Randomizer.Select gets a filter that rejects the last
			// hinted name. The choice is stored so that consecutive hints can vary.
			MouseResponder zone = Randomizer.Select(toolFound, (z) => z.name != m_lastHintedName);
			OpenInventory();
			m_lastHintedName = zone.name;
			return zone.transform.position;
		}
			
		List<MouseResponder> found = new List<MouseResponder>();
		foreach (KeyValuePair<string , List<Task>> kvp in activeTasks)
		{
			foreach (var task in kvp.Value)
			{
				if (task.complete) continue;
				if (task is FindToolTask || task is TriggerTask)
				{
					MouseResponder zone = GetResponderByName(kvp.Key);
					if (zone != null && !zone.ignoreMouse)
					{
						found.Add(zone);
						break;
					}
				}
			}
		}
		if (found.Count != 0)
		{
			if (found.Count == 1)
			{
				m_lastHintedName = found[0].name;
				return found[0].transform.position;
			}
			MouseResponder zone = Randomizer.Select(found, (z) => z.name != m_lastHintedName);
			m_lastHintedName = zone.name;
			return zone.transform.position;
		}
		return null;
	}

	/// <summary>
	/// In the editor scene view, draws the rectangle bounded by G.MinScreenX..G.MaxScreenX and
	/// G.MinScreenY..G.MaxScreenY.
	/// </summary>
	void OnDrawGizmos()
	{
		Gizmos.color = Color.magenta;
		Gizmos.DrawLine(new Vector3(G.MinScreenX, G.MinScreenY), new Vector3(G.MaxScreenX, G.MinScreenY));
		Gizmos.DrawLine(new Vector3(G.MaxScreenX, G.MinScreenY), new Vector3(G.MaxScreenX, G.MaxScreenY));
		Gizmos.DrawLine(new Vector3(G.MaxScreenX, G.MaxScreenY), new Vector3(G.MinScreenX, G.MaxScreenY));
		Gizmos.DrawLine(new Vector3(G.MinScreenX, G.MaxScreenY), new Vector3(G.MinScreenX, G.MinScreenY));
	}
}
