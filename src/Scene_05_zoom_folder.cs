/*
 * Combination-lock folder zoom. Three Scene05Scroller wheels step through their sprites on left
 * and right clicks, and DoUpdate checks every frame whether all three sit on their winning index.
 * When they do, it sets "05_folder_open", locks the wheels and, after one second, OpenFolder adds
 * the receipt trigger task and the ruler find task. On later visits the saved flag opens the
 * folder directly and no wheels are built. Hints fall back to the folder tip once the code and the
 * newspaper have both been seen but the folder is still shut.
 */
using UnityEngine;

/// <summary>
/// A SpriteSlideshow in which only the shown sprite takes clicks. A left click goes forward, a
/// right click goes back, and m_winIndex is the index that counts as correct.
/// </summary>
class Scene05Scroller : SpriteSlideshow
{
	private int m_winIndex;
	private bool m_enabled = true;

	public Scene05Scroller(Sprite[] sprites, int winIndex) : base(sprites)
	{
		foreach (var spr in m_sprites)
		{
			spr.onMouseClick += Scroll;
			spr.onRightMouseClick += ScrollBack;
			// Every sprite starts out ignoring the mouse and only the current one is enabled
			// below. The HideSprite and ShowSprite overrides keep this in step as the slideshow
			// moves.
			spr.ignoreMouse = true;
		}

		m_sprites[m_index].ignoreMouse = false;
		m_winIndex = winIndex;
	}

	public bool isCorrect()
	{
		return (m_index == m_winIndex);
	}
	
	private void Scroll(MouseResponder spr)
	{
		// Once the folder opens the wheels are disabled, so further clicks neither play the sound
		// nor move them.
		if(!m_enabled) { return; }

		AudioSystem.PlaySound("05/combination_lock");
		ShowNext();
	}
	
	private void ScrollBack(MouseResponder spr)
	{
		if(!m_enabled) { return; }

		AudioSystem.PlaySound("05/combination_lock");
		ShowPrevious();
	}

	protected override void HideSprite(Sprite spr)
	{
		base.HideSprite(spr);
		spr.ignoreMouse = true;
	}

	protected override void ShowSprite(Sprite spr)
	{
		base.ShowSprite(spr);
		spr.ignoreMouse = false;
	}

	public bool enabled
	{
		set { m_enabled = value; }
		get { return m_enabled; }
	}
}

public class Scene_05_zoom_folder : ZoomScene
{

	[SerializeField]
	private GameObject m_open;
	
	[SerializeField]
	private Sprite m_openBg;

	[SerializeField]
	private Sprite m_ruler;

	private Scene05Scroller m_leftScroller;
	private Scene05Scroller m_midScroller;
	private Scene05Scroller m_rightScroller;

	[SerializeField]
	private Sprite L_0;

	[SerializeField]
	private Sprite L_1;

	[SerializeField]
	private Sprite L_4;

	[SerializeField]
	private Sprite L_7;

	[SerializeField]
	private Sprite L_Clubs;

	[SerializeField]
	private Sprite L_Diamonds;

	[SerializeField]
	private Sprite L_Hearts;

	[SerializeField]
	private Sprite M_2;

	[SerializeField]
	private Sprite M_4;

	[SerializeField]
	private Sprite M_6;

	[SerializeField]
	private Sprite M_8;

	[SerializeField]
	private Sprite M_Diamonds;

	[SerializeField]
	private Sprite M_Hearts;

	[SerializeField]
	private Sprite M_Spades;

	[SerializeField]
	private Sprite R_0;

	[SerializeField]
	private Sprite R_1;

	[SerializeField]
	private Sprite R_2;

	[SerializeField]
	private Sprite R_3;

	[SerializeField]
	private Sprite R_4;

	[SerializeField]
	private Sprite R_Clubs;

	[SerializeField]
	private Sprite R_Hearts;

	[SerializeField]
	private ActiveZone m_tipFolder;

	[SerializeField]
	private Sprite m_receipt;

	[SerializeField]
	private Sprite m_receiptBig;

	public override void Awake()
	{
		base.Awake();

		ShowTipOnClick(m_tipFolder, new string[] { "05_folder_zoom" });
	}

	public override void Start()
	{
		base.Start();

		if(GameState.Has("05_code_seen") && GameState.Has("05_zoom_newspaper_visited"))
		{
			m_tipFolder.Hide();

			if(!GameState.Has("05_folder_open"))
			{
				ShowTip("05_folder_code");
			}
		}

		if(GameState.Has("05_folder_open"))
		{
			OpenFolder();
		}
		else
		{
			// The winning indices select L_1 on the left wheel, M_Spades on the middle wheel and
			// R_3 on the right wheel.
			m_leftScroller = new Scene05Scroller(
				new Sprite[] { L_0, L_1, L_4, L_7, L_Clubs, L_Diamonds, L_Hearts }, 1);

			m_midScroller = new Scene05Scroller(
				new Sprite[] { M_2, M_4, M_6, M_8, M_Diamonds, M_Hearts, M_Spades }, 6);

			m_rightScroller = new Scene05Scroller(
				new Sprite[] { R_Clubs, R_Hearts, R_0, R_1, R_2, R_3, R_4 }, 5);
		}

		RecalcTasksFlag();
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);

		// When Start opened the folder from the saved flag, the scrollers were never built. This
		// flag check keeps those null scrollers from being touched.
		if(!GameState.Has("05_folder_open"))
		{
			if(m_leftScroller.isCorrect() && m_midScroller.isCorrect() && m_rightScroller.isCorrect())
			{
				// The flag is set at once so that later frames skip this block while the
				// one-second timer runs.
				GameState.Set("05_folder_open", true);

				m_leftScroller.enabled = false;
				m_midScroller.enabled = false;
				m_rightScroller.enabled = false;

				AddTimer(1.0f, delegate(Timer timer)
				{
					OpenFolder();
					m_openBg.FadeIn(1.0f);
					PlaySound("05/folder_open");
				});
			}
		}
	}

	private void OpenFolder()
	{
		// Both the live solve and the saved-flag path in Start come here to place the open folder
		// and add its tasks.
		m_open.transform.localPosition = new Vector3(0.0f, 0.0f, -600.0f);

		AddTriggerTask(m_receipt, delegate(Task task)
		{
			m_receipt.Hide();

			// On first completion a large postcard is shown and then flies into the diary. If the
			// task was already complete, the receipt is destroyed and the same page is added
			// directly.
			if(!task.complete)
			{
				// task is one time execution
				// replaced with image fly into diary
				ShowPostCard(m_receiptBig, delegate()
				{
					FlyToDiary(m_receiptBig, "story_page_7_receipt");
				});
			}
			else
			{
				Destroy(m_receipt.gameObject);
				Profiles.current.journal.AddPage("story_page_7_receipt");
			}
		});

		AddFindToolTask("05_ruler", m_ruler);
		RecalcTasksFlag();
	}

	public override Vector2? HintCandidate()
	{
		Vector2? hintCandidate = base.HintCandidate();

		// The base scene's hint candidates take priority. The folder tip is used only when none is
		// found and the code is known but not yet entered.
		if(!hintCandidate.HasValue)
		{
			if(GameState.Has("05_code_seen") && GameState.Has("05_zoom_newspaper_visited") && !GameState.Has("05_folder_open"))
			{
				hintCandidate = m_tipFolder.transform.position;
			}
		}

		return hintCandidate;
	}

	public override void OnToolFound(Task task)
	{
		base.OnToolFound(task);
		// Finding the ruler, the only find-tool task here, also disables the zoom.
		Disable();
	}
}
