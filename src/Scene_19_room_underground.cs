/*
 * Quest room below the lighthouse: Awake wires the exits, zooms and hidden-object portal, and
 * Start restores state from GameState and Tools. The brick wall and straw layers are checked again
 * whenever a zoom closes, because the zooms change the flags they depend on. Three ambient
 * animations loop with random gaps, and the bell trigger swaps the idle bats for the fly-away
 * sequence.
 */
using UnityEngine;

public class Scene_19_room_underground : QuestScene
{
    [SerializeField] private CompositionSequence m_animBat;
    [SerializeField] private CompositionSequence m_animCaterpillar;
    [SerializeField] private CompositionSequence m_animBug;
    [SerializeField] private Sprite m_layerBrick;
    [SerializeField] private HOPortal m_portalHO;
    [SerializeField] private Sprite m_straw1;
    [SerializeField] private Sprite m_straw2;
    [SerializeField] private Sprite m_straw3;
    [SerializeField] private Sprite m_bellIdle;
    [SerializeField] private CompositionSequence m_animBatsIdle;
    [SerializeField] private CompositionSequence m_animBatsFlyAway;
    [SerializeField] private ActiveZone m_zoneHitBell;
    
    /// <summary>
    /// Tracks whether the brick layer still shows, so the fade-out after a zoom runs at most once.
    /// </summary>
    private bool m_layerBrickVisible = true;

    public override void Awake()
    {
        base.Awake();
        RegisterClosesApplyTool("12_pick_axe", "zone_zoom_brick");

        // Raises the room's hidden-object scene to at least stage 1 on entry.
        HOState.ProgressTo("19_room_underground_ho", 1);

        CreateLevelLink("portal_back", "18_lighthouse_underground", Cursor.Type.MoveDown);
        CreateZoomLink("zone_zoom_brick", "19_zoom_brick");
        CreateZoomLink("zone_zoom_straw", "19_zoom_straw");
        CreateHOLink(m_portalHO, "19_room_underground_ho");

        m_animBat.Stop();
        m_animCaterpillar.Stop();
        m_animBug.Stop();

        m_animBatsFlyAway.Stop();
        m_animBatsFlyAway.Hide();
        
        AddAttractionStar(m_zoneHitBell);
        AudioSystem.ContinueMusic();
    }

    public override void Start()
    {
        base.Start();

        m_portalHO.ShowIfNeeded();

        if (GameState.Has("19_wall_broken"))
        {
            m_layerBrick.Hide();
            m_layerBrickVisible = false;
        }

        // Each finish reschedules the same sequence, so every animation keeps repeating with a new
        // delay.
        m_animBat.onFinish += RestartRandomlyCycledAnim;
        m_animCaterpillar.onFinish += RestartRandomlyCycledAnim;
        m_animBug.onFinish += RestartRandomlyCycledAnim;

        RestartRandomlyCycledAnim(m_animBat);
        RestartRandomlyCycledAnim(m_animCaterpillar);
        RestartRandomlyCycledAnim(m_animBug);

        ValidateStrawLayers();

        AddTriggerTask(m_zoneHitBell, task =>
        {
            m_zoneHitBell.Hide();
            m_animBatsIdle.Stop();
            m_animBatsIdle.Hide();
            m_bellIdle.Hide();
            m_bellIdle.StopAnimation();
            m_animBatsFlyAway.Show();

            // A completed task skips playback and the bell sound, and calls Rewind(true) instead.
            if (task.complete) m_animBatsFlyAway.Rewind(true);
            else
            {
                m_animBatsFlyAway.Play();
                PlaySound("19/bell");
            }
        });
    }

    private void RestartRandomlyCycledAnim(CompositionSequence seq)
    {
        // A fresh delay between 3 and 8 is drawn for each run, so the three animations drift
        // apart.
        float delay = Randomizer.Float(3f, 8f);
        seq.PlayAt(delay);
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        base.OnZoomClose(zoom);

        // The brick zoom's pick-axe task sets 19_wall_broken; checking it here fades the wall out
        // on return from that zoom.
        if (m_layerBrickVisible && GameState.Has("19_wall_broken"))
        {
            m_layerBrickVisible = false;
            m_layerBrick.FadeOut(1f);
        }

        ValidateStrawLayers();
    }

    private void ValidateStrawLayers()
    {
        if (GameState.Has("19_straw_use_1")) m_straw1.Hide();
        if (GameState.Has("19_straw_use_2")) m_straw2.Hide();
        if (Tools.Have("19_scoop")) m_straw3.Hide();
    }
}
