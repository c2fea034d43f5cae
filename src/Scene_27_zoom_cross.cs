/*
 * Cross view linking to the name, stones and bear zooms and back to the bank, with the knife
 * registered for the bear zoom.
 */
using UnityEngine;

public class Scene_27_zoom_cross : QuestScene
{
	[SerializeField] private Sprite m_layerStones;

	public override void Awake()
	{
		base.Awake();

		RegisterClosesApplyTool("07_knife", "zone_zoom_bear");

		CreateZoomLink("zone_zoom_name", "27_zoom_name");
		CreateZoomLink("zone_zoom_stones", "27_zoom_stones");
		CreateZoomLink("zone_zoom_bear", "27_zoom_bear");
		CreateLevelLink("portal_back", "27_bank", Cursor.Type.MoveDown);

		ShowTipOnClick("tip_flower", tip: "27_flower");

		AudioSystem.StopMusic();
		AudioSystem.PlayInternoise("27/interNoise");
	}

	public override void Start()
	{
		base.Start();
		ValidateLayers();
	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		ValidateLayers();
	}

	private void ValidateLayers()
	{
		// Runs on Start and after each zoom closes, so the stones layer disappears once
		// 27_sign_key_part is held.
		if (Tools.Have("27_sign_key_part"))
			m_layerStones.Hide();
	}
}
