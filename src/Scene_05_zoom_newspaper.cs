/*
 * Newspaper close-up with a link back to "05_house_inside". The spade tip gets a star and a
 * 5-second sparkle delay until the folder opens, and Start adds story page 7 after the buoy code
 * is seen.
 */
using UnityEngine;
using System;

public class Scene_05_zoom_newspaper : QuestScene
{
	public ActiveZone m_takeNails;
	public Sprite m_nails;

    public override void Awake()
    {
        base.Awake();

		GetObject<Sprite>("background").ignoreMouse = true;

		CreateLevelLink("portal_back", "05_house_inside", Cursor.Type.MoveDown);
        ShowTipOnClick("tip_newspaper", new string[] {"05_newspaper_zoom"});

		ShowTipOnClick("tip_spade", new string[] { "05_newspaper_spade" });
		if(!GameState.Has("05_folder_open"))
		{
			AddAttractionStar(GetObject<ActiveZone>("tip_spade"));
			SetSparkleDelay(GetObject<ActiveZone>("tip_spade"), 5.0f);
		}

		AudioSystem.ContinueMusic();
    }

    public override void Start()
    {
        base.Start();

        if (GameState.Has("05_code_seen"))
        {
            Profiles.current.journal.AddPage("story_page_7");
        }

		AddFindToolTask("05_nails", m_takeNails, delegate(Task task)
		{
			// On first pickup "05_take_nails" is set and the nails fade out. Otherwise they are
			// destroyed.
			if(!task.complete)
			{
				GameState.SetIfNot("05_take_nails", true);
				m_nails.FadeOut(1.0f);
			}
			else
			{
				Destroy(m_nails);
			}
		});

		RecalcTasksFlag();
    }
}
