/*
 * Runs the room past the rope room. Awake sets the knife rule for the window zoom, links, tips and
 * goals, and Start plays a one-time intro cutscene and syncs the visuals. The window zoom sets
 * '115_window_open'. When a zoom closes, OnZoomClose drops the knife rule and ValidateLayers plays
 * the window animation once; when it finishes, the portal to the upstairs level opens.
 */
using UnityEngine;
using System;

public class Scene_115_window : QuestScene
{
    #region Members
    [SerializeField] private Sprite              m_introVideo = null;

    [SerializeField] private CompositionSequence m_animWindowOpen = null;

    [SerializeField] private ActiveZone          m_tipWindow = null;

    [SerializeField] private ActiveZone          m_portalRight = null;
    #endregion

    #region Functions
    public override void Awake()
    {
        // base call
        base.Awake();

        // apply scene tools rules
        if (GameState.Has("115_window_open"))
            RemoveClosesApplyTool ("114_glass_knife"    , "zone_zoom_window");
        else
            RegisterClosesApplyTool("114_glass_knife"    , "zone_zoom_window");

        // music
        AudioSystem.ContinueMusic();

        // links
        CreateLevelLink(m_portalRight, "102_upstairs", Cursor.Type.MoveRightUp);

        // zoom links
        CreateZoomLink("zone_zoom_window" , "115_zoom_window" );

        // hide portals
        m_portalRight.Hide();

        // stop window anim
        m_animWindowOpen.Stop();

        // tip
        ShowTipOnClick(m_tipWindow,"115_tip_window");

        AudioSystem.PlayInternoise("CE/115/idle");

        // update goals
        Profiles.current.journal.GoalsAdd("goals_115_0");
        Profiles.current.journal.GoalsAdd("goals_115_1");
    }

    public override void Start()
    {
        base.Start();

        // play intro if not played
        PlayIntro();

        // applying
        ValidateLayers();
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);

        if (GameState.Has("115_window_open"))
            RemoveClosesApplyTool("114_glass_knife","zone_zoom_window");

        // validating extra layers
        ValidateLayers();
    }

    private void ValidateLayers()
    {
        // validating opened window
        if (GameState.Has("115_window_open"))
        {
            m_tipWindow.Hide();

            // '115_window_anim_played' makes the animation play on the first pass only. Later
            // passes call Rewind(true) and open the portal directly.
            if (!GameState.Has("115_window_anim_played"))
            {
                m_animWindowOpen.Play();

                // Assignment replaces any earlier handler. The portal stays inactive until the
                // animation finishes.
                m_animWindowOpen.onFinish = delegate( CompositionSequence anim )
                {                   
                    m_portalRight.Activate();                   
                };

                GameState.Set("115_window_anim_played",true);
                PlaySound("CE/115/window_opened");
            }
            else
            {
                m_animWindowOpen.Rewind(true);
                m_portalRight.Activate();
            }
        }
    }

    private void PlayIntro()
    {
        // The flag is set before the timers fire, so a later call never replays the intro, even if
        // its timers do not finish.
        if (!GameState.Has("115_intro_played"))
        {
            // stop music
            AudioSystem.StopMusic();

            // Timeline: at 5.5 s the video starts a 1.0 s fade and the fader goes fully opaque. At
            // 6.0 s the video is hidden, the fader fades out, and the panel, cursor, tip and music
            // return.
            float introTime = 5.5f;

            // show intro
            m_introVideo.Show();

            // hiding only ingame panel
            IngamePanel.HideDynamically();

            // set flag played
            GameState.Set("115_intro_played",true);

            // set mouse invisible
            App.OverrideCursor(Cursor.Type.None);

            // play video
            m_introVideo.PlayVideo(false);

            // play cutscene sound
            PlaySound("CE/115/cutscene");

            // add timer
            AddTimer(introTime, delegate(Timer timer)
            {
                // fade out
                m_introVideo.FadeOut(1.0f);

                // add fader
                m_fade.Show();
                m_fade.opacity = 1.0f;

                AddTimer(0.5f, delegate(Timer tt)
                {
                    m_introVideo.Hide();
                    m_fade.FadeOutAndHide();

                    // show ingame panel dynamically
                    IngamePanel.ShowDynamically();

                    // set mouse visible default
                    App.OverrideCursor(null);

                    // show tip
                    ShowTip("115_saw_jane");

                    // play music
                    AudioSystem.ContinueMusic();
                });

                // This runs right after the inner timer is scheduled, so the cursor is restored at
                // 5.5 s, half a second before the inner timer sets it again.
                App.OverrideCursor(null);
            });
        }
    }

    #endregion
}
