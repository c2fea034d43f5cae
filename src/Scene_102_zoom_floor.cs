/*
 * Floor zoom where both nails must be pried out with the crowbar before the board can be moved;
 * moving it reveals cube piece 1 and a hose to take. The composite nail task sets 102_floor_opened
 * and the board trigger sets 102_board_removed, and the upstairs scene reads both. Callbacks play
 * sounds, show tips and write state only when task.complete is false; otherwise they just restore
 * the visuals.
 */
using System;
using UnityEngine;

public class Scene_102_zoom_floor : ZoomScene
{
	[SerializeField] private Sprite m_layerBoards;
	[SerializeField] private Sprite m_layerHose;
	[SerializeField] private Sprite m_layerCube;
	
	[SerializeField] private Sprite m_leftNailDown;
	[SerializeField] private Sprite m_leftNailUp;
	[SerializeField] private Sprite m_rightNailDown;
	[SerializeField] private Sprite m_rightNailUp;

	[SerializeField] private ActiveZone m_zoneLeftNail;
	[SerializeField] private ActiveZone m_zoneRightNail;
	
	[SerializeField] private ActiveZone m_zoneMoveBoard;

	[SerializeField] private ActiveZone m_zoneTakeCube;
	[SerializeField] private ActiveZone m_zoneTakeHose;

	public override void Awake()
	{
		base.Awake();

		// At first only the nails are clickable; task callbacks show the later zones.
		m_zoneMoveBoard.Hide();
		m_zoneTakeCube.Hide();
		m_zoneTakeHose.Hide();

		m_leftNailUp.Hide();
		m_rightNailUp.Hide();

		ShowTipOnClick(m_zoneLeftNail, "102_floor");
		ShowTipOnClick(m_zoneRightNail, "102_floor");
	}

	public override void Start()
	{
		base.Start();

		var leftNailTask = AddApplyToolTask("105_crowbar", m_zoneLeftNail, task =>
		{
			if (!task.complete) PlaySound("CE/102/remove_nail");
			m_zoneLeftNail.Hide();
			HideItemForTask(m_leftNailDown, task);
			ShowItemForTask(m_leftNailUp, task);
		}, true);
		var rightNailTask = AddApplyToolTask("105_crowbar", m_zoneRightNail, task =>
		{
			if (!task.complete) PlaySound("CE/102/remove_nail");
			m_zoneRightNail.Hide();
			HideItemForTask(m_rightNailDown, task);
			ShowItemForTask(m_rightNailUp, task);
		}, true);
		
		// Completes when both nail tasks are done, in either order.
		var nailsUnlockedTask = MakeCompositeTask("unlock_nails", new Task[] { leftNailTask, rightNailTask });
		
		nailsUnlockedTask.onComplete = task =>
		{
			if (!task.complete)
			{
				GameState.Set("102_floor_opened");
				// Any tool still held after the last nail is dropped from the hand.
				var inventory = InventoryPanel.instance;
				if (inventory.activeTool != null)
					inventory.DropActiveTool(false);
			}
			m_zoneMoveBoard.Show();
		};
		AddTriggerTask(m_zoneMoveBoard, task =>
		{
			if (!task.complete)
			{
				PlaySound("CE/102/move_board");
				ShowTip("102_pulled_nails");
			}
			HideItemForTask(m_layerBoards, task);
			HideItemForTask(m_leftNailUp, task);
			HideItemForTask(m_rightNailUp, task);
			m_zoneMoveBoard.Hide();
			m_zoneTakeCube.Show();
			m_zoneTakeHose.Show();
			GameState.Set("102_board_removed");
		}, Cursor.Type.HandAnimated);

		AddFindToolTask("102_cube#1", m_zoneTakeCube, task =>
		{
			HideItemForTask(m_layerCube, task);
			m_zoneTakeCube.Hide();
		});
		AddFindToolTask("102_hose", m_zoneTakeHose, task =>
		{
			HideItemForTask(m_layerHose, task);
			m_zoneTakeHose.Hide();
		});

		RecalcTasksFlag();
	}

	public override void OnToolFound(Task task)
	{
		base.OnToolFound(task);

		// The zoom closes once cube piece 1 and the hose have both been taken, whichever comes
		// last.
		if (GameState.Has(FindToolTask.PieceFoundTag("102_cube", 1)) && Tools.Have("102_hose"))
			Disable();
	}
}
