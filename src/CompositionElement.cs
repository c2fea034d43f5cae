using UnityEngine;

/// <summary>
/// A sprite that is a part of a composition, moved by the Animator on its object. Its frames play
/// by autoPlaytype at FPS from the start of its life: the owning CompositionSequence drives them
/// with its time, and an element updating itself (manualUpdate off) runs them on its own clock
/// unless paused.
/// </summary>
public class CompositionElement : Sprite
{
	[SerializeField]
	protected ChangeType m_autoPlayType = ChangeType.None;
	[SerializeField]
	protected bool m_paused;

	float m_frameTime;

	/// <summary>
	/// Whether the owning sequence last found the element within its life time.
	/// </summary>
	internal bool m_alive = true;

	/// <summary>
	/// A new element with the texture at the resources path and an Animator.
	/// </summary>
	public static CompositionElement Create(string texturePath)
	{
		GameObject go = new GameObject(texturePath);
		CompositionElement element = go.AddComponent<CompositionElement>();
		element.Init(ShaderHelper.Find("Sprites/Normal"), Resources.Load(texturePath) as Texture);
		go.AddComponent<Animator>();
		return element;
	}

	public int framesCount
	{
		get { return m_framesCount; }
		set { m_framesCount = value; }
	}

	public float FPS
	{
		get { return m_fps; }
		set { m_fps = value; }
	}

	public ChangeType autoPlaytype
	{
		get { return m_autoPlayType; }
		set { m_autoPlayType = value; }
	}

	public bool paused
	{
		get { return m_paused; }
		set { m_paused = value; }
	}

	/// <summary>
	/// The Animator on the element's object, added when the scene gave it none.
	/// </summary>
	public Animator animator
	{
		get
		{
			Animator anim = GetComponent<Animator>();
			if (anim == null)
			{
				anim = gameObject.AddComponent<Animator>();
			}
			return anim;
		}
	}

	public override void DoUpdate(float timeDelta)
	{
		if (!m_paused)
		{
			m_frameTime += timeDelta;
			ShowFrameAt(m_frameTime);
		}
	}

	/// <summary>
	/// Shows the frame due the given time after the start of the element's life; with 60 frames at
	/// 30 FPS, StartToEnd shows frame 15 at 0.5 s and stays on frame 59 from 2 s on.
	/// </summary>
	public void ShowFrameAt(float time)
	{
		if (m_autoPlayType == ChangeType.None || m_framesCount < 2)
		{
			return;
		}

		int last = m_framesCount - 1;
		int n = Mathf.Max(Mathf.FloorToInt(time * m_fps), 0);
		switch (m_autoPlayType)
		{
			case ChangeType.StartToEnd:
				n = Mathf.Min(n, last);
				break;
			case ChangeType.StartToEndCycled:
				n %= m_framesCount;
				break;
			case ChangeType.EndToStart:
				n = last - Mathf.Min(n, last);
				break;
			case ChangeType.EndToStartCycled:
				n = last - n % m_framesCount;
				break;
			case ChangeType.PingPong:
				n = Mathf.Min(n, 2 * last);
				n = n > last ? 2 * last - n : n;
				break;
			case ChangeType.PingPongCycled:
				n %= 2 * last;
				n = n > last ? 2 * last - n : n;
				break;
		}
		frame = n;
	}
}
