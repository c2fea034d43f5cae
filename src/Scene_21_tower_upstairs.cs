/*
 * Connects the upper tower to the room above, the stairs below and the window zoom. The torch tip
 * is shown only while the "20_torch" tool is not held; otherwise its zone is hidden.
 */
using System;
using UnityEngine;

public class Scene_21_tower_upstairs : QuestScene
{
	public override void Awake()
	{
		base.Awake();
		
		// Линки
		CreateLevelLink("portal_up", "22_light_room_door", Cursor.Type.MoveUp);
        CreateLevelLink("portal_down", "20_tower_downstairs", Cursor.Type.MoveRightUp);
	    
		CreateZoomLink("zone_zoom_window", "21_zoom_window");
		
		// Продолжение музыки
		AudioSystem.ContinueMusic();
		
		// Прячем подсказку, если факел был взят
		if(!Tools.Have("20_torch"))
			ShowTipOnClick("tip_torch", "21_torch");
		else
			GetObject<ActiveZone>("tip_torch").Hide();
	}
}
