/*
 * Zoom scene in which the player readies a boat on a single click zone: bail water with the
 * 03_laddle tool three times, apply 28_resin once the water is gone, and insert 02_oar. Progress
 * is kept in GameState flags and in the 11_water_counter_ value. Start reads these to restore the
 * sprites, and the click handler updates them. When the resin, water and oar flags are all set,
 * ShowTipIsReady removes the goal, destroys the zone and reveals the forward portal. Start raises
 * the ambient noise by half, and OnDestroy restores the saved level.
 */
using UnityEngine;

public class Scene_11_zoom_boat : ZoomScene {
	[SerializeField] Sprite m_water1;
	[SerializeField] Sprite m_water2;
	[SerializeField] Sprite m_water3;
	[SerializeField] Sprite m_water4;
	[SerializeField] Sprite m_oar1;
	[SerializeField] Sprite m_boat_resined;
	[SerializeField] Sprite m_background;
	[SerializeField] ActiveZone m_portalForward;
	[SerializeField] ActiveZone m_zoneApplyItems;
	/// <summary>
	/// Holds the noise volume read in Start, before it is raised, so that OnDestroy can put it
	/// back.
	/// </summary>
	float m_NoiseVolume = 0;

	public override void Awake()
	{
		base.Awake();
		m_water2.Hide();
		m_water3.Hide();
		m_water4.Hide();
		m_oar1.Hide();
		m_boat_resined.Hide();

		// The forward link leads to the lighthouse street if it was visited, and to the intro
		// otherwise; it stays hidden until the boat is ready.
		CreateLevelLink(m_portalForward, GameState.Has("15_lighthouse_street_visited")? "15_lighthouse_street": "15_lighthouse_intro", Cursor.Type.MoveLeftUp);
        m_portalForward.Hide();
		m_background.PlayVideo(true);
	}

	public override void Start()
	{
		base.Start();

		// Example: a volume of 0.4 becomes 0.6, and 0.4 is kept for OnDestroy.
		m_NoiseVolume = AudioSystem.InternoiseVolume;
		AudioSystem.InternoiseVolume = m_NoiseVolume + m_NoiseVolume/2;

		// The goal is added only while the boat is not ready; ShowTipIsReady removes it.
		if (!GameState.Has("11_boat_ready")) {
			Profiles.current.journal.GoalsAdd("goals_page_11_1");		
		}

		//Water
		var water_counter = (float)GameState.Get("11_water_counter_", 0f);
		if (water_counter == 1)
		{
			m_water1.Hide();
			m_water2.Show();
		}
		else if (water_counter == 2)
		{
			m_water1.Hide();
			m_water2.Hide();
			m_water3.Show();
		}
		else if (water_counter == 3)
		{
			m_water1.Hide();
			m_water2.Hide();
			m_water3.Hide();
			m_water4.Show();
		}
		if (GameState.Has("11_resin_done"))
		{
			m_boat_resined.Show();
		}
		if (GameState.Has("11_oar_done"))
		{
			m_oar1.Show();
		}
		// The handler captures the local water_counter, so each increment persists across clicks
		// in this visit and is also written to GameState.
		m_zoneApplyItems.onMouseClick += delegate (MouseResponder responder) {

			if (InventoryPanel.instance.activeTool != null)
			{
				m_dontDropTool = true;
				var tool = InventoryPanel.instance.activeTool.name;
				if (tool == "03_laddle")
				{
					PlaySound("11/water_out", false);
					// Each ladle use shows the next water layer under a 1 s fade of the current
					// one. Counter 0 leads to layer 2 and counter 1 to layer 3. Counter 2 leads to
					// layer 4, sets 11_water_done, and places and drops the ladle.
					if (water_counter == 0)
					{
						m_water2.Show();
						m_water1.FadeOut(1f);
						m_water1.ignoreMouse = true;
						HideSparkle(m_water1);
					} else if (water_counter == 1)
					{
						m_water3.Show();
						m_water2.FadeOut(1f);
						m_water2.ignoreMouse = true; 
						HideSparkle(m_water2);
					} else if (water_counter == 2)
					{
						GameState.SetIfNot("11_water_done", true);
						m_water4.Show();
						m_water3.FadeOut(1f);
						m_water3.ignoreMouse = true;  
						HideSparkle(m_water3);
						InventoryPanel.instance.activeTool.state = Tool.State.PLACED;
						InventoryPanel.instance.DropActiveTool(false);
						ShowTip("11_boat_waterup_zoom");
					}
					// The pre-increment stores the new value; for example, 2 becomes 3, which
					// unlocks the resin branch.
					GameState.Set("11_water_counter_",  ++water_counter);
				}
				else if (tool == "28_resin")
				{
					// Resin is accepted only after three bailing steps. Otherwise it gets a tip
					// and DropActiveTool(true), without being marked PLACED.
					if (water_counter >= 3)
					{
						m_boat_resined.Show();
						PlaySound("11/remove_crack", false);

						// The gum tip points to the oar only while the oar is still missing.
						if (!GameState.Has("11_oar_done"))
						{
							ShowTip("11_boat_gum_zoom");
						}
						GameState.SetIfNot("11_resin_done", true);
						InventoryPanel.instance.activeTool.state = Tool.State.PLACED;
						InventoryPanel.instance.DropActiveTool(false);
						// Called after the resin flag is set, because it tests all three flags.
						ShowTipIsReady();
					}
					else
					{
						ShowTip("11_resin2water");
						InventoryPanel.instance.DropActiveTool(true);
					}


				}
				else if (tool == "02_oar")
				{
					m_oar1.Show();
					PlaySound("11/insert_oar", false);
					m_oar1.FadeIn(1f);
					GameState.SetIfNot("11_oar_done", true);
					ShowTipIsReady();
					InventoryPanel.instance.activeTool.state = Tool.State.PLACED;
					InventoryPanel.instance.DropActiveTool(false);
				}
				else if (tool == "06_dry_resin")
				{
					InventoryPanel.instance.DropActiveTool(true);
					ShowTip("11_apply_dry_resin");
				} 
				else
				{
					// Passing null skips the zone check in this class's OnWrongTool and goes
					// straight to the base behaviour.
					OnWrongTool(null);					
				}
			}
			else
			{
				// With no tool held, the tip follows progress: water still in the boat, with or
				// without the oar; water gone but no resin; or resin done but oar missing.
				if (water_counter < 3 && !GameState.Has("11_oar_done")) {
					ShowTip("11_boat_zoom");
				} else if (water_counter < 3 && GameState.Has("11_oar_done")) {
					ShowTip("11_boat_zoom_with_oar");
				} else if (water_counter >= 3 && !GameState.Has("11_resin_done")) {
					ShowTip("11_boat_waterup_zoom");
				}
				else if (!GameState.Has("11_oar_done"))
				{
					ShowTip("11_boat_gum_zoom");
				}
			}
		};
	}

	/// <summary>
	/// Called only after the resin and oar steps. The water step needs no call, because resin
	/// already requires all the water to be bailed.
	/// </summary>
	private void ShowTipIsReady()
	{
		if (GameState.Has("11_resin_done") && GameState.Has("11_water_done") && GameState.Has("11_oar_done"))
		{
			Profiles.current.journal.GoalsRemove("goals_page_11_1");
			ShowTip("11_boat_ready_zoom");
			// Destroying the zone ends all tool use here, and the forward portal becomes
			// reachable.
			Destroy(m_zoneApplyItems.gameObject);
			m_portalForward.Show();
			GameState.Set("11_boat_ready", true);
		}
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		AudioSystem.InternoiseVolume = m_NoiseVolume;
	}

	public override void OnWrongTool(ApplyToolTask task)
	{
		// The oar, ladle and resin used on m_zoneApplyItems are handled by the click handler, so
		// they return silently here. A null task goes straight to the base.
		if (task != null)
		{
			var activeTool = InventoryPanel.instance.activeTool.name;
			if (task.trigger == m_zoneApplyItems)
			{
				if (activeTool == "02_oar" || activeTool == "03_laddle" || activeTool == "28_resin")
				{
					return;
				}
			}
		}

		base.OnWrongTool(task);
	}

	public override Vector2? HintCandidate()
	{
		// If the base finds no hint, the zone is offered when the oar or ladle is alive, or when
		// the resin is alive and the water is done.
		var candidate = base.HintCandidate();
		var toolsInInventory = Tools.GetAllAliveNames();

		if (candidate == null)
		{
			if (toolsInInventory.Contains("02_oar") || toolsInInventory.Contains("03_laddle") ||
				(toolsInInventory.Contains("28_resin") && GameState.Has("11_water_done")))
			{
				candidate = m_zoneApplyItems.globalPos;
			}
		}

		return candidate;
	}
}
