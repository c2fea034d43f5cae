/*
 * Underwater scene linking back to the bridge, to the Hanoi minigame and to the skeleton zoom. On
 * Start it reads flags the minigame writes: 26_key_found_now hides the portal and grants the key
 * with its screen, and 26_mg_hanoj_complete keeps the open layer shown.
 */
using UnityEngine;

public class Scene_26_under_water : QuestScene
{
	[SerializeField] private ActiveZone m_portalMG;
	[SerializeField] private CompositionSequence m_animCrab;
	[SerializeField] private Sprite m_layerMgOpen;

	public override void Awake()
	{
		base.Awake();

		CreateLevelLink("portal_back", "25_bridge", Cursor.Type.MoveDown);
		CreateMGLink(m_portalMG, "26_mg_hanoj", Cursor.Type.Zoom);
		CreateZoomLink("zone_zoom_skeleton", "26_zoom_skeleton");

		m_animCrab.Stop();
		RestartRandomlyCycledAnim(m_animCrab);
		// Each finished crab run schedules the next through PlayAt, with a random value from 3 to
		// 8.
		m_animCrab.onFinish = RestartRandomlyCycledAnim;

		AudioSystem.StopMusic();
		AudioSystem.PlayInternoise("26/interNoise");

		ShowTipOnClick("zone_tip_skeleton", tip: "26_skeleton");
	}

	public override void Start()
	{
		base.Start();

		if (GameState.Has("26_key_found_now"))
		{
			m_portalMG.Hide();
			// SetIfNot gates the grant so the key and its screen are given once.
			if (GameState.SetIfNot("26_tool_found_for_key_showed", true))
			{
				Tools.Add("26_key");
				ToolFoundScreen.Show(Tools.Registered()["26_key"], delegate (ToolFoundScreen scr)
				{
					InventoryPanel.Reload();
				}, showDelay: 0.2f);
			}
		}

		if (!GameState.Has("26_mg_hanoj_complete"))
			m_layerMgOpen.Hide();
	}

	private void RestartRandomlyCycledAnim(CompositionSequence seq)
	{
		seq.PlayAt(Randomizer.Float(3f, 8f));
	}
}
