/*
 * Bear close-up cut open in three knife steps. Each 07_knife use hides its zone and activates the
 * next. The third reveals the puzzle block, which is then taken as 23_puzzle_block#3, disabling
 * the zoom. Awake hides every later zone and layer, so only the first knife zone starts usable.
 */
using UnityEngine;

public class Scene_27_zoom_bear : ZoomScene
{
	[SerializeField] private Sprite m_layerBear2;
	[SerializeField] private Sprite m_layerBear3;
	[SerializeField] private Sprite m_layerBear4;
	[SerializeField] private Sprite m_layerPuzzleBlock;
	[SerializeField] private ActiveZone m_zoneApplyKnife1;
	[SerializeField] private ActiveZone m_zoneApplyKnife2;
	[SerializeField] private ActiveZone m_zoneApplyKnife3;
	[SerializeField] private ActiveZone m_zoneTakePuzzleBlock;

	public override void Awake()
	{
		base.Awake();

		m_layerBear2.Hide();
		m_layerBear3.Hide();
		m_layerBear4.Hide();
		m_layerPuzzleBlock.Hide();

		m_zoneApplyKnife2.Hide();
		m_zoneApplyKnife3.Hide();
		m_zoneTakePuzzleBlock.Hide();

		ShowTipOnClick(m_zoneApplyKnife1, tip: "27_cut_bear");
		ShowTipOnClick(m_zoneApplyKnife2, tip: "27_cut_bear");
		ShowTipOnClick(m_zoneApplyKnife3, tip: "27_cut_bear");
	}

	public override void Start()
	{
		base.Start();

		Profiles.current.journal.AddPage("story_page_21");

		// All three tasks use 07_knife; the later zones stay hidden until the step before
		// activates them.
		AddApplyToolTask("07_knife", m_zoneApplyKnife1, delegate (Task task) 
		{
			if (!task.complete)
				PlaySound("27/cut_bear");

			m_zoneApplyKnife1.Hide();
			m_zoneApplyKnife2.Activate();
			ShowItemForTask(m_layerBear2, task);
		}, true);

		AddApplyToolTask("07_knife", m_zoneApplyKnife2, delegate(Task task)
		{
			if (!task.complete)
				PlaySound("27/cut_bear");

			m_zoneApplyKnife2.Hide();
			m_zoneApplyKnife3.Activate();
			ShowItemForTask(m_layerBear3, task);
		}, true);

		AddApplyToolTask("07_knife", m_zoneApplyKnife3, delegate(Task task)
		{
			if (!task.complete)
				PlaySound("27/cut_bear");

			m_zoneApplyKnife3.Hide();
			m_zoneTakePuzzleBlock.Activate();
			ShowItemForTask(m_layerBear4, task);
			ShowItemForTask(m_layerPuzzleBlock, task);

			// The knife is dropped from the hand only on a live third cut, not when task.complete
			// is already true.
			if (!task.complete)
				InventoryPanel.instance.DropActiveTool(true);
		});

		AddFindToolTask("23_puzzle_block#3", m_zoneTakePuzzleBlock, delegate(Task task)
		{
			HideItemForTask(m_layerPuzzleBlock, task);
			m_zoneTakePuzzleBlock.Hide();
			Disable();
		});

		RecalcTasksFlag();
	}
}
