/*
 * Two-button dialog whose OK and Cancel set a true or false result and close it, showing
 * Dialog.m_message when a text mesh exists.
 */
using UnityEngine;

public class YesNoDialog : RequestDialog<bool>
{

	public Button m_btnOk = null;
	public Button m_btnCancel = null;

	#region MonoBehaviour events
	public override void Start ()
	{
		base.Start ();
		m_btnOk.onMouseClick += delegate (MouseResponder ok) {
			result = true;
			Close();
		};
		m_btnCancel.onMouseClick += delegate (MouseResponder cancel) {
			result = false;
			Close();
		};
		if (m_textMesh != null)
		{
			m_textMesh.text = Dialog.m_message;
		}
	}
	#endregion

	/// <summary>
	/// Both buttons are disabled after the base close.
	/// </summary>
	protected override void Close() 
	{
		base.Close ();
		m_btnOk.Disable ();
		m_btnCancel.Disable ();
	}

}
