/*
 * Wire close-up where tape is applied: 20_tape sets 25_wire_fixed, which the winch scene reads to
 * show its taped layer and choose its hint.
 */
using UnityEngine;

public class Scene_25_zoom_wire : ZoomScene
{
	[SerializeField] private Sprite m_layerTaped;
	[SerializeField] private ActiveZone m_zoneApplyTape;

	public override void Awake()
	{
		base.Awake();
		m_layerTaped.Hide();

		ShowTipOnClick(m_zoneApplyTape, tip: "25_need_tape");
	}

	public override void Start()
	{
		base.Start();

		PlaySound("25/zoom_wire", loop: true);

		AddApplyToolTask("20_tape", m_zoneApplyTape, delegate(Task task) 
		{ 
			// The sound and the bridge tip come only when task.complete is false.
			if (!task.complete)
			{
				PlaySound("25/apply_tape");

				Scene_25_bridge.TipReadyToDive();
			}

			GameState.Set("25_wire_fixed", true);

			// Stops the loop started in Start.
			StopSound("25/zoom_wire");
			m_zoneApplyTape.Hide();
			ShowItemForTask(m_layerTaped, task);
			DisableAt(1);
		});
	}

	public override void OnDestroy()
    {
		base.OnDestroy();
    }
}
