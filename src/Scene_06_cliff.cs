/*
 * Cliff location with links back, forward, into two zooms and to the "06_cliff_ho" hidden-object
 * scene, whose state is moved to 1 in Awake. On the first visit Start runs a timed intro. At 0
 * seconds it sets "06_intro_played" and hides the panel and cursor. At 0.5 seconds it starts the
 * intro video. At 9 seconds it hides the intro, restores the panel and cursor, queues a tip and a
 * journal page, and checks the HO portal 2.5 seconds later. Later visits add the page and check
 * the portal at once. A gull trigger plays a fly-away animation on first use.
 */
using System;
using UnityEngine;

public class Scene_06_cliff : QuestScene
{
    [SerializeField]
    private Sprite m_intro;

    [SerializeField]
    private HOPortal m_hoPortal;

    [SerializeField]
    private ActiveZone m_zoneGull;

    [SerializeField]
    private Sprite m_gull;

    [SerializeField]
    private CompositionSequence m_gullFlyAnim;

    public override void Awake()
    {
        base.Awake();

        RegisterClosesApplyTool("07_knife", GetObject<ActiveZone>("zone_zoom_net"));

        GetObject<Sprite>("background").PlayVideo(true);
        HOState.ProgressTo("06_cliff_ho", 1);

        GetObject<Sprite>("background").ignoreMouse = true;

        CreateLevelLink("portal_back", "04_house_street", Cursor.Type.MoveDown);
        CreateLevelLink("portal_forward", "11_old_ships");

        CreateHOLink(m_hoPortal, "06_cliff_ho");
        // The portal starts hidden, and ShowIfNeeded decides later whether it appears.
        m_hoPortal.Hide();

        CreateZoomLink("zone_zoom_net", "06_zoom_net");
        CreateZoomLink("zone_zoom_pine", "06_zoom_pine");

        SetSparkleDelay(GetObject<ActiveZone>("zone_zoom_pine"), 5.0f);

        m_intro.Hide();
        ShowTipOnClick("tip_lighthouse", new string[] { "06_lighthouse_1", "06_lighthouse_2" });

        AudioSystem.StopMusic();
        AudioSystem.PlayInternoise("06/internoise");
        AudioSystem.PlayRandomFxSound("06/fx");

        // The gull animation stays stopped, rewound and hidden until the gull trigger plays it.
        m_gullFlyAnim.Stop();
        m_gullFlyAnim.Rewind();
        m_gullFlyAnim.Hide();
    }

    public override void Start()
    {
        base.Start();

        if (GameState.Has("06_intro_played"))
        {
            Profiles.current.journal.AddPage("story_page_8");
        }

        if (!GameState.Has("06_intro_played"))
        {
            // The timers below fire at 0, 0.5 and 9 seconds, that is 0 + 0.5 + 8.5.
            float introVideoTime = 8.5f;
            float delayBeforeIntro = 0.0f;
            float delayAfterIntro = 0.5f;

            m_intro.Show();
            // The intro is shown at opacity 0 so it stays invisible until the video starts at 0.5
            // seconds.
            m_intro.opacity = 0.0f;

            gameObject.AddComponent<Timer>().Init(delayBeforeIntro, delegate(Timer timer)
            {
                GameState.Set("06_intro_played", true);

                IngamePanel.HideDynamically();
                App.OverrideCursor(Cursor.Type.None);
                PlaySound("06/mike_drag");
            });

            gameObject.AddComponent<Timer>().Init(delayBeforeIntro + delayAfterIntro, delegate(Timer timer)
            {
                Profiles.current.journal.GoalsRemove("goals_page_2_3");
                m_intro.PlayVideo(false);
                m_intro.opacity = 1.0f;
            });

            gameObject.AddComponent<Timer>().Init(delayBeforeIntro + delayAfterIntro + introVideoTime, delegate(Timer timer)
            {
                // These TimeBombs are created at 9 seconds, so the tip appears at about 10 seconds
                // and the journal page at about 11.
                gameObject.AddComponent<TimeBomb>().Initialize(1.0f)
                    .OnTime += delegate()
                {
                    ShowTip("06_lighthouse_1");
                };

                gameObject.AddComponent<TimeBomb>().Initialize(2.0f)
                    .OnTime += delegate()
                {
                    Profiles.current.journal.AddPage("story_page_8");
                };

                m_intro.Hide();
                IngamePanel.ShowDynamically();
                App.OverrideCursor(null);

                DelayedValidatePortalHO();
            });
        }
        else
        {
            m_hoPortal.ShowIfNeeded();
        }

        AddTriggerTask(m_zoneGull, delegate(Task task)
        {
            m_zoneGull.Hide();
            m_gull.Hide();

            if (!task.complete)
            {
                PlaySound("06/gull_animation_6");
                m_gullFlyAnim.Show();
                m_gullFlyAnim.Play();
            }
        });
    }

    private void DelayedValidatePortalHO()
    {
        // The portal check waits 2.5 seconds after the intro UI has been restored.
        AddTimer(2.5f, (Timer t) => { m_hoPortal.ShowIfNeeded(); });
    }
}
