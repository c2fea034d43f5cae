/*
 * Sets up the downstairs location: level, hidden-object and zoom links, plus a ladder the player
 * drags into place to reach the window zoom. Awake registers tools against the chest and floor
 * zooms through RegisterClosesApplyTool, with some registrations depending on game-state flags.
 * OnZoomClose repeats the flag-dependent chest registrations, since a zoom can change those flags.
 * ValidateLayers swaps the chest zoom for the left portal and passage layer once the passage is
 * open. HintCandidate adds a floor hint while the sack puzzle is unfinished.
 */
using UnityEngine;

public class Scene_105_downstairs : QuestScene
{
	[SerializeField] HOPortal m_portalHO;
	[SerializeField] Sprite m_layerLadderLeft;
	[SerializeField] Sprite m_layerLadderRight;
	[SerializeField] Sprite m_layerPassage;
	[SerializeField] ActiveZone m_zoneZoomWindow;
	[SerializeField] ActiveZone m_zoneZoomFloor;
	[SerializeField] ActiveZone m_zoneZoomChest;
	[SerializeField] ActiveZone m_zoneTipWindow;
	[SerializeField] ActiveZone m_zoneTakeLadder;
	[SerializeField] ActiveZone m_zoneApplyLadder;
	[SerializeField] ActiveZone m_portalLeft;

	public override void Awake()
	{
		base.Awake();

		RegisterClosesApplyTool("104_tap", m_zoneZoomChest);
		RegisterClosesApplyTool("104_empty_canister", m_zoneZoomChest);
		// The hose is registered for the chest zoom only once the tap flag is set.
		if (GameState.Has("105_tap_insert"))
			RegisterClosesApplyTool("102_hose", m_zoneZoomChest);

		RegisterClosesApplyTool("107_empty_sack", m_zoneZoomFloor);
		RegisterClosesApplyTool("103_brick", m_zoneZoomFloor);
		RegisterClosesApplyTool("102_cannonball", m_zoneZoomFloor);

		// The crowbar is registered once it can be applied, then removed again after the passage
		// opens. It therefore stays registered only between those two flags.
		if (GameState.Has("105_can_apply_crowbar"))
		{
			RegisterClosesApplyTool("105_crowbar", m_zoneZoomChest);

			if (GameState.Has("105_passage_open"))
				RemoveClosesApplyTool("105_crowbar", m_zoneZoomChest);
		}

		CreateLevelLink("portal_forward", "102_upstairs", Cursor.Type.MoveLeftUp);
		CreateLevelLink(m_portalLeft, "106_secret_room", Cursor.Type.MoveLeft);
		CreateHOLink(m_portalHO, "105_downstairs_ho");
		CreateZoomLink(m_zoneZoomWindow, "105_zoom_window");
		CreateZoomLink("zone_zoom_wall", "105_zoom_wall");
		CreateZoomLink(m_zoneZoomChest, "105_zoom_chest");
		CreateFSZoomLink("zone_zoom_floor", "105_zoom_floor", Cursor.Type.Zoom);

		m_zoneZoomWindow.Hide();
		m_layerLadderRight.Hide();
		m_portalLeft.Hide();
		m_layerPassage.Hide();

		ShowTipOnClick(m_zoneApplyLadder, "105_need_ladder");
		ShowTipOnClick(m_zoneTipWindow, "105_tip_window");

		AddAttractionStar(m_zoneTakeLadder);

		// The first-visit tip fires after 1 second, only while the visited flag built from this
		// object's name is absent.
		if (!GameState.Has(name + "_visited"))
		{
			AddTimer(1f, (t) =>
			{
				ShowTip("105_first_visited");
			});
		}

		AudioSystem.ContinueMusic();
	}

	public override void Start()
	{
		base.Start();

		HOState.ProgressTo("105_downstairs_ho", 1);
		m_portalHO.ShowIfNeeded();

		PrepareLadder();

		// The floor zoom is hidden once the heavy sack is in the inventory.
		if (Tools.Have("105_heavy_sack"))
			m_zoneZoomFloor.Hide();

		if (Tools.Have("105_gong"))
			HOState.ProgressTo("108_cave_bridge_ho", 4);

		ValidateLayers();
	}

	/// <summary>
	/// Without the ladder flag, clicking the ladder starts a drag of the left ladder layer. The
	/// drop callback returns true on a hit, which sets the flag and places the ladder with a fade.
	/// With the flag already set, the ladder is placed at once and without a fade.
	/// </summary>
	void PrepareLadder()
	{
		if (!GameState.Has("105_ladder_inplace"))
		{
			m_zoneTakeLadder.onMouseDown = delegate (MouseResponder responder)
			{
				PlaySound("CE/105/take_ladder");

				App.DragItem
				(
					m_layerLadderLeft,
					(mp) =>
					{
						// A drop on either the apply zone or the window tip zone counts as a hit.
						if (App.HitTestItem(m_zoneApplyLadder.GetComponent<Collider>()) || App.HitTestItem(m_zoneTipWindow.GetComponent<Collider>()))
						{
							PlaySound("CE/105/put_ladder");
							GameState.Set("105_ladder_inplace", true);
							ActivateLadder(true);
							ShowTip("105_past_ladder");

							return true;
						}

						return false;
					},
					(mp) => { }
				);
			};
		}
		else
			ActivateLadder(false);
	}

	/// <summary>
	/// Hides the take, apply and tip zones and the left layer, then shows the right layer. It fades
	/// that layer in only for a live placement. The window zoom is activated unless its disabled
	/// flag is set.
	/// </summary>
	void ActivateLadder(bool dynamic)
	{
		m_zoneTakeLadder.Hide();
		m_zoneApplyLadder.Hide();
		m_zoneTipWindow.Hide();
		m_layerLadderLeft.Hide();
		m_layerLadderRight.Show();

		if (dynamic)
			m_layerLadderRight.FadeIn(1f);

		if (!GameState.Has("105_zoom_window_disabled"))
			m_zoneZoomWindow.Activate();
	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);

		// A zoom can set these flags while open, so the chest registrations are re-evaluated here
		// as in Awake.
		if (GameState.Has("105_tap_insert"))
			RegisterClosesApplyTool("102_hose", m_zoneZoomChest);

		if (GameState.Has("105_can_apply_crowbar"))
		{
			RegisterClosesApplyTool("105_crowbar", m_zoneZoomChest);

			if (GameState.Has("105_passage_open"))
				RemoveClosesApplyTool("105_crowbar", m_zoneZoomChest);
		}

		ValidateLayers();
	}

	void ValidateLayers()
	{
		if (GameState.Has("105_passage_open"))
		{
			m_zoneZoomChest.Hide();
			m_portalLeft.Show();
			m_layerPassage.Show();
		}
	}

	public override Vector2? HintCandidate()
	{
		Vector2? candidate = base.HintCandidate();

		// The floor hint is used only when the base finds none, the sack is not ready, the empty
		// sack is placed, and at least one of stone, brick or cannonball is still not taken.
		if
		(
			!candidate.HasValue
			&& !GameState.Has("105_sack_ready")
			&& GameState.Has("105_empty_sack_placed")
			&&
			(
				!GameState.Has("105_stone_taked")
				|| !GameState.Has("105_brick_taked")
				|| !GameState.Has("105_cannonball_taked")
			)
		)
		{
			Debug.Log("use custom hint");
			candidate = m_zoneZoomFloor.globalPos;
		}

		return candidate;
	}
}
