/*
 * Runs the engine zoom as a chain of tasks. Two screwdriver bolts open the cover, which exposes
 * the plug and cord zones. Taking the plug enables the funnel zone, and the funnel enables the
 * fuel zone. Fuel plus cord finish the zoom. Awake hides every later zone and stops the
 * animations. Each task callback then either plays its step live or, when task.complete is already
 * true, jumps straight to the end state without sound. Game-state flags record each step, and the
 * fuel and cord callbacks read each other's flag to decide when to disable the zoom.
 */
using UnityEngine;

public class Scene_104_zoom_engine_cover : ZoomScene
{
	[SerializeField] Sprite m_layerCord;
	[SerializeField] CompositionSequence m_animTopBolt;
	[SerializeField] CompositionSequence m_animBottomBolt;
	[SerializeField] CompositionSequence m_animCoverOpen;
	[SerializeField] CompositionSequence m_animFillFuel;
	[SerializeField] CompositionSequence m_animFunnelInsert;
	[SerializeField] CompositionSequence m_animPlugOpen;

	[SerializeField] ActiveZone m_zoneApplyCord;
	[SerializeField] ActiveZone m_zoneTakePlug;
	[SerializeField] ActiveZone m_zoneApplyFunnel;
	[SerializeField] ActiveZone m_zoneApplyFuel;
	[SerializeField] ActiveZone m_zoneBolt1;
	[SerializeField] ActiveZone m_zoneBolt2;

	public override void Awake()
	{
		base.Awake();

		ShowTipOnClick(m_zoneApplyFunnel, "104_need_funnel");
		ShowTipOnClick(m_zoneBolt1, "104_need_screwdriver_1", "104_need_screwdriver_2");
		ShowTipOnClick(m_zoneBolt2, "104_need_screwdriver_1", "104_need_screwdriver_2");
		ShowTipOnClick(m_zoneApplyCord, "104_need_cord_1", "104_need_cord_2");
		ShowTipOnClick(m_zoneApplyFuel, "104_need_fuel");

		// Later zones start hidden. OpenCover, the plug callback and the funnel callback activate
		// them in turn, so no step is reachable before the one ahead of it.
		m_layerCord.Hide();

		m_zoneApplyCord.Hide();
		m_zoneApplyFunnel.Hide();
		m_zoneApplyFuel.Hide();
		m_zoneTakePlug.Hide();

		m_animTopBolt.Stop();
		m_animBottomBolt.Stop();
		m_animCoverOpen.Stop();
		m_animPlugOpen.Stop();
		m_animFunnelInsert.Stop();
		m_animFillFuel.Stop();
		// The fill animation is hidden as well as stopped, because the fuel callback hides the
		// funnel animation and shows this one in its place.
		m_animFillFuel.Hide();

		AddAttractionStar(m_zoneTakePlug);
	}

	/// <summary>
	/// Two cases get their own tip instead of the base handling: fuel on the funnel zone, and the
	/// empty canister on the fuel zone. Both drop the active tool and return before
	/// base.OnWrongTool runs.
	/// </summary>
	public override void OnWrongTool(ApplyToolTask task)
	{
		if (task.trigger == m_zoneApplyFunnel && InventoryPanel.instance.activeTool.name == "105_fuel")
		{
			InventoryPanel.instance.DropActiveTool(true);
			if (Randomizer.Bool())
				ShowTip("104_i_can_fail_1");
			else
				ShowTip("104_i_can_fail_2");
			return;
		}

		if (task.trigger == m_zoneApplyFuel && InventoryPanel.instance.activeTool.name == "104_empty_canister")
		{
			InventoryPanel.instance.DropActiveTool(true);
			ShowTip("104_need_full_canister");
			return;
		}

		base.OnWrongTool(task);
	}

	public override void Start()
	{
		base.Start();

		// The two bolt tasks are grouped under one composite, whose onComplete below opens the
		// cover.
		Task bolts = MakeCompositeTask
		(
			"open_cover",
			AddApplyToolTask
			(
				"106_screwdriver",
				m_zoneBolt1,
				(task) =>
				{
					m_zoneBolt1.Hide();

					// On restore the bolt object is destroyed rather than animated, and the zone
					// is hidden in both modes.
					if (task.complete)
						Destroy(m_animTopBolt.gameObject);
					else
					{
						PlaySound("CE/104/zoom_bolt");
						// Partial implementation
						// The user shouldn't be allowed to unscrew bolts
						// since we don't implement a back animation
						m_animTopBolt.Play();
					}
				},
				true
			),
			AddApplyToolTask
			(
				"106_screwdriver",
				m_zoneBolt2,
				(task) =>
				{
					m_zoneBolt2.Hide();

					if (task.complete)
						Destroy(m_animBottomBolt.gameObject);
					else
					{
						m_animBottomBolt.Play();
						PlaySound("CE/104/zoom_bolt");
					}
				},
				true
			)
		);

		bolts.onComplete = (task) =>
		{
			// The cover flag is set in both modes. On restore the cover opens at once. Live, the
			// tool is dropped and the cover animation and sound start after a 2 second timer.
			GameState.Set("104_engine_cover_open", true);

			if (task.complete)
			{
				OpenCover(true);
			}
			else
			{
				InventoryPanel.instance.DropActiveTool(true);

				AddTimer(2f, (t) =>
				{
					OpenCover(false);
					PlaySound("CE/104/zoom_remove_cover");
				});
			}
		};

		Task takePlug = AddTriggerTask
		(
			m_zoneTakePlug,
			(task) =>
			{
				m_zoneTakePlug.Hide();

				// Live, the funnel zone is activated only from the plug animation's onFinish. On
				// restore the plug object is destroyed and the zone is activated at once.
				if (!task.complete)
				{
					GameState.Set("104_plug_taked", true);
					PlaySound("CE/104/zoom_cap");
					m_animPlugOpen.Play();
					m_animPlugOpen.onFinish = (anim) =>
					{
						m_zoneApplyFunnel.Activate();
					};
				}
				else
				{
					Destroy(m_animPlugOpen.gameObject);
					m_zoneApplyFunnel.Activate();
				}
			}
		);

		Task insertFunnel = AddApplyToolTask
		(
			"108_funnel",
			m_zoneApplyFunnel,
			(task) =>
			{
				m_zoneApplyFunnel.Hide();

				// Live, the fuel zone waits for the insert animation to finish. On restore the
				// animation is rewound rather than destroyed and the zone is activated at once.
				// The object must survive because the fuel callback hides it later.
				if (!task.complete)
				{
					GameState.Set("104_funnel_placed", true);
					PlaySound("CE/104/zoom_bailer");
					m_animFunnelInsert.Play();
					m_animFunnelInsert.onFinish = (anim) =>
					{
						m_zoneApplyFuel.Activate();
					};
				}
				else
				{
					m_animFunnelInsert.Rewind();
					m_zoneApplyFuel.Activate();
				}
			}
		);

		// Fuel and cord can be applied in either order. Each callback sets its own flag and checks
		// the other's, so whichever comes last schedules DisableAt. For example, cord first sets
		// 104_starter_ready, and later fuel disables after the fill animation's duration. With
		// fuel first, the cord later sees 104_fuel_ready and disables after 1 second.
		Task applyFuel = MakeCompositeTask
		(
			"done_with_this_fkin_zoom",
			AddApplyToolTask
			(
				"105_fuel",
				m_zoneApplyFuel,
				(task) =>
				{
					m_zoneApplyFuel.Hide();
					GameState.Set("104_fuel_ready", true);
					m_animFunnelInsert.Hide();
					m_animFillFuel.Show();

					if (!task.complete)
					{
						PlaySound("CE/104/zoom_fuel");
						m_animFillFuel.Play();

						if (GameState.Has("104_starter_ready"))
							DisableAt(m_animFillFuel.duration);
					}
					else
						m_animFillFuel.Rewind();
				}
			),
			AddApplyToolTask
			(
				"113_cord",
				m_zoneApplyCord,
				(task) =>
				{
					m_zoneApplyCord.Hide();
					ShowItemForTask(m_layerCord, task);
					GameState.Set("104_starter_ready", true);

					if (!task.complete && GameState.Has("104_fuel_ready"))
						DisableAt(1f);
				}
			)
		);

		// On restore, with both steps already complete, the zoom is disabled at once instead of
		// through DisableAt.
		applyFuel.onComplete = (task) =>
		{
			if (task.complete)
				Disable();
		};

		RecalcTasksFlag();
	}

	/// <summary>
	/// Shared by both modes of the bolts composite. It activates the cord and plug zones, then
	/// plays the cover animation live or destroys it on restore.
	/// </summary>
	void OpenCover(bool complete)
	{
		m_zoneApplyCord.Activate();
		m_zoneTakePlug.Activate();

		if (!complete)
			m_animCoverOpen.Play();
		else
			Destroy(m_animCoverOpen.gameObject);
	}
}
