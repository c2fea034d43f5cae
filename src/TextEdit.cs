/*
 * A single-line text field. A click on editField, or isFocusOnStart, gives it focus, marked by a
 * trailing caret, and while focused each frame's typed characters are added to or removed from
 * m_text and mirrored to textMesh. Return drops the focus, strips the caret and raises onFocusOut;
 * edits raise onTextChange unless the rendered text has grown too wide.
 */
using System;
using UnityEngine;

public class TextEdit : MonoBehaviourEx
{
	public  Sprite editField;
	public  TextMesh textMesh;
	public  float textMeshOffsetY = 0.0f;

    public  Action<TextEdit> onTextChange = null;
    public  Action<TextEdit> onFocusIn = null;
    public  Action<TextEdit> onFocusOut = null;
	public  float reserveRange = 40;
	public  bool  isFocusOnStart = true;
	public  int   maxLength = -1;

    public delegate bool SymbolValidatingDelegate(char symbol);
    public  SymbolValidatingDelegate SymbolValidating;

	private bool  m_isLockEntered = false;
	private bool  m_isFocused = false;
	
	private string m_text = "";
	
	public  Color m_textColor = Color.white;

    public  TextEdit()
	{
	}
	
	public bool IsFocused
	{
        get { return m_isFocused; }
	}
	
	public string Text
	{
		get
		{
			return m_text;
		}
		set
		{
			m_text = value;
			UpdateText();
		}
	}
	
	private void Start()
	{
		if (textMesh == null)
		{
			textMesh = CreateText("", "maiandra");
		}else
		{
            textMesh.transform.parent = transform;
            textMesh.transform.localPosition = new Vector3(0, textMeshOffsetY, -1);
			textMesh.anchor = TextAnchor.MiddleCenter;

			m_text = textMesh.text;
		}

        // sharedMaterial is shared by every renderer using that material, so this colour reaches
        // them too.
        textMesh.renderer.sharedMaterial.color = m_textColor;

        editField.onMouseClick += (MouseResponder responder) =>
		{ 
            if (!m_isFocused)
            {
            	m_isFocused = true;
                textMesh.text = m_text + "|";

                if (onFocusIn != null) onFocusIn(this);
            }
		};

		if(isFocusOnStart)
		{
            m_isFocused = true;
            textMesh.text += "|";
		}
	}

	public override void DoUpdate (float timeDelta)
	{
        if (!Input.GetKeyDown(KeyCode.Return))
        {
            if (m_isFocused)
            {
                string inputString = Input.inputString;
                foreach (char ch in inputString)
                {
                    // Backspace, code 8, passes even when SymbolValidating rejects it; other
                    // characters need the validator's approval when one is set.
                    if (SymbolValidating == null || (SymbolValidating(ch) || ch == 8))
                    {
                        if (ch == 8)
                        {
                            if (m_text.Length > 0)
                                m_text = m_text.Substring(0, m_text.Length - 1);
                        }
                        else
                        {
                            // Once the text is too wide, further characters are dropped but
                            // backspace still works, and each UpdateText re-checks the width.
                            if (!m_isLockEntered)
                            {
                                if (maxLength == -1 || m_text.Length < maxLength)
                                    m_text += ch;
                            }
                        }

                        UpdateText();
                    }
                }
            }

        }

		if(Input.GetKeyDown (KeyCode.Return) && m_isFocused)
		{
            // Only the displayed text loses its last character, the caret; m_text keeps what was
            // typed.
            textMesh.text = textMesh.text.Substring(0, textMesh.text.Length - 1);
			m_isFocused = false;

            if (onFocusOut != null) 
				onFocusOut(this);
			
			return;
		}

	}
	
	private TextMesh CreateText(string text, string fontName)
	{
		// The mesh is created at size 12 and parented to this field at the same offset used for an
		// assigned mesh.
		TextMesh tm = TextMeshExtensions.CreateTextMesh(text, fontName, 12, false, 0f, "");
		tm.transform.parent = transform;
        tm.transform.localPosition = new Vector3(0, textMeshOffsetY, -1);
		tm.renderer.sharedMaterial.color = m_textColor;
		
		return tm;
	}
	
	private void UpdateText()
	{
        // While focused the length before the update includes the caret, so more than 1 means
        // there was text to change. The caret is shown only while focused.
        int lastLength = textMesh.text.Length;
        textMesh.text = m_isFocused ? m_text + "|" : m_text;
        // With an editField width of 200 and reserveRange 40, input locks once the rendered text
        // is wider than 160, and onTextChange is then not raised.
        if (textMesh.renderer.bounds.size.x > editField.width - reserveRange)
		{
			m_isLockEntered = true;
		}
		else
        {
            m_isLockEntered = false;
            
            if (lastLength > 1 || m_text.Length > 0)
            {
                if (onTextChange != null)
                    onTextChange(this);
            }
        }
	}
}
