/*
 * Sets up the water cave: level and minigame links, click tips, a looping background video and a
 * journal goal. The minigame portal stays hidden until the fight trigger is handled. The first
 * time, a two-speaker dialog plays, and its end adds the journal page, activates the portal and
 * shows the pair. Once that task is complete, the same happens at once. A solved signs minigame
 * hides the portal.
 */
using UnityEngine;

// Water cave
public class Scene_30_cave : QuestScene
{
	[SerializeField] private Sprite m_background;
	[SerializeField] private ActiveRegion m_portalMG;
	[SerializeField] private ActiveRegion m_triggerVideoFight;
	[SerializeField] private Sprite m_video30_keeper_speak;
	[SerializeField] private Sprite m_video30_mike_speak;
	[SerializeField] private Sprite m_mikeAndKeeper;

	public override void Awake()
	{
		base.Awake();

		CreateLevelLink("portal_back", "29_cave_entrance", Cursor.Type.MoveDown);
		CreateMGLink("portal_mg_signs", "30_mg_signs", Cursor.Type.Zoom);

		ShowTipOnClick("tip_water_jet", "30_water_jet");
		ShowTipOnClick("tip_stones", "30_stones");
		ShowTipOnClick("tip_heads", "30_heads");
		ShowTipOnClick(m_mikeAndKeeper, "30_fight");

		// Hidden here and activated only after the fight dialog.
		m_portalMG.Hide();

		AudioSystem.StopMusic();
	}

	public override void Start()
	{
		base.Start();

		AudioSystem.PlayInternoise("30/interNoise");

		m_background.PlayVideo(true);

		Profiles.current.journal.GoalsAdd("goals_page_30_0");

		m_mikeAndKeeper.Hide();
		AddTriggerTask(
			m_triggerVideoFight,
			task =>
			{
				// An incomplete task means the fight has not been seen, so the dialog plays;
				// otherwise its outcome is restored directly.
				if (!task.complete)
				{
					ShowFightingVideo();
				}
				else
				{
					Profiles.current.journal.AddPage("story_page_30");
					m_portalMG.Activate();
					m_mikeAndKeeper.Show();
				}

				m_triggerVideoFight.Hide();
			}
		);

		if (GameState.Has("30_mg_signs_complete"))
		{
			m_portalMG.Hide();
		}
	}

	private void ShowFightingVideo()
	{
		var dialog = CreateDialog(
			m_video30_keeper_speak, "30_keeper_speak",
			m_video30_mike_speak, "30_mike_speak"
		);
		dialog.onFinish = () =>
		{
			Profiles.current.journal.AddPage("story_page_30");
			m_portalMG.Activate();
			m_mikeAndKeeper.Show();
		};
		// The first speaker's frame stays 10 seconds and the second's 3.5.
		dialog.frames[0].displayTime = 10f;
		dialog.frames[1].displayTime = 3.5f;
		dialog.Play();
	}
}
