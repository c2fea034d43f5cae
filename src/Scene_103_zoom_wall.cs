/*
 * Only links back to 103_before_lightroom with a move-down cursor.
 */
using UnityEngine;

public class Scene_103_zoom_wall : QuestScene
{

	public override void Awake()
	{
		base.Awake();

		CreateLevelLink("portal_back", "103_before_lightroom", Cursor.Type.MoveDown);
	}
}
