/*
 * Turns pointer calls into per-object events. A caller invokes MouseEntered, MouseLeft, MouseMoved
 * and the button down and up methods, and this class tracks hover and press state, raises the
 * matching callbacks, plays configured sounds and keeps the application cursor stack balanced. A
 * click is not reported by the caller but derived on release, when the press began on this object
 * and the pointer is still over it. Subclasses can override each step and HitTest.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
	
public class MouseResponder : MonoBehaviourEx
{
	#region сообщения
	#region обработчики и делегаты
	/// <summary>
	/// Each callback property reads and writes a protected field, so subclasses can raise the same
	/// delegate directly.
	/// </summary>
	public  Action<MouseResponder> onMouseEnter
	{
		get { return m_onMouseEnter; }
		set	{ m_onMouseEnter = value; }
	}
	
	public  Action<MouseResponder> onMouseLeave
	{
		get { return m_onMouseLeave; }
		set { m_onMouseLeave = value; }
	}
	
	public  Action<MouseResponder> onMouseDown
	{
		get { return m_onLeftMouseDown; }
		set { m_onLeftMouseDown = value; }
	}
	
	public  Action<MouseResponder> onMouseUp
	{
		get { return m_onLeftMouseUp; }
		set { m_onLeftMouseUp = value; }
	}
	
	public  Action<MouseResponder> onMouseClick
	{
		get { return m_onLeftMouseClick; }
		set { m_onLeftMouseClick = value; }
	}
	
	
    public  Action<MouseResponder> onRightMouseDown
	{
		get { return m_onRightMouseDown; }
		set	{ m_onRightMouseDown = value; }
	}
	
	public  Action<MouseResponder> onRightMouseUp
	{
		get { return m_onRightMouseUp; }
		set { m_onRightMouseUp = value; }
	}
	
	public  Action<MouseResponder> onRightMouseClick
	{
		get { return m_onRightMouseClick; }
		set { m_onRightMouseClick = value; }
	}
	#endregion
	
	#region отправка сообщений левая кнопка
	public virtual void MouseEntered(Vector2 mp)
	{
		m_mouseOver = true;

		// Pushes only a real cursor, matching the pop in MouseLeft and the swap in the cursor
		// setter.
		if (m_cursor != Cursor.Type.None)
			App.PushCursor (m_cursor);

        if (MouseEnterSound != "")
            AudioSystem.PlaySound(MouseEnterSound, false);

		if (m_onMouseEnter != null)
			m_onMouseEnter(this);
	}
	
	public virtual void MouseLeft(Vector2 mp)
	{
		// Leaving clears both press flags, so a button released outside the object produces no
		// click.
		m_mouseOver = false;
		m_mouseDown = false;
		m_rightMouseDown = false;

		if (m_cursor != Cursor.Type.None)
			App.PopCursor ();
	
		// The leave sound plays only when a leave handler is set, unlike the up and click sounds.
		if (m_onMouseLeave != null)
        {
            if (MouseLeaveSound != "")
                AudioSystem.PlaySound(MouseLeaveSound, false);

			m_onMouseLeave(this);
        }
	}

	public virtual void MouseMoved(Vector2 mp)
	{
	}
	
	public virtual void LeftMouseDown(Vector2 mp)
	{	
		m_mouseDown = true;
		
		if (m_onLeftMouseDown != null)
        {
            if (MouseDownSound != "")
                AudioSystem.PlaySound(MouseDownSound, false);

			m_onLeftMouseDown(this);
        }
	}
	
	public virtual void LeftMouseUp(Vector2 mp)
	{
        if (MouseUpSound != "")
            AudioSystem.PlaySound(MouseUpSound, false);

		if (m_onLeftMouseUp != null)
			m_onLeftMouseUp(this);
		
		// The click needs both the press on this object and the pointer still over it; the up
		// callback has already run, and m_mouseDown is cleared afterwards.
		if(m_mouseDown && m_mouseOver)
			LeftMouseClick(mp);
		
		m_mouseDown = false;
	}
	
	public virtual void LeftMouseClick(Vector2 mp)
	{
		if (m_onLeftMouseClick != null)
			m_onLeftMouseClick(this);

        if (MouseClickSound != "")
            AudioSystem.PlaySound(MouseClickSound, false);    
	}
	#endregion
	
	#region отправка сообщений правая кнопка
	public virtual void RightMouseDown(Vector2 mp)
	{
		m_rightMouseDown = true;
		
		if (m_onRightMouseDown != null)
			m_onRightMouseDown(this);
	}
	
	public virtual void RightMouseUp(Vector2 mp)
	{
		if (m_onRightMouseUp != null)
			m_onRightMouseUp(this);
		
		// Right click follows the same rule but goes straight to the callback, with no overridable
		// click method and no sound.
		if(m_rightMouseDown && m_mouseOver)
			if (m_onRightMouseClick != null)
				m_onRightMouseClick(this);
		
		m_rightMouseDown = false;
	}
	#endregion

	#endregion
	
    public string MouseEnterSound = "";
    public string MouseLeaveSound = "";
    public string MouseDownSound = "";
    public string MouseUpSound = "";
    public string MouseClickSound = "";

	
	/// <summary>
	/// The default accepts every hit; subclasses narrow it, as ActiveZone rejects hits while
	/// hidden.
	/// </summary>
	public virtual bool HitTest(RaycastHit hit)
	{
		return true;
	}
	
	#region  protected fields
	public  bool m_ignoreMouse;

	protected  bool m_mouseOver = false;
	protected  bool m_mouseDown = false;
	protected  bool m_rightMouseDown = false;
	
	public  Cursor.Type m_cursor;
	
	protected  Action<MouseResponder> m_onMouseEnter;
	protected  Action<MouseResponder> m_onMouseLeave;

	protected  Action<MouseResponder> m_onLeftMouseDown;
	protected  Action<MouseResponder> m_onLeftMouseUp;
	protected  Action<MouseResponder> m_onLeftMouseClick;

	protected  Action<MouseResponder> m_onRightMouseDown;
	protected  Action<MouseResponder> m_onRightMouseUp;
	protected  Action<MouseResponder> m_onRightMouseClick;
	
	/// <summary>
	/// Created empty for each instance and never replaced, so callers can add keys to it; HOPortal
	/// reads its levelID entry from here.
	/// </summary>
	private Dictionary<string, object> m_userInfo = new Dictionary<string, object>();
	#endregion
	
	
	#region public fields
	public  bool ignoreMouse
	{
		get { return m_ignoreMouse; }
		set {
			m_ignoreMouse = value;
		}
	}
	
	public  Cursor.Type cursor
	{
		get { return m_cursor; }
		set
		{
			// Under the pointer the old cursor comes off the stack and the new one goes on, so
			// Leave pops what Enter pushed.
			if (m_mouseOver && m_cursor != Cursor.Type.None)
				App.PopCursor ();
			m_cursor = value;
			if (m_mouseOver && m_cursor != Cursor.Type.None)
				App.PushCursor (m_cursor);
		}
	}

	public Dictionary<string, object> userInfo
	{
		get { return m_userInfo; }
	}
	
	public bool mouseOver
    {
		get { return m_mouseOver; }
    }
	#endregion
}
