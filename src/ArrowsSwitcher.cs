/*
 * Steps an index between 0 and itemsCount - 1 with a left and a right button, disabling whichever
 * button would step out of range. Clicks move the index by one and report it through onButtonLeft
 * or onButtonRight, then through onToggle with the old and new index. Setting currIndex or
 * itemsCount directly only refreshes the buttons and raises no callback.
 */
using System;
using UnityEngine;

public class ArrowsSwitcher : MonoBehaviourEx
{
	[SerializeField] private Button m_btnLeft = null;
	[SerializeField] private Button m_btnRight = null;

	[SerializeField] private int m_currIndex = 0;
	[SerializeField] private int m_itemsCount = 0;

    public  Action<int>  onButtonLeft  = null;
    public  Action<int>  onButtonRight = null;
	public  Action<int /* oldValue */, int /* newValue */>  onToggle = null;

	private bool m_isEnabled = true;
	private bool m_isShowed = true;
	public bool isEnabled
	{
		get { return m_isEnabled; }
	}

	public bool isShowed
	{
		get { return m_isShowed; }
	}

	public int currIndex
	{
		get { return m_currIndex; }
		set
		{
			// Clamped to the last item: with itemsCount 5, setting 7 stores 4 and disables the
			// right button.
			m_currIndex = Mathf.Clamp(value, 0, m_itemsCount - 1);
			UpdateBtnState();
		}
	}

	public int itemsCount 
	{
		get { return m_itemsCount; }
		set
		{
			// currIndex is not re-clamped here; only the buttons are re-evaluated against the new
			// count.
			m_itemsCount = value;
			UpdateBtnState();
		}
	}
	
	private void Start()
	{
		m_btnLeft.onMouseClick  += OnButtonLeft;
		m_btnRight.onMouseClick += OnButtonRight;

		UpdateBtnState ();
	}

	private void UpdateBtnState()
	{
		if (m_currIndex <= 0)
		{
			m_btnLeft.Disable ();
		}
		else
		{
			m_btnLeft.Enable ();
		}

		if (m_currIndex >= m_itemsCount - 1)
		{
			m_btnRight.Disable ();
		}
		else
		{
			m_btnRight.Enable ();
		}
	}
	
	private void OnButtonLeft(MouseResponder btn)
	{
		if (m_itemsCount > 0)
		{
			m_btnRight.Enable ();

			--m_currIndex;
			if (m_currIndex == 0)
			{
				m_btnLeft.Disable ();
			}

            if (onButtonLeft != null)
                onButtonLeft(m_currIndex);

			if(onToggle != null)
				onToggle(m_currIndex+1, m_currIndex);
		}
	}
	
	private void OnButtonRight(MouseResponder btn)
	{
		if (m_currIndex < m_itemsCount - 1)
		{
			m_btnLeft.Enable ();

			++m_currIndex;
			if (m_currIndex == m_itemsCount - 1)
			{
				m_btnRight.Disable ();
			}

            if (onButtonRight != null)
                onButtonRight(m_currIndex);

			if(onToggle != null)
				onToggle(m_currIndex-1, m_currIndex);
		}
	}

	/// <summary>
	/// Enable recomputes each button from the index rather than turning both on, so an arrow at a
	/// boundary stays disabled.
	/// </summary>
	public void Enable()
	{
		UpdateBtnState ();

		m_isEnabled = true;
	}

	public void Disable()
	{
		m_btnLeft.Disable ();
		m_btnRight.Disable ();

		m_isEnabled = false;
	}

	public void Show()
	{
		m_btnLeft.visible  = true;
		m_btnRight.visible = true;

		m_btnLeft.ignoreMouse  = false;
		m_btnRight.ignoreMouse = false;
		m_isShowed = true;
	}

	public void Hide()
	{
		m_btnLeft.visible  = false;
		m_btnRight.visible = false;

		m_btnLeft.ignoreMouse  = true;
		m_btnRight.ignoreMouse = true;
		m_isShowed = false;
	}
}
