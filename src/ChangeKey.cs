using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Changes a value over time: after waiting, it goes through its keys in turn over the whole time,
/// following the ChangeType. StartToEnd and EndToStart run once, PingPong runs there and back
/// (each way taking the time), the Cycled types repeat for ever and None just sets the first key.
/// A change that is not cyclic calls onFinish when it ends and then removes this component.
/// It runs in DoUpdate, so it stops while frozen. Subclasses say what the value is.
/// </summary>
public class ChangeKey<T> : MonoBehaviourEx
{
	/// <summary>
	/// Called when a change that is not cyclic has ended.
	/// </summary>
	public Action onFinish;

	/// <summary>
	/// 0 keeps an even pace; above 0 (up to 1) each pass starts slower and ends faster, in the same
	/// time.
	/// </summary>
	public float m_Acceleration;

	List<T> m_keys;
	float m_wait;
	float m_time;
	ChangeType m_type;
	float m_elapsed;
	bool m_changing;

	protected virtual T Value { get; set; }

	/// <summary>
	/// Subclasses blend; the base keeps v0 until amount reaches 1.
	/// </summary>
	protected virtual T Interpolate(T v0, T v1, float amount)
	{
		return amount < 1 ? v0 : v1;
	}

	/// <summary>
	/// The key of the same kind that a new one replaces when it begins changing.
	/// </summary>
	protected virtual ChangeKey<T> GetPreviousKey()
	{
		return null;
	}

	public void Initialize(T from, T to, float wait, float time, ChangeType type)
	{
		Initialize(new List<T> { from, to }, wait, time, type);
	}

	public void Initialize(List<T> keys, float wait, float time, ChangeType type)
	{
		m_keys = keys;
		m_wait = wait;
		m_time = time;
		m_type = type;
		m_elapsed = 0;
		if (wait <= 0)
			Begin();
	}

	/// <summary>
	/// Removes the running key of the same kind, so this one wins (keys still waiting are left
	/// alone), and sets the start value.
	/// </summary>
	void Begin()
	{
		m_changing = true;
		ChangeKey<T> previous = GetPreviousKey();
		while (previous != null && previous != this && previous.m_changing)
		{
			DestroyImmediate(previous);
			previous = GetPreviousKey();
		}
		Value = ValueAt(0);
	}

	public override void DoUpdate(float timeDelta)
	{
		if (!m_changing)
		{
			m_wait -= timeDelta;
			if (m_wait > 0)
				return;
			timeDelta = -m_wait;
			Begin();
		}

		bool pingPong = m_type == ChangeType.PingPong || m_type == ChangeType.PingPongCycled;
		bool cyclic = m_type == ChangeType.StartToEndCycled || m_type == ChangeType.EndToStartCycled || m_type == ChangeType.PingPongCycled;
		float length = m_type == ChangeType.None ? 0 : pingPong ? 2 * m_time : m_time;

		m_elapsed += timeDelta;
		if (cyclic)
			m_elapsed %= length;
		bool done = !cyclic && m_elapsed >= length;

		Value = ValueAt(done ? length : m_elapsed);

		if (done)
		{
			if (onFinish != null)
				onFinish();
			DestroyImmediate(this);
		}
	}

	/// <summary>
	/// The value at the given time since the change began.
	/// </summary>
	T ValueAt(float t)
	{
		float pass = m_time > 0 ? t / m_time : 1;
		float pos;
		switch (m_type)
		{
			case ChangeType.StartToEnd:
			case ChangeType.StartToEndCycled:
				pos = Ease(pass);
				break;
			case ChangeType.EndToStart:
			case ChangeType.EndToStartCycled:
				pos = 1 - Ease(pass);
				break;
			case ChangeType.PingPong:
			case ChangeType.PingPongCycled:
				pos = pass <= 1 ? Ease(pass) : 1 - Ease(pass - 1);
				break;
			default:
				pos = 0;
				break;
		}

		float at = pos * (m_keys.Count - 1);
		int i = Mathf.Min((int)at, m_keys.Count - 2);
		return Interpolate(m_keys[i], m_keys[i + 1], at - i);
	}

	float Ease(float p)
	{
		return p + m_Acceleration * p * (p - 1);
	}
}
