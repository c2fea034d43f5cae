using UnityEngine;

/// <summary>
/// A puzzle won by clicking fast: each click (RopeClick) adds to m_progress, which drains away
/// between clicks; the subclass calls Victory once the progress passes powerLimit.
/// </summary>
public class ClickProgressMinigame : MinigameScene
{
	/// <summary>
	/// Progress added by one click and lost per second. It must drain: the fight falls back to
	/// lower clips and the swing has its own rate for dying down.
	/// </summary>
	private const float c_clickPower = 0.1f;
	private const float c_fallPerSecond = 0.1f;

	/// <summary>
	/// The progress, from 0 to 1, that wins: above the fight's last stage (3/4), below the peak of
	/// the swing's sine (1).
	/// </summary>
	[SerializeField]
	protected float powerLimit = 0.9f;
	[SerializeField]
	protected GameElement m_indicator;

	protected float m_progress;
	/// <summary>
	/// Time kept by the subclass's animation.
	/// </summary>
	protected float m_animTime;

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);

		if (m_victorious)
			return;

		m_progress = Mathf.Max(0f, m_progress - c_fallPerSecond * timeDelta);
	}

	protected void RopeClick(MouseResponder r)
	{
		if (m_victorious)
			return;

		m_progress = Mathf.Min(1f, m_progress + c_clickPower);
	}
}
