/*
 * Shows the wall close-up, where the tip text depends on whether 15_compasses_inserted was set
 * when it opened, and clicking the tip sets 16_scheme_read.
 */
using UnityEngine;


public class Scene_16_zoom_wall : ZoomScene
{
	[SerializeField]
	private Sprite m_layerNote;
	[SerializeField]
	private Sprite m_layerNoteBig;
	[SerializeField]
	private ActiveZone m_zoneTipWall;
	[SerializeField]
    private ActiveZone m_zoneTakeNote;
	
	public override void Awake()
	{
		base.Awake();
		
		m_zoneTipWall.Hide();
	}

	public override void Start()
	{
		base.Start();
		
		if(!GameState.Has("15_compasses_inserted"))
		{
			ShowTipOnClick(m_zoneTipWall, "16_pic_without_compasses_zoom");
		}
		else
		{
			ShowTipOnClick(m_zoneTipWall, "16_pic_with_compasses_zoom");
		}
		
		m_zoneTipWall.onMouseClick += zone => {GameState.Set("16_scheme_read",true);};
		
		// Taking the note reveals the wall tip, sets 16_note_taken (read by the entrance scene to
		// hide its note) and destroys the small note. The big note then flies to the diary, or on
		// a completed task the page is added directly.
		AddTriggerTask(m_zoneTakeNote, task => 
		{	
			m_zoneTakeNote.Hide();
			m_zoneTipWall.Show();
			GameState.Set("16_note_taken", true);
			Destroy(m_layerNote.gameObject);

			if (!task.complete)
			{
				ShowPostCard(m_layerNoteBig, () => FlyToDiary(m_layerNoteBig, "story_page_18_Note"));
			}
			else
			{
				Profiles.current.journal.AddPage("story_page_18_Note");
			}
		});
	}
}
