/*
 * Sets up the stairway location and drives its progress from GameState flags. Awake wires links to
 * the neighbouring locations, the four zooms and the weights minigame, along with tool targets and
 * journal goals. Start then restores or plays the gull, crab, door and bridge states according to
 * flags set here and in the zooms. When 02_door_open is set (the lock zoom sets it), OnZoomClose
 * enables the minigame portal and plays the door animation once. When 02_mg_weights_complete is
 * set, Start hides the minigame portal, lowers the bridge and shows the forward portal.
 */
using System;
using UnityEngine;

public class Scene_02_stairway : QuestScene
{
    [SerializeField]
    private Sprite m_layerMGComplete;
    [SerializeField]
    private Sprite m_gullsIdleAnim;
    [SerializeField]
    private Sprite m_gullsFlyAnim;
    [SerializeField]
    private ActiveZone m_zoneScareGulls;
    [SerializeField]
    private ActiveZone m_zoneZoomBoat;
    [SerializeField]
    private ActiveZone m_zoneScareCrab;
    [SerializeField]
    private Sprite m_crab1_anim;
    [SerializeField]
    private Sprite m_crab2_anim;
    [SerializeField]
    private ActiveZone m_portalForward;
    [SerializeField]
    private ActiveZone m_portalMG2;
    [SerializeField]
    private CompositionSequence m_doorOpenAnim;
    [SerializeField]
    private CompositionSequence m_bridgeDownAnim;


    public override void Awake()
    {
        base.Awake();
        // The minigame portal stays hidden until the door has been opened through the lock zoom.
        m_portalMG2.Hide();
        RegisterClosesApplyTool("01_key", this.GetObject<ActiveZone>("zone_zoom_lock", false));
        RegisterToolsOnBarrel();

        this.GetObject<Sprite>("background", false).ignoreMouse = true;

        CreateLevelLink("portal_back", "01_shore", Cursor.Type.MoveDown);
        CreateLevelLink("portal_forward", "03_boat_street");
        CreateMGLink("portal_mg_blocks", "02_mg_weights", Cursor.Type.Zoom);

        CreateZoomLink("zone_zoom_barrel", "02_zoom_barrel");
        CreateZoomLink("zone_zoom_boat", "02_zoom_boat");
        CreateZoomLink("zone_zoom_lock", "02_zoom_lock");
        CreateZoomLink("zone_zoom_plate", "02_zoom_plate");

        ShowTipOnClick("tip_ladder", "02_ladder_1", "02_ladder_2", "02_ladder_3", "02_ladder_4");
        ShowTipOnClick("tip_door", "02_door");

        AudioSystem.StopMusic();
        AudioSystem.PlayInternoise("02/02_internoise");
        AudioSystem.PlayRandomFxSound("02/02_fx");

        m_zoneZoomBoat.Hide();
        m_gullsFlyAnim.Hide();

        // Goal 2_1 is removed right away if the key tool is already in the TAKEN state.
        Profiles.current.journal.GoalsAdd("goals_page_2_0");
        Profiles.current.journal.GoalsAdd("goals_page_2_1");
        Profiles.current.journal.GoalsAdd("goals_page_2_2");

        Tool keyTool = Profiles.current.GetTool("01_key");
        if (keyTool != null && keyTool.state == ToolState.TAKEN)
        {
            Profiles.current.journal.GoalsRemove("goals_page_2_1");
        }
        m_bridgeDownAnim.Rewind(false);
    }

    /// <summary>
    /// The corkscrew is always a barrel target. The powder flask becomes one only after
    /// 02_screw_take is set, and calling this again from OnZoomClose picks the flag up after the
    /// barrel zoom closes.
    /// </summary>
    private void RegisterToolsOnBarrel()
    {
        RegisterClosesApplyTool("19_corkscrew", "zone_zoom_barrel");
        if (GameState.Has("02_screw_take"))
            RegisterClosesApplyTool("09_powder_flask", "zone_zoom_barrel");
    }

    public override void Start()
    {
        Tutorial.SetCurrent(TutorialWindow.Create(this));
        Tutorial.ClearActiveResponders();
        base.Start();
        GameState.SetIfNot("t_Portal", true);

        Tutorial.InitSkipBtn();
        Tutorial.HideSkipBtn();
        Tutorial.CloseTutorialIfNeeded();
        Tutorial.Diary();

        m_doorOpenAnim.Stop();
        m_bridgeDownAnim.Stop();
        m_portalForward.Hide();

        // The end state (gulls gone, boat zoom active) is set either way; the flight sound and
        // animation play only when task.complete is false.
        AddTriggerTask(m_zoneScareGulls, delegate(Task task)
        {
            m_zoneScareGulls.Hide();
            m_zoneZoomBoat.Activate();
            m_gullsIdleAnim.Hide();

            if (!task.complete)
            {
                PlaySound("02/gulls_fly");
                m_gullsFlyAnim.Show();
                m_gullsFlyAnim.PlayAnimation(ChangeType.StartToEnd).onFinish += delegate
                {
                    m_gullsFlyAnim.Hide();
                };
            }
        });

        // The scared crab stays gone on later visits because its click stores 02_crab2_actived.
        if (GameState.Has("02_crab2_actived"))
        {
            m_crab2_anim.Hide();
            m_zoneScareCrab.Hide();
        }

        m_zoneScareCrab.onMouseClick += delegate(MouseResponder responder)
        {
            GameState.Set("02_crab2_actived", true);
            m_zoneScareCrab.Hide();
            m_crab2_anim.Show();
            m_crab2_anim.PlayAnimation(ChangeType.StartToEnd).onFinish += delegate
            {
                m_crab2_anim.Hide();
            };
        };

        // The stone-fall sound plays 2.63 seconds after each Start.
        gameObject.AddComponent<TimeBomb>().Initialize(2.63f).OnTime += () => { PlaySound("02/stones_fall"); };

        // When the door was opened earlier, the animation is rewound with true rather than played
        // again.
        if (GameState.Has("02_door_open_anim"))
        {
            m_doorOpenAnim.Rewind(true);
        }

        if (GameState.Has("02_door_open"))
        {
            m_portalMG2.Activate();
        }

        // On the first visit with the minigame complete, the bridge plays once, the forward portal
        // shows 2.5 s later and 02_bridge_down is stored. Later visits show the portal and rewind
        // the bridge at once. The ladder tip is destroyed in both cases.
        if (GameState.Has("02_mg_weights_complete"))
        {
            m_portalMG2.Hide();
            if (!GameState.Has("02_bridge_down"))
            {
                PlaySound("02/bridge_put_down");
                m_bridgeDownAnim.Play();
                m_portalForward.Invoke("Show", 2.5f);
                GameState.Set("02_bridge_down", true);
                DestroyImmediate(this.GetObject<ActiveZone>("tip_ladder", false).gameObject);
            }
            else
            {
                m_portalForward.Show();
                m_bridgeDownAnim.Rewind(true);
                DestroyImmediate(this.GetObject<ActiveZone>("tip_ladder", false).gameObject);
            }
            Profiles.current.journal.GoalsRemove("goals_page_2_0");
            Profiles.current.journal.GoalsAdd("goals_page_2_3");
        }
        else
        {
            // The completed-minigame layer stays hidden until 02_mg_weights_complete is set.
            m_layerMGComplete.Hide();
        }

        PlayCrabAnim();
    }

    /// <summary>
    /// Runs an endless idle loop: hide the crab, wait a Randomizer.Int(5, 15) delay, play its
    /// animation, then start over from onFinish. Each round adds a new TimeBomb component.
    /// </summary>
    private void PlayCrabAnim()
    {
        m_crab1_anim.Hide();
        gameObject.AddComponent<TimeBomb>().Initialize(Randomizer.Int(5, 15)).OnTime += delegate
        {
            m_crab1_anim.Show();
            m_crab1_anim.PlayAnimation(ChangeType.StartToEnd).onFinish += delegate
            {
                PlayCrabAnim();
            };
        };
    }

    /// <summary>
    /// Barrel tools are registered again first. Closing the lock zoom with 02_door_open set enables
    /// the minigame portal, and the door animation and sound run only once, guarded by
    /// 02_door_open_anim.
    /// </summary>
    public override void OnZoomClose(ZoomScene zoom)
    {
        RegisterToolsOnBarrel();
        if (zoom.name == "02_zoom_lock" && GameState.Has("02_door_open"))
        {
            m_portalMG2.Activate();
            if (!GameState.Has("02_door_open_anim"))
            {
                m_doorOpenAnim.Play();
                PlaySound("02/door_open");
                GameState.Set("02_door_open_anim", true);
            }
        }
        base.OnZoomClose(zoom);
    }

    /// <summary>
    /// Same tutorial wake-up as other scenes, but the skip button stays hidden here.
    /// </summary>
    public override void OnBecameTop()
    {
        Tutorial.FadeInIfNeeded();
        Tutorial.HideSkipBtn();
        Tutorial.ResumeActiveResponders();
        Tutorial.WindowFocus(base.name);
        base.OnBecameTop();
    }

    public override void OnResignTop()
    {
        Tutorial.SleepActiveResponders();
        base.OnResignTop();
    }
}
