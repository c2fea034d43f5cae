using UnityEngine;

/// <summary>
/// Универсальный класс диалога. Тексты для кнопок и сам тект задаются вне класса через DialogPanel
/// этот класс используется для дочерних классов.
/// </summary>
public abstract class Dialog : Screen
{
	public  ColorPlane m_fade;
	public  TextMesh   m_textMesh;

	/// <summary>
	/// Static, so only one pending message exists at a time; showing a second dialog overwrites it.
	/// </summary>
	protected static string m_message;

    protected Dialog()
	{
	}
	
	protected virtual void Close()
	{
		// The fade ignoring the mouse marks the dialog as already closing, so a second close call
		// does nothing.
		if( m_fade != null && m_fade.ignoreMouse )
			return;

		if (m_screenStack != null)
			m_screenStack.Pop (this);
		
		if(m_fade != null)
			m_fade.ignoreMouse = true;
	}

	public override void FadeIn()
	{
		base.FadeIn ();

		if(m_textMesh != null)
			m_textMesh.FadeInOldWay(1f, 0.25f);
	}

	public override void FadeOut()
	{
		base.FadeOut ();

		if(m_textMesh != null)
			m_textMesh.FadeOutOldWay(0.25f);
	}
}
