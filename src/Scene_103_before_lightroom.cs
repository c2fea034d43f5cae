/*
 * Landing before the light room. Its wall zone opens the 103_mg_cubes minigame and takes the
 * crowbar until 103_stone_open is set, then the cube. A torch zoom supplies the burning torch, and
 * the looping torch animation here is destroyed once that torch is held.
 */
using UnityEngine;

public class Scene_103_before_lightroom : QuestScene
{
	[SerializeField] private CompositionSequence m_animTorch;

	[SerializeField] private ActiveZone m_portalMG;

	[SerializeField] private Sprite m_layerStone;

	public override void Awake()
	{
		base.Awake();

		if (GameState.Has("103_stone_open"))
		{
			RegisterClosesApplyTool("102_cube", "zone_zoom_wall");
			RemoveClosesApplyTool("105_crowbar", "zone_zoom_wall");
		}
		else
		{
			RegisterClosesApplyTool("105_crowbar", "zone_zoom_wall");
		}

		CreateLevelLink("portal_back", "102_upstairs", Cursor.Type.MoveDown);
		CreateLevelLink("portal_forward", "104_lightroom", Cursor.Type.MoveUp);
		CreateMGLink("zone_zoom_wall", "103_mg_cubes", Cursor.Type.Zoom);

		CreateZoomLink("zone_zoom_torch", "103_zoom_torch");

		AddAttractionStar(GetObject<ActiveZone>("zone_zoom_wall"));

		AudioSystem.ContinueMusic();
	}

	public override void Start()
	{
		base.Start();

		// Once the key has been found, the minigame portal is no longer offered.
		if (GameState.Has("103_key_found_now"))
			m_portalMG.Hide();

		if (GameState.Has("103_stone_open"))
			m_layerStone.Hide();

		ValidateLayers();
	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);

		if (GameState.Has("103_stone_open"))
			RemoveClosesApplyTool("105_crowbar", "zone_zoom_wall");

		ValidateLayers();
	}

	void ValidateLayers()
	{
		if (Tools.Have("103_burning_torch") && m_animTorch != null)
		{
			// m_animTorch is nulled after destruction so that later calls from OnZoomClose skip
			// it.
			Destroy(m_animTorch.gameObject);
			m_animTorch = null;
		}
	}
}
