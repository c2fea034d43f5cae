using UnityEngine;

/// <summary>
/// Key frames over time for the GameElement on the same object: its position (local x, y),
/// rotation angle, scale and opacity, each interpolated linearly between keys. Play runs the keys
/// on the animator's own clock; a CompositionSequence drives it instead through Animate with the
/// sequence's time. The life time is the span of the owner's time line in which the element is
/// shown.
/// </summary>
public class Animator : MonoBehaviourEx
{
	public enum Trace
	{
		Position = 0,
		Rotation = 1,
		Scale = 2,
		Opacity = 3
	}

	[SerializeField]
	AnimTraceVector2 m_position = new AnimTraceVector2();
	[SerializeField]
	AnimTraceFloat m_rotation = new AnimTraceFloat();
	[SerializeField]
	AnimTraceVector2 m_scale = new AnimTraceVector2();
	[SerializeField]
	AnimTraceFloat m_opacity = new AnimTraceFloat();

	[SerializeField]
	float m_lifeStart = 0;
	[SerializeField]
	float m_lifeEnd = float.MaxValue;

	float m_time;
	bool m_playing;
	GameElement m_element;

	/// <summary>
	/// Rotation and Opacity take float keys.
	/// </summary>
	public void SetKey(Trace trace, float time, float value)
	{
		(trace == Trace.Rotation ? m_rotation : m_opacity).AddKey(value, time);
	}

	/// <summary>
	/// Position and Scale take Vector2 keys.
	/// </summary>
	public void SetKey(Trace trace, float time, Vector2 value)
	{
		(trace == Trace.Position ? m_position : m_scale).AddKey(value, time);
	}

	public void Reserve(Trace trace, int count)
	{
		switch (trace)
		{
			case Trace.Position:
				m_position.Reserve(count);
				break;
			case Trace.Rotation:
				m_rotation.Reserve(count);
				break;
			case Trace.Scale:
				m_scale.Reserve(count);
				break;
			default:
				m_opacity.Reserve(count);
				break;
		}
	}

	public void SetLifeTime(float start, float end)
	{
		m_lifeStart = start;
		m_lifeEnd = end;
	}

	public void GetLifeTime(out float start, out float end)
	{
		start = m_lifeStart;
		end = m_lifeEnd;
	}

	/// <summary>
	/// Whether the time lies within the life time, both ends included.
	/// </summary>
	public bool IsAlive(float time)
	{
		return time >= m_lifeStart && time <= m_lifeEnd;
	}

	/// <summary>
	/// Runs the keys from time 0 on the animator's own clock; it stops after the last key.
	/// </summary>
	public void Play()
	{
		m_time = 0;
		m_playing = true;
		Animate(0);
	}

	public override void DoUpdate(float timeDelta)
	{
		if (!m_playing)
		{
			return;
		}

		m_time += timeDelta;
		Animate(m_time);

		if (m_time >= Mathf.Max(Mathf.Max(m_position.maxTime, m_rotation.maxTime), Mathf.Max(m_scale.maxTime, m_opacity.maxTime)))
		{
			m_playing = false;
		}
	}

	/// <summary>
	/// Sets the element to the keys' values at the time; a trace without keys leaves its value
	/// alone.
	/// </summary>
	public void Animate(float time)
	{
		if (m_element == null)
		{
			m_element = GetComponent<GameElement>();
		}

		m_position.SortIfNeeded();
		m_rotation.SortIfNeeded();
		m_scale.SortIfNeeded();
		m_opacity.SortIfNeeded();

		Vector2 v = Vector2.zero;
		float f = 0;
		if (m_position.Calculate(ref v, time))
		{
			m_element.pos = v;
		}
		if (m_rotation.Calculate(ref f, time))
		{
			m_element.angle = f;
		}
		if (m_scale.Calculate(ref v, time))
		{
			m_element.scale = v;
		}
		if (m_opacity.Calculate(ref f, time))
		{
			m_element.opacity = f;
		}
	}
}
