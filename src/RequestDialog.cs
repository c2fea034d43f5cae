using System;
using UnityEngine;

/// <summary>
/// Диалог в котором есть текст и две кнопки для выбора. Также как правило
/// в нём идёт ожидание ответа пользователя или же он задашт строковое значение
/// </summary>
public class RequestDialog<T> : Dialog
{
    /// <summary>
    /// Filled by subclasses before closing so the callback can read the answer.
    /// </summary>
    public T result = default(T);
    protected static Action<RequestDialog<T>> m_onFinish = null;

    public RequestDialog() : base()
	{
	}

    /// <summary>
    /// Stays set across later DoShow calls that do not pass userInfo.
    /// </summary>
    protected static object m_userInfo = null;

	protected override void Close()
	{
		// The callback runs once, before the base pops the dialog; a dialog already closing is
		// left as it is.
		if( m_fade != null && m_fade.ignoreMouse )
			return;

		if(m_onFinish != null)
			m_onFinish(this);	

		base.Close();	
    }

	public static void DoShow(string screenID, Action<RequestDialog<T>> onFinishCallback)
    {
        DoShow(screenID, onFinishCallback, null);
    }

    public static void DoShow(string screenID, Action<RequestDialog<T>> onFinishCallback, string message)
	{
		m_message = message;
		m_onFinish = onFinishCallback;
		App.LoadScreen(screenID);
    }

    public static void DoShow(string screenID, Action<RequestDialog<T>> onFinishCallback, string message, object userInfo)
    {
        m_userInfo = userInfo;
        DoShow(screenID, onFinishCallback, message);
    }
}
