/*
 * Runs the rope room. Awake sets tool rules, links, the one-time intro tip and goals, and Start
 * adds the journal page and syncs the visuals with game state. The rope zoom sets '114_legs_free'.
 * When any zoom closes, OnZoomClose drops the knife rule and ValidateLayers plays the rope-away
 * animation once, after which the right portal opens.
 */
using UnityEngine;
using System;

public class Scene_114_window : QuestScene
{
    #region Members
    [SerializeField] private CompositionSequence m_animRopeAway       = null;
    [SerializeField] private CompositionSequence m_animRopeIdle       = null;
    [SerializeField] private ActiveZone          m_portalRight        = null;
    [SerializeField] private ActiveZone          m_tipPortal          = null;
    #endregion

    #region Functions
    public override void Awake()
    {
        // Outside the editor the ribbon is granted here, before base.Awake. In the editor it is
        // granted in Start instead, followed by an inventory reload.
        if (!Application.isEditor)
            Tools.Add("100_ribbon");

        // base call
        base.Awake();

        // apply scene tools rules
        RegisterClosesApplyTool ("100_ribbon"       , "zone_zoom_glass");

        RegisterClosesApplyTool ("114_glass_knife"  , "zone_zoom_rope" );

        // Once the legs are free, the knife rule for the rope zone is withdrawn. OnZoomClose
        // repeats this check because the flag is set while the rope zoom is open.
        if (GameState.Has("114_legs_free"))
            RemoveClosesApplyTool("114_glass_knife"  , "zone_zoom_rope" );

        // music
        AudioSystem.ContinueMusic();

        // links
        CreateLevelLink(m_portalRight, "115_window", Cursor.Type.MoveRight);

        // hide portals
        m_portalRight.Hide();

        //zoom links
        CreateZoomLink("zone_zoom_glass", "114_zoom_glass");
        CreateZoomLink("zone_zoom_rope" , "114_zoom_rope" );

        // hide rope anim
        m_animRopeAway.Stop();
        m_animRopeAway.Hide();

        // intro tip
        if (!GameState.Has("114_tip_showed"))
        {
            AddTimer(0.5f, delegate { 
                ShowTip("114_start");
            });

            // The flag is set at once rather than inside the timer, so only the first Awake
            // schedules the tip.
            GameState.Set("114_tip_showed", true);
        }

        ShowTipOnClick(m_tipPortal,"114_portal");

        AudioSystem.PlayInternoise("CE/114/idle");

        // update goals
        Profiles.current.journal.GoalsRemove ("goals_101_0");
        Profiles.current.journal.GoalsAdd("goals_114_0");
    }

    public override void Start()
    {
        base.Start();

        // add journal page
        Profiles.current.journal.AddPage("story_page_114");

        if (Application.isEditor)
        {
            Tools.Add("100_ribbon");
            InventoryPanel.Reload();
        }
        // applying
        ValidateLayers();
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);

        if (GameState.Has("114_legs_free"))
            RemoveClosesApplyTool("114_glass_knife", "zone_zoom_rope");

        // validating extra layers
        ValidateLayers();
    }

    private void PlayRopeAway()
    {
        // switch animations
        m_animRopeIdle.Stop();
        m_animRopeIdle.Hide();

        m_animRopeAway.Show();
        m_animRopeAway.Play();
    }

    /// <summary>
    /// Called from Start and after every zoom closes. On the first pass with the legs free it plays
    /// the sound and animation, and the finish handler opens the portal. The '114_rope_anim_played'
    /// flag makes later passes jump straight to the end state: the away animation is shown and
    /// rewound, and the idle one is hidden.
    /// </summary>
    private void ValidateLayers()
    {
        if (GameState.Has("114_legs_free"))
        {
            if (!GameState.Has("114_rope_anim_played"))
            {
                PlaySound("CE/114/rope_break");

                // playing animation after knife
                PlayRopeAway();

                // Plain assignment replaces any earlier onFinish handler, so repeated passes never
                // stack handlers.
                m_animRopeAway.onFinish = delegate(CompositionSequence anim)
                {
                    ShowTip("114_rope_away");
                    m_portalRight.Activate();
                    m_tipPortal.Hide();
                };

                GameState.Set("114_rope_anim_played", true);
            }
            else
            {              
                m_animRopeAway.Show();
                m_animRopeAway.Rewind(true);

                // switch animations
                m_animRopeIdle.Stop();
                m_animRopeIdle.Hide();

                m_tipPortal.Hide();
                m_portalRight.Activate();
            }
        }
    }
    #endregion
}
