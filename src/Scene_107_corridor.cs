/*
 * Runs the corridor hub, whose state is mostly set by flags from other scenes and close-ups. Awake
 * registers tools against zones, builds the level, minigame and zoom links, and hides what later
 * progress reveals. Start handles the octopus minigame result. Start and OnZoomClose both call
 * ValidateLayers, which turns flags such as 107_trap_disarmed, 107_door_open and 107_patch_applied
 * into visible layers and active zones. One-shot *_anim flags make each animation play live once
 * and be rewound to its end on later loads.
 */
using UnityEngine;

public class Scene_107_corridor : QuestScene
{
    [SerializeField] private ActiveZone m_zoneZoomNiche;
    [SerializeField] private ActiveZone m_portalMG;
    [SerializeField] private ActiveZone m_portalForward;
    [SerializeField] private ActiveZone m_zoneTipDoorTrap;
    [SerializeField] private ActiveZone m_zoneTipTrap;
    [SerializeField] private ActiveZone m_zoneZoomLock;
    [SerializeField] private Sprite m_layerSackEmpty;
    [SerializeField] private Sprite m_layerPatch;
    [SerializeField] private Sprite m_layerSackFull;
    [SerializeField] private CompositionSequence m_animTrapDown;
    [SerializeField] private CompositionSequence m_animDoorOpen;
    [SerializeField] private CompositionSequence m_animNicheOpen;

    /// <summary>
    /// These guards make ValidateLayers, which runs after every zoom close, handle the trap and the
    /// door only once per scene instance.
    /// </summary>
    private bool m_animTrapDownInProgress = false;
    private bool m_animDoorOpenInProgress = false;

    #region DaScene

    //-----------------------------------------------------------------------------

    public override void Awake()
    {
        base.Awake();
        RegisterClosesApplyTool("106_patch", "zone_zoom_sack");

        // Needle and thread is registered only once the patch flag is set. OnZoomClose repeats
        // this check because the flag can change while a zoom is open.
        if (GameState.Has("107_patch_applied"))
        {
            RegisterClosesApplyTool("106_needle_thread", "zone_zoom_sack");
        }
        RegisterClosesApplyTool("105_heavy_sack", "zone_zoom_stone");
        RegisterClosesApplyTool("103_skull_key", "zone_zoom_lock");

        CreateLevelLink("portal_back", "106_secret_room", Cursor.Type.MoveDown);
        CreateMGLink(m_portalMG, "107_mg_octopus", Cursor.Type.Zoom);
        CreateLevelLink(m_portalForward, "108_cave_bridge", Cursor.Type.MoveUp);
        CreateZoomLink(m_zoneZoomNiche, "107_zoom_niche");
        CreateZoomLink("zone_zoom_sack", "107_zoom_sack");
        CreateZoomLink("zone_zoom_stone", "107_zoom_stone");
        CreateZoomLink(m_zoneZoomLock, "107_zoom_lock");
        ShowTipOnClick(m_zoneTipDoorTrap, "107_tip_trap");
        ShowTipOnClick(m_zoneTipTrap, "107_tip_trap");

        m_zoneZoomNiche.Hide();
        m_zoneZoomLock.Hide();
        m_portalForward.Hide();
        m_layerSackFull.Hide();
        m_animTrapDown.Stop();
        m_animDoorOpen.Stop();
        m_animNicheOpen.Stop();
        m_layerPatch.Hide();

        AddAttractionStar(m_portalMG);

        AudioSystem.PlayInternoise("CE/107/idle");
        Profiles.current.journal.GoalsRemove("goals_103_0");
    }

    //-----------------------------------------------------------------------------

    public override void Start()
    {
        base.Start();
        if (GameState.Has("CE_ShakeDaGround"))
        {
            MakeDaShake(true, true);
        }

        // After the octopus minigame the portal goes away and the niche opens. On the first visit
        // it animates with a sound; later it is rewound to its end. The zoom zone is shown once
        // the niche is open.
        if (GameState.Has("107_mg_octopus_complete"))
        {
            m_portalMG.Hide();
            if (!GameState.Has("107_niche_open_anim"))
            {
                GameState.Set("107_niche_open_anim", true);
                PlaySound("CE/107/open_safe");
                m_animNicheOpen.Play();
                m_animNicheOpen.onFinish = delegate(CompositionSequence anim)
                {
                    m_zoneZoomNiche.Show();
                };
            }
            else
            {
                m_animNicheOpen.Rewind(true);
                m_zoneZoomNiche.Show();
            }
        }

        ValidateLayers();
    }

    //-----------------------------------------------------------------------------

    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);

        if (GameState.Has("107_patch_applied"))
        {
            RegisterClosesApplyTool("106_needle_thread", "zone_zoom_sack");
        }

        ValidateLayers();
    }

    //-----------------------------------------------------------------------------

    void ValidateLayers()
    {
        // Trap disarmed: the lock zoom becomes available and the trap tips go away. The tip after
        // 1 second and the sound come only the first time.
        if (GameState.Has("107_trap_disarmed") && !m_animTrapDownInProgress)
        {
            m_animTrapDownInProgress = true;
            m_zoneZoomLock.Activate();
            m_zoneTipDoorTrap.Hide();
            m_zoneTipTrap.Hide();

            if (!GameState.Has("107_trap_anim"))
            {
                AddTimer(1f, delegate { ShowTip("107_trap_done"); });
                GameState.Set("107_trap_anim", true);
                PlaySound("CE/107/trap_down");
                m_animTrapDown.Play();
            }
            else
            {
                m_animTrapDown.Rewind(true);
            }
        }

        // Door open: the lock zoom closes again and the forward portal opens, after the animation
        // when live or at once when rewound.
        if (GameState.Has("107_door_open") && !m_animDoorOpenInProgress)
        {
            m_zoneZoomLock.Hide();
            m_animDoorOpenInProgress = true;
            if (!GameState.Has("107_door_open_anim"))
            {
                GameState.Set("107_door_open_anim", true);
                PlaySound("CE/107/open_gate");
                m_animDoorOpen.Play();
                m_animDoorOpen.onFinish = delegate(CompositionSequence anim)
                {
                    m_portalForward.Activate();
                };
            }
            else
            {
                m_animDoorOpen.Rewind(true);
                m_portalForward.Activate();
            }
        }

        if (GameState.Has("107_patch_applied"))
        {
            m_layerPatch.Show();
        }

        // This runs after the patch check, so once the empty sack tool is held, the sack and patch
        // layers stay hidden even with the patch flag set.
        if (Tools.Have("107_empty_sack"))
        {
            m_layerSackEmpty.Hide();
            m_layerPatch.Hide();
        }
    }

    #endregion
}
