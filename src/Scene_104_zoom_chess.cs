/*
 * A zoom view with a canister and a match to pick up: opening it adds a journal page, and each
 * find-tool task hides its zone and, through HideItemForTask, its layer.
 */
using UnityEngine;

public class Scene_104_zoom_chess : ZoomScene {

	[SerializeField] private ActiveZone m_zoneTakeCanister;
	[SerializeField] private ActiveZone m_zoneTakeMatch;

	[SerializeField] private Sprite m_layerCanister;
	[SerializeField] private Sprite m_layerMatch;
	
	public override void Awake()
	{
		base.Awake();

		ShowTipOnClick("tip_chess", "104_chess_1", "104_chess_2");
	}

	public override void Start ()
	{
		base.Start ();

		Profiles.current.journal.AddPage("story_page_104_2");

		AddFindToolTask("104_empty_canister", m_zoneTakeCanister,
		        delegate(Task task) {
			m_zoneTakeCanister.Hide();
			HideItemForTask(m_layerCanister, task);
		});

		AddFindToolTask("104_match", m_zoneTakeMatch,
		        delegate(Task task) {
			m_zoneTakeMatch.Hide();
			HideItemForTask(m_layerMatch, task);
		});

        RecalcTasksFlag();
	}
}
