/*
 * Fight minigame driven by m_progress. Each non-final animation calls DoStep when it ends, and
 * DoStep picks the next animation and sound from the current progress. Once progress exceeds
 * powerLimit, Victory plays the final animation and calls OnComplete after its duration.
 */
using UnityEngine;
public class Scene_109_mg_fight : ClickProgressMinigame {
	[SerializeField]
	CompositionSequence m_animIdle;
	[SerializeField]
	CompositionSequence m_animFirst;
	[SerializeField]
	CompositionSequence m_animSecond;
	[SerializeField]
	CompositionSequence m_animThird;
	[SerializeField]
	CompositionSequence m_animLast;

	AudioItem m_soundFirst;
	AudioItem m_soundSecond;
	AudioItem m_soundThird;
	AudioItem m_currentSound;

	CompositionSequence m_currentAnim;

	[SerializeField]
	ActiveZone m_zoneStick;

	public override void Awake ()
	{
		base.Awake ();

		m_returnLocationID = "109_cave";

		m_zoneStick.onMouseClick += RopeClick;
		AddAttractionStar (m_zoneStick);
	}

	public override void Start ()
	{
		base.Start ();

		m_soundFirst = audioHost.GetSoundItem ("CE/109/mg_ancient/first");
		m_soundSecond = audioHost.GetSoundItem ("CE/109/mg_ancient/second");
		m_soundThird = audioHost.GetSoundItem ("CE/109/mg_ancient/third");

		m_animFirst.Stop ();
		m_animFirst.Hide ();
		m_animSecond.Stop ();
		m_animSecond.Hide ();
		m_animThird.Stop ();
		m_animThird.Hide ();
		m_animLast.Stop ();
		m_animLast.Hide ();

		// Every animation except m_animLast loops back into DoStep, so the final one ends the
		// cycle.
		m_animIdle.onFinish = DoStep;
		m_animFirst.onFinish = DoStep;
		m_animSecond.onFinish = DoStep;
		m_animThird.onFinish = DoStep;
		m_currentAnim = m_animIdle;

		m_returnPortal.Hide ();

		PlaySound ("CE/109/mg_ancient/idle", true);
	}

	protected override void Victory ()
	{
		if(m_victorious) 
		{
			return;
		}
		base.Victory ();
		m_zoneStick.Hide();
		m_animLast.Show ();
		m_animLast.Play ();
		PlaySound("CE/109/mg_ancient/final");
		m_currentAnim.Hide ();
		Invoke ("OnComplete", m_animLast.duration);
	}

	CompositionSequence GetCurAnim ()
	{
		// The thresholds are 3/4, 2/4 and 1/5. For example, m_progress 0.6 picks the second
		// animation and sound, and 0.2 or less picks idle with no sound.
		if (m_progress > 3f / 4f)
		{
			m_currentSound = m_soundThird;
			return m_animThird;
		} else if (m_progress > 2f / 4f)
		{
			m_currentSound = m_soundSecond;
			return m_animSecond;
		} else if (m_progress > 1f / 5f)
		{
			m_currentSound = m_soundFirst;
			return m_animFirst;
		} 
		m_currentSound = null;
		return m_animIdle;
	}

	void DoStep (CompositionSequence seq)
	{
		// Stops the sound of the animation that just ended before the next one is chosen.
		if (m_currentSound != null)
		{
			m_currentSound.Stop ();
			m_currentSound = null;
		}
		if(m_progress > powerLimit)
		{
			Victory ();
			return;
		}
		m_currentAnim = GetCurAnim ();
		// Visibility is swapped only when the stage changes; otherwise the same animation replays.
		if (m_currentAnim != seq)
		{
			seq.Hide ();
			m_currentAnim.Show ();
		}
		m_currentAnim.Play();
		if (m_currentSound != null)
		{
			m_currentSound.Play ();
		}
	}
}
