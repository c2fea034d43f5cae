/*
 * Shows a text popup, handing its text and callback through static fields. Show stores them and
 * loads the screen, and Start copies them into the new instance and clears them, so each pending
 * pair goes to the next window started. Closing disables input, pops the screen and then calls the
 * finish callback.
 */
using UnityEngine;
using System;

public class InfoWindowScreen : Screen
{
	public ColorPlane  m_fade;
	public Button      m_closeButton;
    public TextMesh    m_content;
	
	Action<InfoWindowScreen> onFinish;
	
	static string m_pendingText;
	static Action<InfoWindowScreen> m_pendingCallback;
	
	public override void Start()
	{
		base.Start();
		m_fade.onMouseClick += Close;
		m_closeButton.onMouseClick += Close;

		if( m_pendingText != null )
		{
            m_content.text = m_pendingText;
            // Wraps the words to a width of 460.
            m_content.AlignWords(460);
			m_pendingText = null;
		}

		if(m_pendingCallback != null)
		{
			onFinish += m_pendingCallback;
			m_pendingCallback = null;
		}
	}

	public void Close( MouseResponder closeZone  )
	{
		m_fade.ignoreMouse = true;
        m_closeButton.Disable();
		if( m_screenStack != null )
			m_screenStack.Pop( this );
		
		if(onFinish != null)
		{
			onFinish(this);
		}
	}
	
	public override void FadeIn()
	{
		base.FadeIn();
        m_content.FadeInOldWay(1.0f, 0.25f);
	}
	
	public override void FadeOut()
	{
		base.FadeOut();
        m_content.FadeOutOldWay(0.25f);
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


	public override void DoUpdate( float timeDelta )
	{
		base.DoUpdate( timeDelta );
		
		// esc
		if( Input.GetKeyDown(KeyCode.Escape) )
		{
			ScreenStack stack = m_screenStack;
			// Escape closes this window only when it is the top screen.
			if( stack != null && stack.Top() == this )
			{
				Close( null );
			}
		}
	}

    public static void Show(string text, Action<InfoWindowScreen> onFinishCallback = null)
	{
		m_pendingText = text;
		m_pendingCallback = onFinishCallback;
		App.LoadScreen("info_window");
	}
}
