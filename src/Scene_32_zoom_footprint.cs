/*
 * Footprint zoom with two pickups, the stone eye and puzzle block piece 5; it disables itself once
 * both have been taken.
 */
using UnityEngine;

public class Scene_32_zoom_footprint : ZoomScene
{
	[SerializeField] private Sprite m_layerStoneEye;
	[SerializeField]
	private Sprite m_layerPuzzleBlock;
	[SerializeField] private ActiveZone m_zoneTakeStoneEye;
	[SerializeField]
	private ActiveZone m_zoneTakePuzzleBlock;

	private bool m_puzzleBlockFound;

	public override void Awake()
	{
		base.Awake();
	}

	public override void Start()
	{
		base.Start();

		AddFindToolTask("32_stone_eye", m_zoneTakeStoneEye, task =>
		{
			m_zoneTakeStoneEye.Hide();
			HideItemForTask(m_layerStoneEye, task);
		});
		AddFindToolTask("23_puzzle_block#5", m_zoneTakePuzzleBlock, task =>
		{
			m_puzzleBlockFound = true;
			m_zoneTakePuzzleBlock.Hide();
			HideItemForTask(m_layerPuzzleBlock, task);
		});

		RecalcTasksFlag();
	}

	public override void OnToolFound(Task task)
	{
		base.OnToolFound(task);

		// m_puzzleBlockFound is a plain field, so it is also set here whenever a found task names
		// 23_puzzle_block.
		if (!m_puzzleBlockFound && (task as FindToolTask).toolName == "23_puzzle_block")
			m_puzzleBlockFound = true;

		if (Tools.Have("32_stone_eye") && m_puzzleBlockFound)
			Disable();
	}
}
