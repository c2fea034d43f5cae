/*
 * Shows paged help text from the "main_help" localization table. Left and right buttons step a
 * zero-based page index across m_pageCount pages, and the screen closes on the close button or
 * Escape. A page change cross-fades the text: it fades out, then a TimeBomb swaps the string and
 * fades it back in.
 */
using UnityEngine;

public class Help : Screen
{
	[SerializeField]
	private ColorPlane m_fade;
	[SerializeField]
	private Button m_btnClose;
	[SerializeField]
	private TextMesh   m_textMesh;
	[SerializeField]
	private Button m_btnLeft;
	[SerializeField]
	private Button m_btnRight;
	/// <summary>
	/// Set in the inspector; the pages map to IDs HELP_TEXT_1 through HELP_TEXT_ followed by
	/// m_pageCount.
	/// </summary>
	[SerializeField]
	private int m_pageCount = 1;
	
	private int m_pageIndex = 0;
	
	public override void Start()
	{
		base.Start();
		
		m_textMesh.text = GetText("HELP_TEXT_1");
		m_btnLeft.onMouseClick +=   delegate( MouseResponder responder ) { ScrollLeft();};
		m_btnRight.onMouseClick += 	delegate( MouseResponder responder ) { ScrollRight();};
		m_btnClose.onMouseClick += Close;

		if(m_pageIndex == 0)
			m_btnLeft.Disable();
		else if(m_pageIndex == m_pageCount-1)
			m_btnRight.Disable();
	}
	
	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);
		
		if(Input.GetKeyUp(KeyCode.Escape)) 
		{
			Close(null);
		}
	}
	
	void ScrollLeft()
	{
		if(m_pageIndex > 0) 
		{
			m_btnRight.Enable();
			m_pageIndex--;
			// The index is zero-based while the IDs are one-based, so index 2 loads "HELP_TEXT_3".
			FlipText("HELP_TEXT_" + (m_pageIndex+1));
			if(m_pageIndex == 0) m_btnLeft.Disable();
		}
	}
	void ScrollRight()
	{
		if(m_pageIndex < m_pageCount-1) 
		{
			m_btnLeft.Enable();
			m_pageIndex++;
			FlipText("HELP_TEXT_" + (m_pageIndex+1));
			if(m_pageIndex == m_pageCount-1) m_btnRight.Disable();
		}
	}
	
	void FlipText(string newTextID)
	{
		// Localized before the delay, so the closure only holds the final string.
		newTextID = GetText(newTextID);
        m_textMesh.FadeOutOldWay(0.25f);
		// The swap waits 0.25 seconds, the length of the fade-out, so the text changes while it is
		// faded.
		gameObject.AddComponent<TimeBomb>().Initialize(0.25f).OnTime +=()=>
		{
			m_textMesh.text =  newTextID;
	        m_textMesh.FadeInOldWay(1.0f, 0.25f);
		};
	}
	
	string GetText( string text )
	{
		return Localization.GetString( text, "main_help" );
	}
	
	void Close(MouseResponder responder)
	{
		// m_fade.ignoreMouse doubles as a closed flag. The first Close sets it, so a later Escape
		// or click returns here without popping twice.
		if( m_fade.ignoreMouse )
			return;

		if( m_screenStack != null )
		{
			m_screenStack.Pop( this );
		}
		
		m_fade.ignoreMouse = true;
        m_btnClose.Disable();
		m_btnLeft .Disable();
		m_btnRight.Disable();
	}
	
	public override void FadeIn()
	{
		base.FadeIn();
        m_textMesh.FadeInOldWay(1.0f, 0.25f);
	}
	
	public override void FadeOut()
	{
		base.FadeOut();
        m_textMesh.FadeOutOldWay(0.25f);
	}
}
