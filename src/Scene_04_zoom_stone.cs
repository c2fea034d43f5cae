/*
 * Frees the stone with the beam and sets 04_stone_free to 1, so the house street plays the drop.
 * It also keeps the related journal goal and story page.
 */
using UnityEngine;

public class Scene_04_zoom_stone : ZoomScene
{
	public CompositionSequence m_liftAnim;
	public CompositionElement m_beam;

	public override void Awake()
	{
		base.Awake();

		ShowTipOnClick("zone_apply_beam", "04_stone_zoom_1", "04_stone_zoom_2");
		ShowTipOnClick("tip_shirt", "04_stone_shirt");

		m_liftAnim.Stop();
		m_beam.Hide();

		// The goal is added on every Awake and removed only by the first beam use.
		Profiles.current.journal.GoalsAdd("goals_page_4_1");
	}

	public override void Start()
	{
		base.Start();

		Profiles.current.journal.AddPage("story_page_5");

		AddApplyToolTask("08_beam", "zone_apply_beam", task => {

			// SetIfNot stops a later value of 2 from being reset to 1 when the callback runs for
			// the completed task.
			GameState.SetIfNot("04_stone_free", 1f);

			if (!task.complete) {
				PlaySound("04/stone_drop");
				m_beam.Show();
				m_liftAnim.Play();
				DisableAt(2.75f);
				Profiles.current.journal.GoalsRemove("goals_page_4_1");
			} else
				Disable();
		}, false);
	}

	public override void OnWrongTool(ApplyToolTask task)
	{
		if (task.trigger.name == "zone_apply_beam" && InventoryPanel.instance.activeTool.name == "02_oar")
		{
			InventoryPanel.instance.DropActiveTool(true);
	
			ShowTip("04_oar2stone");
			return;
		}

		base.OnWrongTool(task);
	}
}
