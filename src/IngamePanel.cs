/*
 * Runs the in-game HUD: the hint button with its cooldown and on-screen marker, the diary button
 * that opens the journal, the tip bar, the panel's show and hide transitions, and freezing when
 * the app loses focus. Awake stores the panel in a static field, wires the mouse handlers and
 * reloads the hint cooldown from GameState. DoUpdate ticks the cooldown through UpdateHintFill,
 * which sets the button state and fill sprite and writes the cooldown back to GameState on every
 * call. A granted hint sets the cooldown to 45 s and schedules HideHintDynamically, which later
 * calls HideHint. Every public static method works through the stored panel and does nothing while
 * it is null.
 */
using System;
using UnityEngine;

public class IngamePanel : MouseResponder
{
	#region Hint
	/// <summary>
	/// Seconds the hint marker stays before OnHintButton's Invoke starts fading it out.
	/// </summary>
	private const float s_hintVisibilityTime = 3f;
	/// <summary>
	/// Cooldown set after each granted hint. Outside the Normal game type it counts down at half
	/// speed, so it lasts 90 s there.
	/// </summary>
	private const float s_HintCooldownTime = 45f;
	/// <summary>
	/// GameState key for the cooldown. Awake reads it back, so a newly created panel resumes the
	/// saved countdown instead of starting ready.
	/// </summary>
	public const string s_hintCooldownState = "hint_cooldown";

	/// <summary>
	/// Assigned in Awake, so it holds the most recently awakened panel.
	/// </summary>
	private static IngamePanel s_instance;
	public static IngamePanel instance
	{
		get
		{
			return s_instance;
		}
	}

	/// <summary>
	/// Seconds the tip bar stays down. ShowTip resets the hide timer to this on every tip.
	/// </summary>
	private const float c_tipShownTime = 4f;

	private bool m_visible;

	private Button m_hintButton;
	private Sprite m_diary;
	/// <summary>
	/// True from a diary click until the 1 s timer fires. While it is set, OnDiaryMouseLeave leaves
	/// the highlights alone.
	/// </summary>
	private bool m_diaryOpening;
	/// <summary>
	/// Chooses which highlight OnDiaryMouseEnter shows. The 2 s click timer sets it back to false.
	/// </summary>
	private bool m_diaryOpen;
	[SerializeField]
	private ActiveZone m_zoneDiary;
	[SerializeField]
	private CompositionSequence m_diaryHighlight;
	[SerializeField]
	private Sprite m_diaryParticles;
	[SerializeField]
	private Sprite m_diaryOpenHighlight;
	[SerializeField]
	private Sprite m_diaryClosedHighlight;
	/// <summary>
	/// These two flags are read by the delayed hide timers in OnDiaryMouseLeave. Re-entering within
	/// 0.5 s sets a flag back to true, so that timer skips the Hide.
	/// </summary>
	private bool m_diaryOpenHighlightVisible;
	private bool m_diaryClosedHighlightVisible;
	private Sprite m_hintLightSmall;
	/// <summary>
	/// Tracks whether the small light is hidden, so its fade-in animation starts only on a
	/// hidden-to-shown change and not on every frame.
	/// </summary>
	private bool m_hintLightSmallHidden;
	private Sprite m_hintCircle;
	private MeshFilter m_hintDirection;
	/// <summary>
	/// The six fill stages form slideshow indices 0 to 5. Index 5 is shown once the hint is ready.
	/// </summary>
	public Sprite m_hintFill0;
	public Sprite m_hintFill1;
	public Sprite m_hintFill2;
	public Sprite m_hintFill3;
	public Sprite m_hintFill4;
	public Sprite m_hintFill5;
	private SpriteSlideshow m_hintFill;
	/// <summary>
	/// Kept in a field so OnDestroy can remove the same delegate it registered.
	/// </summary>
	private Action<Notification> m_onJournalAddPage;
	private void Awake()
	{
		s_instance = this;
		m_visible = true;
		transform.position = new Vector3(0f, 0f, -5000f);
		m_hintButton = this.GetObject<Button>("button_hint", true);
		m_hintButton.onMouseClick += OnHintButton;
		m_diary = this.GetObject<Sprite>("diary", true);
		m_zoneDiary.onMouseEnter += OnDiaryMouseEnter;
		m_zoneDiary.onMouseLeave += OnDiaryMouseLeave;
		m_zoneDiary.onMouseClick += OnDiaryClick;
		m_menuButton = this.GetObject<Button>("button_menu", true);
		m_menuButton.onMouseClick += OnMenuButton;
		m_hintCircle = this.GetObject<Sprite>("hint_circle", true);
		m_hintDirection = this.GetObject<MeshFilter>("hint_direction", true);
		m_hintLightSmall = this.GetObject<Sprite>("hint_light_small", true);
		// All hint visuals start hidden. Start turns the circle and line back on when light
		// tracking is set.
		m_hintCircle.Hide();
		m_hintDirection.renderer.enabled = false;
		m_hintLightSmall.Hide();
		m_hintLightSmallHidden = true;
		// Hint fill
		m_hintFill = new SpriteSlideshow(new Sprite[] {
			m_hintFill0, m_hintFill1, m_hintFill2, m_hintFill3, m_hintFill4, m_hintFill5});
		// Writes 0 only when no value is saved, so an earlier cooldown is kept.
		GameState.SetIfNot(s_hintCooldownState, 0f);
		m_hintCooldown = (float)GameState.Get(s_hintCooldownState);
		// Tips
		m_tipBg.onMouseClick += HideTip;
		m_tipBg.onRightMouseClick += HideTip;

		// A zero delta sets the button and fill from the loaded cooldown without counting down and
		// without playing the small-light animation.
		UpdateHintFill(0f);
		NotificationCenter.AddObserver(
			"JournalAddPage",
			m_onJournalAddPage = delegate(Notification a)
			{
				// A journal page was added: the diary plays its animation, and 1.5 s later the
				// particles start. They fade in only if fully transparent, so a visible fade is
				// not restarted.
				m_diary.PlayAnimation(ChangeType.StartToEnd);
				AddTimer(1.5f, delegate(Timer timer)
				{
					m_diaryParticles.Show();
					if (m_diaryParticles.opacity == 0f)
					{
						m_diaryParticles.FadeIn(0.5f);
					}
					m_diaryParticles.PlayAnimation(ChangeType.StartToEndCycled);
				});
				AudioSystem.PlaySound("common/book_open", false);
			});
		m_diaryHighlight.Hide();
		m_diaryHighlight.Stop();
		m_diaryParticles.Hide();
		m_diaryOpenHighlight.Hide();
		m_diaryClosedHighlight.Hide();
		// The strategy guide button works only in the collector's edition and is hidden otherwise.
		if (App.COLLECTORS_EDITION)
		{
			m_buttonStrategyGuide.onMouseClick = OnStrategyGuideButton;
		}
		else
		{
			m_buttonStrategyGuide.Hide();
		}
	}

	/// <summary>
	/// A panel that is gone no longer answers the pages added after it.
	/// </summary>
	private void OnDestroy()
	{
		NotificationCenter.RemoveObserver(m_onJournalAddPage);
	}
	
	/// <summary>
	/// With light tracking on, the marker is visible from the start, and DoUpdate moves it to the
	/// mouse every frame.
	/// </summary>
	private void Start()
	{
		if (m_trackLight)
		{
			m_hintDirection.renderer.enabled = true;
			m_hintCircle.Show();
		}
	}
	
	void OnHintButton(MouseResponder btn)
	{
		// drop tool
		if (InventoryPanel.instance != null)
		{
			// If dropping the active tool reports true, the click ends here and no hint is given.
			if (InventoryPanel.instance.DropActiveTool(true))
			{
				return;
			}
		}
		
		Scene scene = App.screenStack.Top() as Scene;
		if (scene != null)
		{
			// Any open postcard is closed before the scene is asked for a hint point.
			scene.ClosePostCard(null);
			Vector2? point = scene.HintCandidate();
			if (point != null)
			{
				AudioSystem.PlaySound("common/hint", false);

				Vector2 p = (Vector2)point;
				m_hintCircle.Show();
                m_hintCircle.FadeIn(0.5f);
				m_hintDirection.renderer.enabled = true;
                m_hintDirection.FadeInOldWay(0.29f, 0.25f);
				// add tracker to game object
				gameObject.AddComponent<HintTracker>().Change(p, 0f, 1f, ChangeType.StartToEnd);
				// The button stays disabled and the cooldown restarts at 45 s. UpdateHintFill then
				// keeps the button disabled until the countdown reaches zero.
				m_hintButton.Disable();
				Invoke("HideHintDynamically", s_hintVisibilityTime);
				m_hintCooldown = s_HintCooldownTime;
			}
			else
			{
				// With no hint point, the tip text depends on whether every zoom has been visited.
				if (scene.isAllZoomsVisited)
				{
					ShowTip(Localization.GetString("global_hint_empty", "tips"));
				}
				else
				{
					ShowTip(Localization.GetString("not_all_zones_visited", "tips"));
				}
				AudioSystem.PlaySound("common/tip", false);
			}
		}
	}

	private Vector2 m_hintTarget = Vector2.zero;
	/// <summary>
	/// Setting the target moves the circle there and reshapes, retextures and rotates the line mesh
	/// from the fixed start point (995, 170). Example: target (995, 682) gives distance 512 and UV
	/// x 0.5. The angle between (1,0) and (0,-512) is 90. Because 682 &gt; 170 the angle stays
	/// positive, so the line rotates 90 degrees about -z.
	/// </summary>
	public Vector2 hintTarget
	{
		get
		{
			return m_hintTarget;
		}
		set
		{
			// DoUpdate assigns this every frame while tracking, so an unchanged target skips the
			// mesh rebuild.
			if (m_hintTarget == value)
				return;
			m_hintCircle.transform.localPosition = new Vector3(value.x, value.y, -990f);
			// update line
			Vector2 start = new Vector2(995f, 170f);
			float distance = Vector2.Distance(value, start);
			// Edits sharedMesh, so every renderer that uses this mesh asset changes too.
			Vector3[] vertices = m_hintDirection.sharedMesh.vertices;
			// Only vertices 0 and 1 move. Placing them at x = distance stretches the line to the
			// target.
			vertices[0] = new Vector3(distance, 0f);
			vertices[1] = new Vector3(distance, 0f);
			m_hintDirection.sharedMesh.vertices = vertices;
			// texture moving
			Vector2[] uvs = m_hintDirection.sharedMesh.uv;
			float xUv = distance / 1024f;
			// The UV is capped at 1008/1024, so any distance over 1008 stops advancing the
			// texture.
			if (xUv > (1008f / 1024f))
			{
				xUv = 1008f / 1024f;
			}
			uvs[1] = new Vector2(xUv, 0.5f);
			m_hintDirection.sharedMesh.uv = uvs;
			// update rotation
			float rotateAngle = Vector2.Angle(new Vector2(1f, 0f), start - value);
			if (value.y < start.y)
			{
				rotateAngle = -rotateAngle;
			}
			
			m_hintDirection.transform.localRotation = Quaternion.AngleAxis(rotateAngle, new Vector3(0f, 0f, -1f));
			m_hintTarget = value;
		}
	}
	
	void OnStrategyGuideButton(MouseResponder sgButton)
	{
		App.LoadScreen("strategy_guide");
	}
	
	private bool m_trackLight;

	private float m_hintCooldown;
	#endregion
	#region MonoBehaviour
	
	public override void DoUpdate(float timeDelta)
	{
		if (m_trackLight)
		{
			hintTarget = App.mousePosition;
		}
		
		// The cooldown ticks only while the minigame panel is hidden and this panel is visible.
		if (!GenericPanel<MinigamePanel>.visible && m_visible)
		{
			UpdateHintFill(timeDelta);
		}
		
		// Cheat key R clears the minigame skip cooldown when the minigame is showing, and the hint
		// cooldown otherwise. It does nothing while the console is open.
		if (App.CHEATS_ENABLED && Input.GetKeyDown(KeyCode.R))
		{
			if (!Console.Instance || !Console.Instance.visible)
			{
				if (GenericPanel<MinigamePanel>.visible)
				{
					// reset mini game
					MinigamePanel.skipCooldown = 0f;
				}
				else
				{
					// reset hint
					m_hintCooldown = 0;
				}
			}
		}
	}
	#endregion
	#region Cooldown
	/// <summary>
	/// Counts the cooldown down and chooses the fill stage as floor(6 * elapsed / 45). Example: 30
	/// s remaining gives floor(6*15/45) = 2. From 7.5 s remaining onward the index is already 5,
	/// the same stage shown when ready.
	/// </summary>
	void UpdateHintFill(float timeDelta)
	{
		if (m_hintCooldown > 0f)
		{
			if (Profiles.current.options.gameType == GameType.Normal)
			{
				m_hintCooldown -= timeDelta;
			}
			else
			{
				m_hintCooldown -= (timeDelta * 0.5f);
			}
		}
		
		if (m_hintCooldown <= 0f)
		{
			// Clamping keeps a negative cooldown from being saved.
			m_hintCooldown = 0f;
			m_hintButton.Enable();
			if (m_hintLightSmallHidden)
			{
				m_hintLightSmallHidden = false;
				m_hintLightSmall.Show();
				// The animation runs only when time actually advanced. Calls with zero delta
				// (Awake, HideHint) just show the light.
				if (timeDelta > 0f)
				{
					Animator anim = m_hintLightSmall.GetComponent<Animator>();
					m_hintLightSmall.opacity = 0f;
					if (!anim)
					{
						anim = m_hintLightSmall.gameObject.AddComponent<Animator>();
					    anim.SetKey(Animator.Trace.Opacity, 0f, 0f);
					    anim.SetKey(Animator.Trace.Opacity, 0.4f, 0.5f);
					    anim.SetKey(Animator.Trace.Opacity, 0.9f, 0.2f);
					    anim.SetKey(Animator.Trace.Opacity, 1.3f, 0.5f);
					    anim.SetKey(Animator.Trace.Opacity, 1.6f, 0.2f);
					    anim.SetKey(Animator.Trace.Opacity, 2f, 1f);
					}
					// setup
					anim.Play();
				}
			}
			m_hintFill.Show(5);
		}
		else
		{
			m_hintButton.Disable();
			HideSmallLight();
			m_hintFill.Show(Mathf.FloorToInt((6 * (s_HintCooldownTime - m_hintCooldown) / s_HintCooldownTime)));
		}
		
		// Saved on every call, including calls with zero delta.
		GameState.Set(s_hintCooldownState, m_hintCooldown);
	}
	
	/// <summary>
	/// Plays the same pulse as UpdateHintFill regardless of the cooldown. It does nothing if the
	/// light is already shown.
	/// </summary>
	public static void ShowSmallLight()
	{
		if (s_instance != null)
		{
			if (s_instance.m_hintLightSmallHidden)
			{
				s_instance.m_hintLightSmallHidden = false;
				s_instance.m_hintLightSmall.Show();
				Animator anim = s_instance.m_hintLightSmall.GetComponent<Animator>();
				s_instance.m_hintLightSmall.opacity = 0f;
				if (!anim)
				{
					anim = s_instance.m_hintLightSmall.gameObject.AddComponent<Animator>();
				    anim.SetKey(Animator.Trace.Opacity, 0f, 0f);
				    anim.SetKey(Animator.Trace.Opacity, 0.4f, 0.5f);
				    anim.SetKey(Animator.Trace.Opacity, 0.9f, 0.2f);
				    anim.SetKey(Animator.Trace.Opacity, 1.3f, 0.5f);
				    anim.SetKey(Animator.Trace.Opacity, 1.6f, 0.2f);
				    anim.SetKey(Animator.Trace.Opacity, 2f, 1f);
				}
				// setup
				anim.Play();
			}
		}
	}
	
	public static void HideSmallLight()
	{
		if (s_instance != null)
		{
			s_instance.m_hintLightSmall.Hide();
			s_instance.m_hintLightSmallHidden = true;
		}
	}
	
	/// <summary>
	/// Sets the fill stage directly. The next UpdateHintFill call replaces it with the stage
	/// computed from the cooldown.
	/// </summary>
	public static void UpdateHintFillIdx(int index)
	{
		if (s_instance != null)
		{
			s_instance.m_hintFill.Show(index);
		}
	}
	
    /// <summary>
    /// The setter does no clamping or button update. Those happen on the next UpdateHintFill call.
    /// </summary>
    public float hintCooldown
    {
        get
        {
            return m_hintCooldown;
        }

        set
        {
            m_hintCooldown = value;
        }
    }
#endregion
	#region Hint
	/// <summary>
	/// Hides the marker at once, then refreshes the button. If the cooldown is already zero, that
	/// refresh shows the small light again without animation.
	/// </summary>
	public void HideHint()
	{
		m_hintCircle.Hide();
		m_hintDirection.renderer.enabled = false;
		m_hintLightSmall.Hide();
		m_hintLightSmallHidden = true;
		
		UpdateHintFill(0f);
	}
	
	/// <summary>
	/// Starts the fades, then HideHint hides everything outright 0.75 s later.
	/// </summary>
	public void HideHintDynamically()
	{
		m_hintCircle.FadeOut(0.5f);
		m_hintLightSmall.FadeOut(1f);
        m_hintDirection.FadeOutOldWay(0.25f);
		Invoke("HideHint", 0.75f);
	}
	
	/// <summary>
	/// An enabled line renderer serves as the sign that a hint is on screen.
	/// </summary>
	public void HideHintIfNeeded()
	{
		if (m_hintDirection.renderer.enabled)
		{
			HideHintDynamically();
		}
	}
	#endregion
	#region Menu button
	/// <summary>
	/// Follows the same rule as the hint button: a click that drops the active tool does not open
	/// the menu.
	/// </summary>
	void OnMenuButton(MouseResponder btn)
	{
		// drop tool
		if (InventoryPanel.instance != null)
		{
			if (InventoryPanel.instance.DropActiveTool(true))
			{
				return;
			}
		}
		IngameMenuScreen.DoShow();
	}
	#endregion
	#region Diary
	void OnDiaryMouseEnter(MouseResponder diary)
	{
		if (m_diaryOpen)
		{
			m_diaryOpenHighlightVisible = true;
			m_diaryOpenHighlight.Show();
			m_diaryOpenHighlight.FadeIn(1f);
			if (m_diaryOpenHighlight.gameObject.GetComponent<Timer>())
			{
				DestroyImmediate(m_diaryOpenHighlight.gameObject.GetComponent<Timer>());
			}
		}
		else
		{
			m_diaryClosedHighlightVisible = true;
			m_diaryClosedHighlight.Show();
			m_diaryClosedHighlight.FadeIn(1f);
			if (m_diaryClosedHighlight.gameObject.GetComponent<Timer>())
			{
				DestroyImmediate(m_diaryClosedHighlight.gameObject.GetComponent<Timer>());
			}
		}
		// On enter the highlight sequence plays from the start over 0.5 s. On leave it runs with a
		// 1 s duration.
		m_diaryHighlight.duration = 0.5f;
		m_diaryHighlight.Rewind(false);
		m_diaryHighlight.Show();
		m_diaryHighlight.Play();
	}
	
	void OnDiaryMouseLeave(MouseResponder diary)
	{
		if (m_diaryOpening)
		{
			return;
		}
		
		if (m_diaryClosedHighlightVisible)
		{
			m_diaryClosedHighlight.FadeOut(1f);
			m_diaryClosedHighlightVisible = false;
			gameObject.AddComponent<Timer>().Init(
				0.5f,
				delegate(Timer timer)
				{
					if (!m_diaryClosedHighlightVisible)
					{
						m_diaryClosedHighlight.Hide();
					}
				},
				false);
		}
		if (m_diaryOpenHighlightVisible)
		{
			m_diaryOpenHighlight.FadeOut(1f);
			m_diaryOpenHighlightVisible = false;
			gameObject.AddComponent<Timer>().Init(
				0.5f,
				delegate(Timer timer)
				{
					if (!m_diaryOpenHighlightVisible)
					{
						m_diaryOpenHighlight.Hide();
					}
				},
				false);
		}

		m_diaryHighlight.duration = 1f;
		m_diaryHighlight.Show();
		m_diaryHighlight.Play();
		m_diaryHighlight.Rewind(0.5f);
	}
	
	/// <summary>
	/// Blocks further diary clicks and hides all highlights. If the diary is not open, it plays
	/// opening frames 0 to 22. After 1 s it opens the journal only if the journal has goals or
	/// pages, so an empty journal only animates. After 2 s it resets the diary frame and particles
	/// and accepts clicks again.
	/// </summary>
	void OnDiaryClick(MouseResponder diaryZone)
	{
		diaryZone.ignoreMouse = true;
		
		m_diaryHighlight.Hide();
		
		m_diaryClosedHighlight.Hide();
		m_diaryOpenHighlight.Hide();
		m_diaryClosedHighlightVisible = false;
		m_diaryOpenHighlightVisible = false;
		if (m_diaryParticles.visible)
		{
			m_diaryParticles.FadeOut(0.5f);
		}
		
		m_diaryOpening = true;
		
		if (!m_diaryOpen)
		{
			m_diary.StopAnimation();
			m_diary.PlayAnimation(ChangeType.StartToEnd, 0, 22);
			AudioSystem.PlaySound("common/book_open", false);
		}
		
		gameObject.AddComponent<Timer>().Init(
			1f,
			delegate(Timer a)
			{
				m_diaryOpening = false;
				if ((Profiles.current.journal.GoalsCount != 0) || (Profiles.current.journal.PagesCount != 0))
				{
					App.LoadScreen("journal");
				}
			},
			false);
		
		gameObject.AddComponent<Timer>().Init(
			2f,
			delegate(Timer a)
			{
				m_diaryParticles.StopAnimation();
				m_diaryParticles.Hide();
				diaryZone.ignoreMouse = false;
				m_diary.frame = 0;
				m_diaryOpen = false;
			},
			false);
	}
	
	public static void HideDiaryParticles()
	{
		if (s_instance != null)
		{
			s_instance.m_diaryParticles.Hide();
			s_instance.m_diaryParticles.StopAnimation();
		}
	}
	#endregion
	#region Tip bar
	/// <summary>
	/// Non-null while the tip bar is down and counting down. The bar slides to y 750 to show and to
	/// y 820 to hide.
	/// </summary>
	private Timer m_hideTipTimer;
	public Sprite m_tipBg;
	public TextMesh m_tipText;
	/// <summary>
	/// Fades the text alpha from 0.5 to 1 over 0.25 s. The bar slides in and a timer starts only
	/// when no tip is up. Otherwise the running timer is reset, so back-to-back tips extend how
	/// long the bar stays down.
	/// </summary>
	public static void ShowTip(string tip)
	{
		if (s_instance != null)
		{
			s_instance.m_tipText.text = tip;
			Color showColor = s_instance.m_tipText.renderer.material.color;
			showColor.a = 1f;
			Color hiddenColor = showColor;
			hiddenColor.a = 0.5f;
			// text fader
			s_instance.m_tipText.gameObject.AddComponent<ColorChanger>().Change(
				hiddenColor, showColor, 0f, 0.25f, ChangeType.StartToEnd);
			// tip bg mover
			if (s_instance.m_hideTipTimer == null)
			{
				s_instance.m_tipBg.gameObject.AddComponent<LocalPositionChanger>().Change(new Vector3(512f, 750f, -100f), 0f, 0.25f, ChangeType.StartToEnd);
				s_instance.m_hideTipTimer = s_instance.gameObject.AddComponent<Timer>();
				s_instance.m_hideTipTimer.Init(c_tipShownTime, HideTip, false);
			}
			else
			{
				s_instance.m_hideTipTimer.timeToFire = c_tipShownTime;
			}
		}
	}
	
	/// <summary>
	/// Only affects a tip that is currently showing.
	/// </summary>
	public static void SetTipShownTime(float time)
	{
		if (s_instance && s_instance.m_hideTipTimer != null)
		{
			s_instance.m_hideTipTimer.timeToFire = time;
		}
	}
	
	/// <summary>
	/// Passes true when a timer exists, so a manual hide also removes the pending timer.
	/// </summary>
	public static void HideTip()
	{
		if (s_instance != null)
		{
			HideTip(s_instance.m_hideTipTimer != null);
		}
	}
	
	/// <summary>
	/// Reads the stored panel without a null check. Every caller here reaches it through the live
	/// panel or its own events.
	/// </summary>
	static void HideTip(bool destroyTimer)
	{
		// tip bg mover
		s_instance.m_tipBg.gameObject.AddComponent<LocalPositionChanger>().Change(new Vector3(512f, 820f, -100f), 0f, 0.25f, ChangeType.StartToEnd);
		if (destroyTimer && s_instance.m_hideTipTimer != null)
		{
			Destroy(s_instance.m_hideTipTimer);
		}
		s_instance.m_hideTipTimer = null;
	}
	
	/// <summary>
	/// Wired to left and right clicks on the tip background in Awake.
	/// </summary>
	static void HideTip(MouseResponder trigger)
	{
		HideTip(true);
	}
	
	/// <summary>
	/// Called by the tip's own timer, so it passes false and does not destroy that timer.
	/// </summary>
	static void HideTip(Timer timer)
	{
		HideTip(false);
	}
	#endregion
	
	/// <summary>
	/// Set by Hide and HideDynamically, and read by Show and ShowDynamically, so those panels come
	/// back only if they were visible before.
	/// </summary>
	public static bool m_inventoryWasVisible;
	public static bool m_hoPanelWasVisible;
	public GameObject m_panelLeft;
	public GameObject m_panelRight;
	public ColorPlane m_topFade;
	public ColorPlane m_bottomFade;
	#region Show/Hide
	/// <summary>
	/// The visibility guard makes a second call do nothing, so the saved panel flags are not
	/// overwritten while the panels are already hidden. The panel is disabled and moved off-screen
	/// to (-2000, -2000).
	/// </summary>
	public static void Hide()
	{
		if (s_instance != null && s_instance.m_visible)
		{
			s_instance.enabled = false;
			s_instance.m_visible = false;
			Vector3 pos = s_instance.transform.localPosition;
			pos.y = -2000f;
			pos.x = -2000f;
			s_instance.transform.localPosition = pos;
			// inventory
			m_inventoryWasVisible = GenericPanel<InventoryPanel>.visible;
			if (m_inventoryWasVisible)
			{
				GenericPanel<InventoryPanel>.Hide();
			}
			// HO panel
			m_hoPanelWasVisible = GenericPanel<HiddenObjectPanel>.visible;
			if (m_hoPanelWasVisible)
			{
				GenericPanel<HiddenObjectPanel>.Hide();
			}
			// disable controls
			s_instance.m_zoneDiary.ignoreMouse = true;
			s_instance.m_buttonStrategyGuide.ignoreMouse = true;
			s_instance.m_menuButton.ignoreMouse = true;
		}
	}
	
	public static void Show()
	{
		if (s_instance != null && !s_instance.m_visible)
		{
			s_instance.enabled = true;
			s_instance.m_visible = true;
			Vector3 pos = s_instance.transform.localPosition;
			pos.x = 0f;
			pos.y = 0f;
			s_instance.transform.localPosition = pos;
			// inventory
			if (m_inventoryWasVisible)
			{
				GenericPanel<InventoryPanel>.Show();
			}
			// HO panel
			if (m_hoPanelWasVisible)
			{
				GenericPanel<HiddenObjectPanel>.Show();
			}
			// enable controls
			s_instance.m_zoneDiary.ignoreMouse = false;
			s_instance.m_buttonStrategyGuide.ignoreMouse = false;
			s_instance.m_menuButton.ignoreMouse = false;
		}
	}
	
	/// <summary>
	/// Unlike Hide, this keeps the component enabled and in place. It slides the side panels out
	/// over 0.25 s and moves the movie fade planes away.
	/// </summary>
	public static void HideDynamically()
	{
		if (s_instance != null && s_instance.m_visible)
		{
			s_instance.m_panelLeft.AddComponent<LocalPositionChanger>().Change(new Vector3(-150f, 90f, -100f), 0f, 0.25f, ChangeType.StartToEnd);
			s_instance.m_panelRight.AddComponent<LocalPositionChanger>().Change(new Vector3(1174f, 100f, -100f), 0f, 0.25f, ChangeType.StartToEnd);
			// inventory
			m_inventoryWasVisible = GenericPanel<InventoryPanel>.visible;
			if (m_inventoryWasVisible)
			{
				GenericPanel<InventoryPanel>.Hide();
			}
			// HO panel
			m_hoPanelWasVisible = GenericPanel<HiddenObjectPanel>.visible;
			if (m_hoPanelWasVisible)
			{
				GenericPanel<HiddenObjectPanel>.Hide();
			}
			s_instance.m_visible = false;
			MovieFadeOut();
			// disable controls
			s_instance.m_zoneDiary.ignoreMouse = true;
			s_instance.m_buttonStrategyGuide.ignoreMouse = true;
			s_instance.m_menuButton.ignoreMouse = true;
		}
	}
	
	public static void ShowDynamically()
	{
		if (s_instance != null && !s_instance.m_visible)
		{
			s_instance.m_panelLeft.AddComponent<LocalPositionChanger>().Change(new Vector3(80f, 90f, -100f), 0f, 0.25f, ChangeType.StartToEnd);
			s_instance.m_panelRight.AddComponent<LocalPositionChanger>().Change(new Vector3(932f, 100f, -100f), 0f, 0.25f, ChangeType.StartToEnd);
			// inventory
			if (m_inventoryWasVisible)
			{
				GenericPanel<InventoryPanel>.Show();
			}
			// HO panel
			if (m_hoPanelWasVisible)
			{
				GenericPanel<HiddenObjectPanel>.Show();
			}
			s_instance.m_visible = true;
			// enable controls
			s_instance.m_zoneDiary.ignoreMouse = false;
			s_instance.m_buttonStrategyGuide.ignoreMouse = false;
			s_instance.m_menuButton.ignoreMouse = false;
		}
	}
	
	/// <summary>
	/// Slides the top and bottom fade planes 55 units inward, to y 743 and 25. MovieFadeOut moves
	/// them back to 798 and -30.
	/// </summary>
	public static void MovieFadeIn()
	{
		if (s_instance != null)
		{
			s_instance.m_topFade.gameObject.AddComponent<LocalPositionChanger>().Change(new Vector3(512f, 743f, -100f), 0f, 0.25f, ChangeType.StartToEnd);
			s_instance.m_bottomFade.gameObject.AddComponent<LocalPositionChanger>().Change(new Vector3(512f, 25f, -100f), 0f, 0.25f, ChangeType.StartToEnd);
		}
	}
	
	public static void MovieFadeOut()
	{
		if (s_instance != null)
		{
			s_instance.m_topFade.gameObject.AddComponent<LocalPositionChanger>().Change(new Vector3(512f, 798f, -100f), 0f, 0.25f, ChangeType.StartToEnd);
			s_instance.m_bottomFade.gameObject.AddComponent<LocalPositionChanger>().Change(new Vector3(512f, -30f, -100f), 0f, 0.25f, ChangeType.StartToEnd);
		}
	}
	#endregion
	[SerializeField]
	Button m_buttonStrategyGuide;
	Button m_menuButton;
	#region Gizmos
	/// <summary>
	/// Draws the screen bounds in the editor as a blue rectangle.
	/// </summary>
	void OnDrawGizmos()
	{
		Gizmos.color = Color.blue;
		Gizmos.DrawLine(Vector2.zero, new Vector3(App.ScreenWidth, 0f));
		Gizmos.DrawLine(new Vector3(App.ScreenWidth, 0f), new Vector3(App.ScreenWidth, App.ScreenHeight));
		Gizmos.DrawLine(new Vector3(App.ScreenWidth, App.ScreenHeight), new Vector3(0f, App.ScreenHeight));
		Gizmos.DrawLine(new Vector3(0f, App.ScreenHeight), Vector2.zero);
	}
	#endregion
	#region App freeze/unfreeze
	/// <summary>
	/// Losing focus freezes the panel and regaining it unfreezes it.
	/// </summary>
	void OnApplicationFocus(bool focus)
	{
		if (!focus)
		{
			Freeze();
		}
		else
		{
			UnFreeze();
		}
	}
	
	/// <summary>
	/// After the base freeze, Freeze is passed on to each MonoBehaviourEx found on this object and
	/// its children. OnUnFreeze mirrors it.
	/// </summary>
	public override void OnFreeze()
	{
		base.OnFreeze();
		MonoBehaviourEx[] comps = GetComponentsInChildren<MonoBehaviourEx>();
		foreach (MonoBehaviourEx comp in comps)
		{
			comp.Freeze();
		}
	}
	
	public override void OnUnFreeze()
	{
		base.OnUnFreeze();
		MonoBehaviourEx[] comps = GetComponentsInChildren<MonoBehaviourEx>();
		foreach (MonoBehaviourEx comp in comps)
		{
			comp.UnFreeze();
		}
	}
	#endregion
}
