/*
 * A toggle built from two sprites: clicking box flips the value, shows or hides check and raises
 * onChange, but only while enabled. Setting Value updates check without raising onChange.
 */
using System;
using UnityEngine;

public class CheckBox : MonoBehaviourEx
{
	public  Sprite box;
	public  Sprite check;

	public  Action<CheckBox> onChange = null;
	
	private bool m_isEnabled = true;
	private bool m_value = false;

	public  CheckBox()
	{
	}

	public bool Value
	{
		get { return m_value; }
		set
		{
			m_value = value;
			check.visible = value;
			// Keeps the check sprite out of mouse handling whenever it is shown.
			check.ignoreMouse = true;
		}
	}

	public void Enable()
	{
		m_isEnabled = true;
	}

	public void Disable()
	{
		m_isEnabled = false;
	}
	
	
	private void Start()
	{
        check.visible = m_value;
		check.ignoreMouse = true;
		
		box.onMouseClick += (MouseResponder responder) => 
		{
			if (m_isEnabled)
			{ 
				m_value = !m_value;
                check.visible     = m_value;
				check.ignoreMouse = true;

                if (onChange != null)
                    onChange(this);
			}
		};
		
	}
}
