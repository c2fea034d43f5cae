/*
 * Shows a screen announcing a found tool. The static Show overloads store the tool and callback in
 * static pending fields and load the screen, optionally after a delay. Start then consumes those
 * fields: Init builds the tool sprite and texts, and the callback joins onFinish. Close pops the
 * screen, calls onFinish, and animates the sprite away before destroying it.
 */
using System;
using UnityEngine;

public class ToolFoundScreen : Screen
{
	public Action<ToolFoundScreen> onFinish;
	
	public ColorPlane m_fade;
	public TextMesh m_title;
	public TextMesh m_yhvf;
	public TextMesh m_toolNameTitle;
	public Button m_closeButton;
	
	private Sprite m_toolImage;
	
	/// <summary>
	/// Only one request can be pending, so a second Show before Start runs overwrites the first.
	/// </summary>
	private static Tool m_pendingTool;
	private static Action<ToolFoundScreen> m_pendingCallback;
	
	/// <summary>
	/// Negative means no delay; DoShow resets it after use, so a delay applies to one show only.
	/// </summary>
	private static float m_showDelay = -1.0f;
	
	public override void Start()
	{
		base.Start();
		
		m_fade.onMouseClick += Close;
		m_closeButton.onMouseClick += Close;

		if (m_pendingTool != null)
		{
			Init(m_pendingTool);
			// Cleared after use so later instances do not reuse a stale tool or callback.
			m_pendingTool = null;
		}

		if (m_pendingCallback != null)
		{
			onFinish += m_pendingCallback;
			m_pendingCallback = null;
		}

		PlaySound("common/tool_found", false);
	}
	
	private static void DoShow(Tool tool, Action<ToolFoundScreen> onFinishCallback)
	{
		m_pendingTool = tool;
		m_pendingCallback = onFinishCallback;
		
		if (m_showDelay > 0)
		{
			App.LoadScreen("tool_found_screen", m_showDelay);
			m_showDelay = -1;
		}
		else
		{
			App.LoadScreen("tool_found_screen");
		}
	}
	
	private void Init(Tool tool)
	{
		m_toolNameTitle.text = tool.localizedName;

		GameObject toolIcon = new GameObject("toolIcon");
		toolIcon.transform.parent = transform;

		m_toolImage = toolIcon.AddComponent<Sprite>();

		Texture texture = tool.image;
		if (texture != null)
			m_toolImage.hotSpot = new Vector2(texture.width / 2, texture.height / 2);
		m_toolImage.Init(null, texture);
		m_toolImage.transform.localPosition = new Vector3(512.0f, 425.0f, -150.0f);

		// Limits the height to 160 units: a 320-tall texture is scaled by 0.5 on both axes, and
		// smaller ones are not enlarged.
		if (texture != null && texture.height > 160)
		{
			m_toolImage.transform.localScale = new Vector3(160.0f / texture.height, 160.0f / texture.height, 1);
		}

		var title = this.GetObject<TextMesh>("title", false);
		title.text = Localization.GetString("well_done");

		var yhvf = this.GetObject<TextMesh>("yhvf", false);
		yhvf.text = Localization.GetString("found_tool");
	}
	
	public void Close(MouseResponder closeZone)
	{
		m_toolImage.Detach();
		// Blocks both click sources so Close cannot run twice.
		m_fade.ignoreMouse = true;
		m_closeButton.Disable();

		if (m_screenStack != null)
		{
			m_screenStack.Pop(this);
		}

		if (onFinish != null)
		{
			onFinish(this);
		}
		
		// The move and shrink both take 0.5 s, and the timer at twice that destroys the sprite
		// once they have finished.
		const float delay = 0.5f;

		var changer = m_toolImage.gameObject.AddComponent<LocalPositionChanger>();
		changer.Change(new Vector3(512, 0, -5000), 0, delay, ChangeType.StartToEnd);

		var scaleChanger = m_toolImage.gameObject.AddComponent<ScaleChanger>();
		scaleChanger.Change(new Vector3(0.2f, 0.2f, 1), 0, delay, ChangeType.StartToEnd);
		
		var removeTimer = m_toolImage.gameObject.AddComponent<Timer>();
		removeTimer.Init(delay * 2, timer => 
		{
			UnityEngine.Object.Destroy(m_toolImage.gameObject);
		}, false);
	}
	
	public override bool freezesStackOnPush { get { return false; } }

	public override void FadeIn()
	{
		base.FadeIn();
		
		m_title.FadeInOldWay(1.0f, 0.25f);
		m_yhvf.FadeInOldWay(1.0f, 0.25f);
		m_toolNameTitle.FadeInOldWay(1.0f, 0.25f);
	}
	
	public override void FadeOut()
	{
		base.FadeOut();
		
		m_title.FadeOutOldWay(0.25f);
		m_yhvf.FadeOutOldWay(0.25f);
		m_toolNameTitle.FadeOutOldWay(0.25f);
	}

    public override void OnResignTop()
    {
        FadeOut();
        base.OnResignTop();
    }

    public override void OnBecameTop()
    {
        FadeIn();
        base.OnBecameTop();
    }

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);

		// Escape opens the in-game menu only while this screen is on top of the stack.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			ScreenStack ss = m_screenStack;
			if (ss != null && ss.Top() == this)
			{
				IngameMenuScreen.DoShow();
			}
		}
	}

	public static void Show(Tool tool, Action<ToolFoundScreen> onFinishCallback = null)
	{
		DoShow(tool, onFinishCallback);
	}

	public static void Show(Tool tool, Action<ToolFoundScreen> onFinishCallback, float showDelay)
	{
		// Stored before DoShow, which reads it and then resets it.
		m_showDelay = showDelay;
		DoShow(tool, onFinishCallback);
	}
}
