/*
 * Harpoon zoom. Applying the handle sets 10_harpoon_handle_inplace and opens the zone to take the
 * boat hook. Taking the hook hides the harpoon and reveals a note zone. Taking the note sets two
 * flags, adds the story_page_12_Note page and disables the zoom. The stern scene reads these flags
 * when this zoom closes.
 */
using UnityEngine;

public class Scene_10_zoom_harpoon : ZoomScene
{
	[SerializeField] private Sprite m_harpoonHandle;
	[SerializeField] private Sprite m_harpoonHeadpiece;
	
	[SerializeField] private ActiveZone m_zoneApplyHandle;
	[SerializeField] private ActiveZone m_zoneTakeHarpoon;
	
	[SerializeField] private Sprite m_layerNote;
	[SerializeField] private Sprite m_layerNoteBig;
	[SerializeField] private ActiveZone m_zoneTakeNote;

	public override void Awake()
	{
		base.Awake();
		
		m_harpoonHandle.Hide();
		m_zoneTakeHarpoon.Hide();
		
		m_zoneTakeNote.Hide();
	}

	public override void Start()
	{
		base.Start();
		
		AddApplyToolTask("12_handle", m_zoneApplyHandle, delegate(Task task)
		{
			// The insert sound plays both on first completion and when the completed task is
			// replayed.
			PlaySound("10/zoom_harpoon_insert");
			
			m_harpoonHandle.Show();
			
			if (!task.complete)
			{
				m_harpoonHandle.FadeIn();
			}
			
			m_zoneApplyHandle.Hide();
			m_zoneTakeHarpoon.Activate();
			
			GameState.SetIfNot ("10_harpoon_handle_inplace");
		}, false);
		
		AddFindToolTask("10_boat_hook", m_zoneTakeHarpoon, delegate(Task task)
		{
			m_zoneTakeNote.Show();
			
			m_harpoonHandle.Hide();
			m_harpoonHeadpiece.Hide();
		});
		
		AddTriggerTask(m_zoneTakeNote, delegate(Task task)
		{
			m_zoneTakeNote.Hide();
			
			m_layerNote.Hide();
			
			// Both flags are set before the branch, so they hold whether or not the postcard is
			// shown.
			GameState.Set("10_hook_note_taken", true);
			GameState.Set("02_boat_map_fnd", true);
			
			if (!task.complete)
			{
				// The first time, the note is shown as a postcard, and the close callback flies it
				// to the diary and then disables the zoom.
				ShowPostCard(m_layerNoteBig, delegate()
				{
					FlyToDiary(m_layerNoteBig, "story_page_12_Note");
					
					Disable();
				});
			}
			else
			{
				Profiles.current.journal.AddPage("story_page_12_Note");
				Disable();
			}
		});
		
		ShowTipOnClick("zone_apply_handle", "10_harpoon_zoom");
		
		RecalcTasksFlag();
	}
	
	/// <summary>
	/// Unlike the other zooms, finding the tool does not disable this one, so the note can still be
	/// taken.
	/// </summary>
	public override void OnToolFound(Task task)
	{
		base.OnToolFound(task);
	}
}
