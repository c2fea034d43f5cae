/*
 * A horizontal slider whose value runs from 0 to 1 across range units of local x, dragged while
 * the mouse is held on the slider sprite. Changes from dragging or from the Value setter reach
 * onChange on the next enabled DoUpdate, which compares against the last reported value.
 */
using System;
using UnityEngine;

public class ScrollBar : MonoBehaviourEx
{
	public  Sprite bar;
	public  Sprite slider;
	public  Sprite progressScale;

	public  Action<ScrollBar> onChange = null;
	
	public  float range = 200;
	public  float roundToZeroFrom = 0.015f;

	// private fields
	private bool  m_isEnable = true;
	private float m_value = 0;

	private float m_progressScaleStartX = 0;

	private float m_prevValue = 0;
	private bool  m_isBind = false;

	public ScrollBar()
	{
	}

	public float Value
	{
		get { return m_value; }
		set
		{
			m_value = Mathf.Clamp01(value);
			UpdateSlider();
			RecalcProgressScale();
		}
	}

	public void Start()
	{
		slider.onMouseDown += (MouseResponder responder) =>
		{
			Bind();
		};

		slider.onMouseUp += (MouseResponder responder) =>
		{
			if(m_isBind)
				Unbind();
		};

		slider.onMouseLeave += (MouseResponder responder) =>
		{
			if(m_isBind)
				Unbind();
		};

		// Derives the starting value from where the slider sits: with range 200, a local x of -50
		// gives 50 / 200 = 0.25.
		float x = slider.transform.localPosition.x + range / 2f;
		m_value = Mathf.Clamp01(x / range);

		m_prevValue = m_value;

		if (progressScale != null)
		{
			m_progressScaleStartX = progressScale.transform.localPosition.x;
		}
	}

	public override void DoUpdate (float timeDelta)
	{
		if (m_isEnable == false)
			return;

		if (m_isBind)
		{
			// The slider follows the mouse only while the pointer lies strictly inside the bar's
			// extent around its world x; outside it keeps its last position.
			if (App.mousePosition.x < bar.transform.position.x + range / 2f)
			{
				if (App.mousePosition.x > bar.transform.position.x - range / 2f)
				{
					Vector3 sliderPos = slider.transform.position;
					slider.transform.position = new Vector3(App.mousePosition.x, sliderPos.y, sliderPos.z);

					float x = slider.transform.localPosition.x + range / 2f;
					m_value = Mathf.Clamp01(x / range);
					// Small values snap to zero: with range 200 and 0.015, a local x of -98 gives
					// 0.01 and becomes 0.
					if (m_value <= roundToZeroFrom)
						m_value = 0;

					RecalcProgressScale();
				}
			}
		}

		if (m_prevValue != m_value)
		{
			m_prevValue = m_value;

			if (onChange != null)
				onChange(this);
		}
	}

	private void UpdateSlider()
	{
		Vector3 sliderPos = slider.transform.localPosition;
		slider.transform.localPosition = new Vector3(m_value * range - range / 2f, sliderPos.y, sliderPos.z);
	}

	private void RecalcProgressScale()
	{
		if (progressScale == null) 
		{
			return;
		}

		// With range 200, a width of 100 and a value of 0.5, xScale is 1 and the scale is placed
		// at its start x plus 2.
		float xScale = (range / progressScale.width) * Value;
		progressScale.transform.localScale = new Vector3(xScale, 1, 1);

		Vector3 pos = progressScale.transform.localPosition;
		progressScale.transform.localPosition = new Vector3(m_progressScaleStartX + xScale * 2f, pos.y, pos.z);
	}

	private void Bind()
	{
		App.OverrideCursor (Cursor.Type.Hand);
		m_isBind = true;
	}

	private void Unbind()
	{
		App.OverrideCursor (null);
		m_isBind = false;
	}

	public void Enable()
	{
		m_isEnable = true;
	}

	public void Disable()
	{
		m_isEnable = false;
	}
}
