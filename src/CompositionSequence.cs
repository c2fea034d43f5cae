using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A timed composition of the CompositionElements under it. Its time drives each of them: the
/// element's Animator, its frames from the start of its life, and its visibility by its life
/// time. A nested sequence is driven as an element, and drives its own elements with its own time
/// (wrapped when cyclic); when the outer sequence ends, nested ones go on by themselves. A
/// sequence that no other one drives runs its own Animator with its time too.
/// It plays from the start unless stopped, once, or over and over when cyclic.
/// </summary>
public class CompositionSequence : CompositionElement
{
	[SerializeField]
	float m_duration;
	[SerializeField]
	bool m_cyclic;
	[SerializeField]
	bool m_destroysOnEnd;

	/// <summary>
	/// Called at the end of a play that is not cyclic.
	/// </summary>
	public Action<CompositionSequence> onFinish;

	float m_time;
	float m_delay;
	bool m_playing = true;
	bool m_visible = true;
	List<CompositionElement> m_elements;

	public static CompositionSequence Create()
	{
		return new GameObject("CompositionSequence").AddComponent<CompositionSequence>();
	}

	public override void Awake()
	{
		base.Awake();
		// Taken now, so the elements and nested sequences stop updating themselves before the
		// first frame.
		Collect();
	}

	public float duration
	{
		get { return m_duration; }
		set { m_duration = value; }
	}

	public bool cyclic
	{
		get { return m_cyclic; }
		set { m_cyclic = value; }
	}

	public bool destroysOnEnd
	{
		get { return m_destroysOnEnd; }
		set { m_destroysOnEnd = value; }
	}

	/// <summary>
	/// Hiding or showing the sequence does the same to its elements; an element out of its life
	/// time stays hidden.
	/// </summary>
	public override bool visible
	{
		get { return m_visible; }
		set
		{
			base.visible = value;
			m_visible = value;
			foreach (CompositionElement element in elements)
			{
				if (element != null)
				{
					element.visible = value && element.m_alive;
				}
			}
		}
	}

	/// <summary>
	/// Goes on after Pause; otherwise plays from the start.
	/// </summary>
	public void Play()
	{
		if (m_playing && m_paused)
		{
			m_paused = false;
			return;
		}
		PlayAt(0);
	}

	/// <summary>
	/// Plays from the start after the delay; the composition keeps its pose until then.
	/// </summary>
	public void PlayAt(float delay)
	{
		Collect();
		m_time = 0;
		m_delay = delay;
		m_playing = true;
		m_paused = false;
	}

	public void Pause()
	{
		m_paused = true;
	}

	/// <summary>
	/// Stops where it is; the next Play starts from the beginning.
	/// </summary>
	public void Stop()
	{
		m_playing = false;
	}

	/// <summary>
	/// Sets the composition to its start, or to its end when immediately; a play goes on.
	/// </summary>
	public void Rewind(bool immediately = false)
	{
		Apply(immediately ? m_duration : 0);
	}

	/// <summary>
	/// Sets the composition to the time; a play goes on from there.
	/// </summary>
	public void Rewind(float time)
	{
		Apply(time);
	}

	/// <summary>
	/// Takes the child-to-parent names, children first, and moves each child element under its
	/// parent element; both are looked up among the direct children, so children must go first.
	/// </summary>
	public void ResolveParentInfo(Dictionary<string, string> info)
	{
		foreach (KeyValuePair<string, string> pair in GenericExtensions.GetSortedInfo(info))
		{
			CompositionElement child = GetComponentInChild<CompositionElement>(pair.Key);
			CompositionElement parent = GetComponentInChild<CompositionElement>(pair.Value);
			child.AttachTo(parent.gameObject);
		}
	}

	public override void DoUpdate(float timeDelta)
	{
		if (!m_playing || m_paused)
		{
			return;
		}

		if (m_delay > 0)
		{
			m_delay -= timeDelta;
			return;
		}

		float time = m_time + timeDelta;
		if (time < m_duration)
		{
			Apply(time);
			return;
		}

		if (m_cyclic)
		{
			Apply(m_duration > 0 ? time % m_duration : 0);
			return;
		}

		Apply(m_duration);
		m_playing = false;

		foreach (CompositionElement element in elements)
		{
			CompositionSequence sequence = element as CompositionSequence;
			if (sequence != null)
			{
				sequence.manualUpdate = false;
				sequence.m_playing = true;
			}
		}

		if (onFinish != null)
		{
			onFinish(this);
		}

		if (m_destroysOnEnd)
		{
			Destroy();
		}
	}

	List<CompositionElement> elements
	{
		get
		{
			if (m_elements == null)
			{
				Collect();
			}
			return m_elements;
		}
	}

	/// <summary>
	/// Finds the elements under the sequence, not looking inside nested sequences, and takes over
	/// their updates and their Animators.
	/// </summary>
	void Collect()
	{
		m_elements = new List<CompositionElement>();
		Collect(transform);
	}

	void Collect(Transform parent)
	{
		foreach (Transform child in parent)
		{
			CompositionElement element = child.GetComponent<CompositionElement>();
			if (element != null)
			{
				element.manualUpdate = true;
				element.animator.manualUpdate = true;
				m_elements.Add(element);
				if (element is CompositionSequence)
				{
					continue;
				}
			}
			Collect(child);
		}
	}

	/// <summary>
	/// The time as a nested sequence sees it, from the start of its life in the outer one.
	/// </summary>
	void Seek(float time)
	{
		if (m_cyclic && m_duration > 0)
		{
			Apply(Mathf.Max(time, 0) % m_duration);
		}
		else
		{
			Apply(Mathf.Clamp(time, 0, m_duration));
		}
	}

	void Apply(float time)
	{
		m_time = time;

		// An Animator on manual update belongs to an outer sequence.
		if (!animator.manualUpdate)
		{
			animator.Animate(time);
			SetAlive(this, animator.IsAlive(time));
		}

		foreach (CompositionElement element in elements)
		{
			// Scenes destroy parts of their compositions.
			if (element == null)
			{
				continue;
			}

			Animator anim = element.animator;
			anim.Animate(time);
			SetAlive(element, anim.IsAlive(time));

			float start, end;
			anim.GetLifeTime(out start, out end);
			CompositionSequence sequence = element as CompositionSequence;
			if (sequence != null)
			{
				sequence.Seek(time - start);
			}
			else if (!element.paused)
			{
				element.ShowFrameAt(time - start);
			}
		}
	}

	/// <summary>
	/// Shows or hides the element only when it enters or leaves its life time, so the scene's own
	/// Show and Hide hold in between.
	/// </summary>
	void SetAlive(CompositionElement element, bool alive)
	{
		if (element.m_alive != alive)
		{
			element.m_alive = alive;
			element.visible = alive && (element == this || m_visible);
		}
	}
}
