/*
 * Quest scene at the cemetery that links to the gate, the cemetery ship and three zooms, plays a
 * flashback video a single time, and holds the hammer. On the first visit, Start schedules three
 * timers counted from scene start. At 1 second the flashback flag is set and the in-game panel and
 * cursor are hidden. At 1.5 seconds the video starts. At 12.5 seconds it fades out, and half a
 * second later the panel and cursor return. The photo zoom stays hidden until the hammer is held,
 * and the hole zoom is hidden once 08_grapnel_inplace is set.
 */
using UnityEngine;

public class Scene_08_cemetery : QuestScene
{
    [SerializeField] private ActiveZone m_zoneTakeHammer;
    [SerializeField] private Sprite m_hammer;

    [SerializeField] private ActiveZone m_zoneZoomHole;
    [SerializeField] private ActiveZone m_zoneZoomPhoto;

    public Sprite m_background;

    [SerializeField] private Sprite m_flashbackVideo;

    public override void Awake()
    {
        base.Awake();

        RegisterClosesApplyTool("01_grapnel", GetObject<ActiveZone>("zone_zoom_hole"));

        // The background field is optional; when it is set, it ignores the mouse and plays as a
        // video.
        if (m_background != null)
        {
            m_background.ignoreMouse = true;
            m_background.PlayVideo();
        }

        CreateLevelLink("portal_back", "07_cemetery_gate", Cursor.Type.MoveDown);
        CreateZoomLink("zone_zoom_grave", "08_zoom_grave");
        CreateZoomLink(m_zoneZoomHole, "08_zoom_hole");
        CreateZoomLink(m_zoneZoomPhoto, "08_zoom_photo");
        CreateLevelLink("portal_forward", "09_cemetery_ship");

        ShowTipOnClick("tip_grave", "08_grave");
        Profiles.current.journal.GoalsAdd("goals_page_8_0");

        if (!Tools.Have("08_hammer"))
        {
            m_zoneZoomPhoto.Hide();
        }
        m_flashbackVideo.Hide();
    }

    public override void Start()
    {
        base.Start();

        if (!GameState.Has("08_flashback_played"))
        {
            const float appearTime = 11f;
            const float duration = 1f;
            const float preWaitTime = 0.5f;

            m_flashbackVideo.Show();
            // Shown but fully transparent until the second timer sets its opacity to 1.
            m_flashbackVideo.opacity = 0f;
            gameObject.AddComponent<Timer>().Init(duration, delegate
            {
                // The flag is set when the flashback begins, not when it ends, so leaving
                // mid-video skips it on the next visit.
                GameState.Set("08_flashback_played");
                IngamePanel.HideDynamically();
                IngamePanel.MovieFadeIn();
                App.OverrideCursor(Cursor.Type.None);
                PlaySound("08/flashback");
            });

            gameObject.AddComponent<Timer>().Init(duration + preWaitTime, timer =>
                {
                    Profiles.current.journal.GoalsAdd("goals_page_3_0");
                    m_flashbackVideo.PlayVideo(false);
                    m_flashbackVideo.opacity = 1f;
                });

            gameObject.AddComponent<Timer>().Init(duration + preWaitTime + appearTime, timer =>
                {
                    AddTimer(0.75f, t => ShowTip("08_flashback"));
                    m_flashbackVideo.FadeOut(1f);
                    m_fade.Show();
                    m_fade.opacity = 1f;
                    AddTimer(0.5f, tt =>
                    {
                        m_fade.FadeOutAndHide();
                        Profiles.current.journal.AddPage("story_page_14");
                        m_flashbackVideo.Hide();
                        IngamePanel.ShowDynamically();
                        IngamePanel.MovieFadeOut();
                        App.OverrideCursor();
                    }
                    );
                }
                );
        }
        else
        {
            // Later visits add the story page directly; the first visit adds it only at the end of
            // the flashback.
            Profiles.current.journal.AddPage("story_page_14");
        }

        // Taking the hammer reveals the photo zoom, which matches the Tools.Have check that Awake
        // uses on revisits.
        AddFindToolTask("08_hammer", m_zoneTakeHammer,
            task =>
            {
                m_zoneTakeHammer.Hide();
                m_hammer.Hide();

                m_zoneZoomPhoto.Show();
            });

        AudioSystem.StopMusic();
        AudioSystem.PlayInternoise("08/internoise");
        AudioSystem.PlayRandomFxSound("08/fx");

        if (GameState.Has("08_grapnel_inplace"))
        {
            m_zoneZoomHole.Hide();
        }
    }
}
