/*
 * Barrel zoom that yields the dice and disables itself once they are found. It adds story page 12
 * when the chest zoom was visited, as the chest zoom does in reverse.
 */
using UnityEngine;

public class Scene_10_zoom_barrel : ZoomScene
{
	public override void Awake()
	{
		base.Awake();
		
		ShowTipOnClick("background", "10_barrel_zoom");
	}

	public override void Start()
	{
		base.Start();
		
		AddFindToolTask("10_dice", "dice");
		
		if (GameState.Has("10_zoom_chest_visited"))
		{
			Profiles.current.journal.AddPage("story_page_12");
		}

		RecalcTasksFlag();
	}
	
	public override void OnToolFound(Task task)
	{
		base.OnToolFound(task);
		
		Disable();
	}
}
