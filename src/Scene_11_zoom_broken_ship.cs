/*
 * Zoom onto a broken ship where the player can take 11_boards as a tool and pick up a paper.
 * Taking the paper sets 02_boat_map_fnd and leads to story_page_9_Log. The first time, the paper
 * is shown as a postcard that flies to the diary. When the task is already complete, the log page
 * is simply added.
 */
using UnityEngine;

public class Scene_11_zoom_broken_ship : ZoomScene {
	[SerializeField] ActiveZone m_zoneTakeBoards;
	[SerializeField] Sprite m_boards;
	[SerializeField] ActiveZone m_zoneTakePaper;
	[SerializeField] Sprite m_layerPaper;
	[SerializeField] Sprite m_layerPaperBig;

	public override void Awake()
	{
		base.Awake();

		ShowTipOnClick("zone_tip_skeleton", "11_broken_ship_zoom");
		ShowTipOnClick("zone_tip_sign", "11_broken_ship_sign");
		AddAttractionStar(m_zoneTakePaper);
    }

	public override void Start()
	{
		base.Start();

		AddFindToolTask("11_boards", m_zoneTakeBoards, task => {
			HideItemForTask(m_boards, task);
		});

		Profiles.current.journal.AddPage("story_page_9");

		AddTriggerTask(m_zoneTakePaper, task => {
			m_zoneTakePaper.Hide(); 
			Destroy(m_layerPaper.gameObject);
			GameState.Set("02_boat_map_fnd", true);
			// An already complete task skips the postcard and adds the page directly.
			if (!task.complete)
			{
				ShowPostCard(m_layerPaperBig, () => {
					FlyToDiary(m_layerPaperBig, "story_page_9_Log");
				});
			}
			else
			{
				Profiles.current.journal.AddPage("story_page_9_Log");
			}
		});
		// Runs after both tasks are registered.
		RecalcTasksFlag();
	}

	public override void OnToolFound (Task task)
	{
		base.OnToolFound (task);
	}
}
