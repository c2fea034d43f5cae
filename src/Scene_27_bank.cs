/*
 * Bank scene with a looping video background, links to the house exit, the cross view and the net
 * zoom, and ship tips; the cross link gets an attraction star.
 */
using UnityEngine;

public class Scene_27_bank : QuestScene
{
	[SerializeField] private Sprite m_background;

	public override void Awake()
	{
		base.Awake();

		CreateLevelLink("portal_back", "24_house_exit", Cursor.Type.MoveDown);
		CreateLevelLink("zone_zoom_cross", "27_zoom_cross", Cursor.Type.MoveLeftUp);
		CreateZoomLink("zone_zoom_net", "27_zoom_net");

		AddAttractionStar(this.GetObject<GameElement>("zone_zoom_cross"));

		m_background.PlayVideo(loop: true);

		AudioSystem.StopMusic();
		AudioSystem.PlayInternoise("27/interNoise");

		ShowTipOnClick("tip_ship1", tip: "27_ships");
		ShowTipOnClick("tip_ship2", tip: "27_ships");
	}
}
