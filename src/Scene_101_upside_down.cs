/*
 * Runs a swing minigame where rope clicks raise m_progress, a displayed scale eases toward it, and
 * a sine oscillation scales and moves the swing root and rope every frame. A window tip zone gates
 * it: triggering that zone swaps the inventory panel for the minigame panel and activates the
 * rope. Victory comes once the eased scale and the rising sine both exceed powerLimit; it then
 * plays the window-hit animation and calls OnComplete after that animation's duration.
 */
using UnityEngine;

public class Scene_101_upside_down : ClickProgressMinigame
{
	const float baseRootOffset = 741f;
	const float posRootOffset = 191f;
	const float negRootOffset = 60f;

	const float horSwingAmplitude = 10f;

	[SerializeField]
	private CompositionSequence m_animSwing;
	[SerializeField]
	private CompositionSequence m_animHitWindow;
	[SerializeField]
	private ActiveZone m_zoneRope;
	[SerializeField]
	private ActiveZone m_zoneTipWindow;
	[SerializeField]
	private GameElement m_SwingRoot;
	[SerializeField]
	private GameElement m_layerRope;

	readonly Vector2 baseRootScale = new Vector2(7.736f, 7.736f);
	readonly Vector2 posRootScale = new Vector2(3.2f, 3.2f);
	readonly Vector2 negRootScale = new Vector2(1.94f, 1.94f);

	readonly Vector2 baseRopeScale = new Vector2(1.155f, 1.155f);
	readonly Vector2 posRopeScale = new Vector2(0.592f, 0.592f);
	readonly Vector2 negRopeScale = new Vector2(0.571f, 0.571f);

	float m_scale;
	float m_prevSin;
	AudioItem m_forceSound;

	public override void Awake()
	{
		// Outside the editor the ribbon is granted here; in the editor Start adds it instead, and
		// only while the window task is not complete.
		if (!Application.isEditor)
			Tools.Add("100_ribbon");

		base.Awake();

		m_returnLocationID = "114_window";

		AudioSystem.ContinueMusic();

		m_animHitWindow.Stop();
		m_animHitWindow.Hide();
		m_animSwing.Stop();

		m_zoneRope.onMouseClick += RopeClick;

		AddAttractionStar(m_zoneRope);

		Profiles.current.journal.AddPage("story_page_101");

		ShowTipOnClick(m_zoneTipWindow, "101_window");
		Profiles.current.journal.AddPage("story_page_101");
		Profiles.current.journal.GoalsAdd("goals_101_0");

		m_zoneRope.Hide();
		m_zoneTipWindow.Activate();
	}

	public override void Start()
	{
		base.Start();

		IngamePanel.Show();
		
		var windowTask = AddTriggerTask(m_zoneTipWindow, task =>
		{
			m_zoneTipWindow.Hide();
			m_zoneRope.Activate();
			GenericPanel<MinigamePanel>.Show();
			GenericPanel<InventoryPanel>.Hide();
			m_indicator.Show();
		});

		// The window has not been reached yet, so the scene starts in inventory mode with the
		// progress indicator hidden.
		if (!windowTask.complete)
		{
			GenericPanel<MinigamePanel>.Hide();
			GenericPanel<InventoryPanel>.Show();
			m_indicator.Hide();
			if (Application.isEditor)
			{
				Tools.Add("100_ribbon");
				InventoryPanel.Reload();
			}
		}
		m_returnPortal.Hide();
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);

		if (m_victorious)
			return;

		// Below, m_scale moves toward m_progress at 0.1 per second upward and 1/6 per second
		// downward.
		m_animTime += timeDelta;

		// Масштаб
		if (m_scale != m_progress)
			m_scale += m_scale < m_progress ? timeDelta / 10f : -timeDelta / 6f;
		
		// Колебание
		if (m_animTime > 4f)
			m_animTime -= 4f;
		// sin(t·π) has a 2 s period, so wrapping m_animTime at 4 s keeps two whole cycles; the
		// sideways sway uses t·π/2, one cycle per 4 s.
		float fixedSin = Mathf.Sin(m_animTime * Mathf.PI);
		// Victory needs both the eased scale and the sine above powerLimit while the sine is still
		// rising, that is, on an upswing.
		if (m_scale > powerLimit && fixedSin > powerLimit && fixedSin > m_prevSin )
		{
			Victory();
			return;
		}

		// The sway shrinks as the scale grows: at scale 0 it peaks at 2.5, and at 0.25 or more it
		// stops, leaving the last angle in place.
		if (m_scale < 0.25f)
			m_SwingRoot.angle = Mathf.Sin(m_animTime * Mathf.PI/2) * horSwingAmplitude * (0.25f - m_scale);

		// The force sound plays on each upward zero crossing of the sine, using the clip that
		// SaveForceSound chose on an earlier frame.
		if (fixedSin > 0 && m_prevSin <= 0 && m_forceSound != null)
			m_forceSound.Play();

		m_prevSin = fixedSin;
		// Example: sine 0.5 at scale 0.8 gives 0.4, so the root scale is 7.736 + 3.2·0.4 = 9.016
		// and y is 741 + 191·0.4 = 817.4; −0.4 uses the negative factors instead, giving 6.96 and
		// 717.
		fixedSin *= m_scale;

		if (fixedSin > 0)
		{
			m_SwingRoot.scale = baseRootScale + posRootScale * fixedSin;
			m_SwingRoot.y = baseRootOffset + posRootOffset * fixedSin;
			m_layerRope.scale = baseRopeScale + posRopeScale * fixedSin;
		}
		else
		{
			m_SwingRoot.scale = baseRootScale + negRootScale * fixedSin;
			m_SwingRoot.y = baseRootOffset + negRootOffset * fixedSin;
			m_layerRope.scale = baseRopeScale + negRopeScale * fixedSin;
		}

		SaveForceSound();
	}

	void SaveForceSound()
	{
		// Progress is stepped by 30: 0.1 gives 3 (force_1), 0.25 gives 7 (force_2), 0.4 gives 12
		// (force_3); a step of 15 or more keeps the previous clip.
		int  sound = (int)(m_progress * 30f);
		if (sound == 0)
			m_forceSound = null;
		else if (sound < 6)
			m_forceSound = audioHost.GetSoundItem("CE/101/force_1");
		else if (sound < 9)
			m_forceSound = audioHost.GetSoundItem("CE/101/force_2");
		else if (sound < 15)
			m_forceSound = audioHost.GetSoundItem("CE/101/force_3");
	}

	protected override void Victory()
	{
		if (m_victorious)
			return;

		base.Victory();

		m_zoneRope.Hide();
		m_animHitWindow.Show();
		m_animHitWindow.Play();
		PlaySound("CE/101/force_4");
		
		// Unity's Invoke calls OnComplete by name once the hit animation has had its full
		// duration.
		Invoke("OnComplete", m_animHitWindow.duration);
	}
	
	public override Vector2? HintCandidate()
	{
		// While the window tip zone is visible, hints point to it instead of to the base class
		// choice.
		if (m_zoneTipWindow.visible)
			return m_zoneTipWindow.pos;
		return base.HintCandidate();
	}
	
	public override void OnSkip()
	{
		if (m_victorious || m_complete)
			return;

		Victory();
	}
}
