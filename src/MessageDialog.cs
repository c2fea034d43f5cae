using System;
using UnityEngine;

/// <summary>
/// Диалог в котором есть текст и только одна кнопка. Как правило просто в тексте сообщается
/// о результате или об ошибке, но никак не влияет на игровые значения.
/// </summary>
public class MessageDialog : Dialog
{
	public  Button m_btnOk;

    public MessageDialog() : base()
	{
	}

	private static Action<MessageDialog> m_onFinish = null;
    private static float m_fontSize = 0;
	/// <summary>
	/// Settings are kept in static fields until Start reads them, because LoadScreen creates the
	/// dialog later.
	/// </summary>
	public static void DoShow(string screenID, string message, Action<MessageDialog> onFinishCallback, float fontSize = 9)
	{
        m_fontSize = fontSize;
		m_message = message;
		m_onFinish = onFinishCallback;
		App.LoadScreen(screenID);
	}
	
	/// <summary>
	/// Uses the default font size of 9.
	/// </summary>
	public static void DoShow(string screenID, string message)
	{
		DoShow(screenID, message, null);
	}


	public override void Start()
	{
		base.Start ();

		m_btnOk.onMouseClick += (MouseResponder btnOk) => 
		{
			// The callback runs before the dialog closes.
			if(m_onFinish != null)
				m_onFinish(this);

			Close ();
		};
		
		if(m_textMesh != null)
		{
			m_textMesh.text = m_message;
            m_textMesh.characterSize = m_fontSize;
		}
	}

	protected override void Close()
	{
		base.Close ();
		// The button is disabled after closing so extra clicks cannot fire the callback again.
		m_btnOk.Disable ();
	}
}
