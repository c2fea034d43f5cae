/*
 * Radio zoom where three bolts come out with the screwdriver in a fixed order, each activating the
 * next zone; the cover then opens to reveal a light bulb. Fresh actions play a sound and an
 * animation and unlock the next zone after a 2 s timer. Restored tasks rewind the animations and
 * unlock at once. Taking the bulb disables the zoom.
 */
using UnityEngine;

public class Scene_31_zoom_radio : ZoomScene
{
	[SerializeField] private CompositionSequence m_animBolt1;
	[SerializeField] private CompositionSequence m_animBolt2;
	[SerializeField] private CompositionSequence m_animBolt3;
	
	[SerializeField] private ActiveZone m_zoneScrew1;
	[SerializeField] private ActiveZone m_zoneScrew2;
	[SerializeField] private ActiveZone m_zoneScrew3;
	[SerializeField] private ActiveZone m_zoneOpenRadio;
	
	[SerializeField] private Sprite m_layerRadioOpen;
	[SerializeField] private Sprite m_layerLightBulb;
	[SerializeField] private ActiveZone m_zoneTakeLightBulb;

	public override void Awake()
	{
		base.Awake();

		// Every bolt animation starts stopped and rewound, and only the first screw zone stays
		// usable.
		m_animBolt1.Stop();
		m_animBolt1.Rewind(false);
		m_zoneScrew2.Hide();
		
		m_animBolt2.Stop();
		m_animBolt2.Rewind(false);
		m_zoneScrew3.Hide();
		
		m_animBolt3.Stop();
		m_animBolt3.Rewind(false);

		m_layerRadioOpen.Hide();
		m_layerLightBulb.Hide();
		
		m_zoneOpenRadio.Hide();
		m_zoneTakeLightBulb.Hide();

		ShowTipOnClick(m_zoneScrew1, "31_radio_1", "31_radio_2");
		ShowTipOnClick(m_zoneScrew2, "31_radio_1", "31_radio_2");
		ShowTipOnClick(m_zoneScrew3, "31_radio_1", "31_radio_2");
	}

	public override void Start()
	{
		base.Start();

		// unscrew bolts
		AddApplyToolTask("24_screwdriver", m_zoneScrew1, task =>
		{
			m_zoneScrew1.Hide();
			// For a completed task, the bolt is set with Rewind(true) and the next screw is
			// enabled without delay.
			if (task.complete)
			{
				m_animBolt1.Rewind(true);
				m_zoneScrew2.Activate();
			}
			else
			{
				PlaySound("31/unscrew_bolt");
				m_animBolt1.Play();
				// The next screw becomes clickable only after 2 s, the span given to the bolt
				// animation.
				AddTimer(2f, t => m_zoneScrew2.Activate());
			}
		}, true);
		AddApplyToolTask("24_screwdriver", m_zoneScrew2, task =>
		{
			m_zoneScrew2.Hide();
			if (task.complete)
			{
				m_animBolt2.Rewind(true);
				m_zoneScrew3.Activate();
			}
			else
			{
				PlaySound("31/unscrew_bolt");
				m_animBolt2.Play();
				AddTimer(2f, t => m_zoneScrew3.Activate());
			}
		}, true);
		AddApplyToolTask("24_screwdriver", m_zoneScrew3, task =>
		{
			m_zoneScrew3.Hide();
			if (task.complete)
			{
				m_animBolt3.Rewind(true);
				m_zoneOpenRadio.Activate();
			}
			else
			{
				PlaySound("31/unscrew_bolt");
				m_animBolt3.Play();
				AddTimer(2f, t => m_zoneOpenRadio.Activate());
			}
		}, false);
		AddTriggerTask(m_zoneOpenRadio, task =>
		{
			m_zoneOpenRadio.Hide();
			OpenRadio(task.complete);
		});

		// take light bulb from radio
		AddFindToolTask("31_lamp", m_zoneTakeLightBulb, task =>
		{
			HideItemForTask(m_layerLightBulb, task);
			Disable();
		});
	}

	void OpenRadio(bool complete)
	{
		// The flag is set on both paths, so a restored opening records it too.
		GameState.Set("31_unscrew_radio");
		// A first opening drops the screwdriver and fades both layers in over 1 s; a restore shows
		// them at once.
		if (!complete)
		{
			InventoryPanel.instance.DropActiveTool(true);
			PlaySound("31/radio_open");

			m_layerRadioOpen.Show();
			m_layerRadioOpen.FadeIn(1f);
			
			m_layerLightBulb.Show();
			m_layerLightBulb.FadeIn(1f);

			m_zoneTakeLightBulb.Activate();
		}
		else
		{
			m_layerRadioOpen.Show();
			
			m_layerLightBulb.Show();
			m_zoneTakeLightBulb.Activate();
		}
	}
}
