using System;
using UnityEngine;

/// <summary>
/// Calls its callback when timeToFire runs down to 0. A cyclic timer (or one with repeats left) is
/// rearmed with its time before the callback runs, so the callback may set timeToFire itself; a
/// timer that is done removes itself. Like any behaviour, a disabled timer does not run.
/// </summary>
public class Timer : MonoBehaviourEx
{
	float m_time;
	float m_timeToFire;
	Action<Timer> m_callback;
	bool m_cyclic;
	int m_repeatCount;

	public void Init(float time, Action<Timer> callback, bool cyclic = false)
	{
		m_time = time;
		m_timeToFire = time;
		m_callback = callback;
		m_cyclic = cyclic;
		m_repeatCount = 1;
	}

	/// <summary>
	/// Fires repeatCount times, every time seconds.
	/// </summary>
	public void Init(float time, Action<Timer> callback, int repeatCount)
	{
		Init(time, callback, false);
		m_repeatCount = repeatCount;
	}

	/// <summary>
	/// The time left until the callback runs.
	/// </summary>
	public float timeToFire
	{
		get { return m_timeToFire; }
		set { m_timeToFire = value; }
	}

	public override void DoUpdate(float timeDelta)
	{
		m_timeToFire -= timeDelta;
		if (m_timeToFire > 0)
			return;

		if (!m_cyclic)
			m_repeatCount--;
		bool done = !m_cyclic && m_repeatCount <= 0;
		if (!done)
			m_timeToFire = m_time;

		if (m_callback != null)
			m_callback(this);

		if (done)
			DestroyImmediate(this);
	}
}
