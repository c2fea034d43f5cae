/*
 * Upstairs hub with level links up and down and two zooms. The crowbar applies to the floor zoom
 * until 102_floor_opened is set, and the layers follow the board and cannonball state.
 */
using UnityEngine;

public class Scene_102_upstairs : QuestScene
{
	[SerializeField] private Sprite m_layerBoards;
	[SerializeField] private Sprite m_layerCannonball;

	public override void Awake()
	{
		base.Awake();

		CreateLevelLink("portal_up", "103_before_lightroom", Cursor.Type.MoveUp);
		CreateLevelLink("portal_down", "105_downstairs", Cursor.Type.MoveRightUp);

		CreateZoomLink("zone_zoom_floor", "102_zoom_floor");
		CreateZoomLink("zone_zoom_wall", "102_zoom_wall");

		if (GameState.Has("102_floor_opened"))
			RemoveClosesApplyTool("105_crowbar", "zone_zoom_floor");
		else
			RegisterClosesApplyTool("105_crowbar", "zone_zoom_floor");

		AudioSystem.ContinueMusic();
	}

	public override void Start()
	{
		base.Start();
		
		ValidateLayers();
	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);

		// The floor zoom sets 102_floor_opened, so closing any zoom rechecks that flag and
		// refreshes the layers.
		if (GameState.Has("102_floor_opened"))
			RemoveClosesApplyTool("105_crowbar", "zone_zoom_floor");

		ValidateLayers();
	}

	void ValidateLayers()
	{
		m_layerBoards.visible = GameState.Has("102_board_removed");
		m_layerCannonball.visible = !Tools.Have("102_cannonball");
	}
}
