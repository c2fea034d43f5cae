/*
 * Sets up the saloon's zoom links, level link and HO portal, calls ProgressTo on the saloon HO
 * state with 1, and loops a rat animation at random intervals. The open window and a full-strength
 * light ray appear only once "14_window_open" is set.
 */
using UnityEngine;

public class Scene_14_ship_saloon : QuestScene
{
    [SerializeField]
    HOPortal m_portalHO;
    [SerializeField]
    Sprite m_windowOpen;
    [SerializeField]
    CompositionSequence m_ratRunningAnim;
    [SerializeField]
    CompositionSequence m_windowRay;

    public override void Awake()
    {
        base.Awake();

        RegisterClosesApplyTool("14_empty_mug", "zone_zoom_floor");
        RegisterClosesApplyTool("13_window_lock", "zone_zoom_window");

        HOState.ProgressTo("14_ship_saloon_ho", 1);

        CreateZoomLink("zone_zoom_chair",  "14_zoom_chair");
        CreateZoomLink("zone_zoom_window", "14_zoom_window");
        CreateZoomLink("zone_zoom_floor",  "14_zoom_floor");

        CreateLevelLink("portal_back", "13_captain_room", Cursor.Type.MoveRightDown);
        CreateHOLink(m_portalHO, "14_ship_saloon_ho");

        m_windowOpen.Hide();

        m_windowRay.opacity = 0.5f;

        // Each time the rat animation finishes, it is replayed after a random delay of 4.5 to 9,
        // so it repeats irregularly.
        m_ratRunningAnim.Stop();
        m_ratRunningAnim.onFinish += RestartManualCycledAnim;
        RestartManualCycledAnim( m_ratRunningAnim );

        AudioSystem.ContinueMusic();
    }

    public override void Start()
    {
        base.Start();

        m_portalHO.ShowIfNeeded();

        ShowWindowOpen();
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        // Rechecked after every zoom closes, so a flag set inside a zoom shows without re-entering
        // the scene.
        ShowWindowOpen();
        base.OnZoomClose(zoom);
    }

    /// <summary>
    /// Only ever shows the open window; it never hides it again.
    /// </summary>
    void ShowWindowOpen()
    {
        if (GameState.Has("14_window_open"))
        {
            m_windowOpen.Show();
            m_windowRay.opacity = 1.0f;
        }
    }

    void RestartManualCycledAnim(CompositionSequence seq)
    {
        seq.PlayAt( Randomizer.Float(4.5f, 9.0f) );
    }
}
