/*
 * Quest scene on the cemetery ship. It has zooms for the cell and the trap, links up, back and to
 * a hidden-object scene, and a deck that collapses when clicked. Trap tools are registered in
 * stages: the boards always, the nails after 09_insert_boards, and the hammer after
 * 09_insert_nails. OnZoomClose repeats these checks, so each new stage takes effect on return from
 * a zoom. Two rat animations repeat with random pauses. Triggering the deck moves the ship's
 * hidden-object scene to level 1 and refreshes its portal.
 */
using UnityEngine;

public class Scene_09_cemetery_ship : QuestScene
{
    [SerializeField] private ActiveZone m_triggerDeck;
    [SerializeField] private HOPortal m_hoPortal;

    [SerializeField] private CompositionSequence m_animFallDown;
    [SerializeField] private CompositionElement m_animCrash;

    [SerializeField] private CompositionSequence m_rat1Anim;
    [SerializeField] private CompositionSequence m_rat2Anim;

    [SerializeField] private Sprite m_board;

    public override void Awake()
    {
        base.Awake();

        RegisterClosesApplyTool("11_boards", GetObject<ActiveZone>("zone_zoom_trap"));

        if (GameState.Has("09_insert_boards"))
        {
            RegisterClosesApplyTool("05_nails", GetObject<ActiveZone>("zone_zoom_trap"));
        }

        if (GameState.Has("09_insert_nails"))
        {
            RegisterClosesApplyTool("08_hammer", GetObject<ActiveZone>("zone_zoom_trap"));
        }
        RegisterClosesApplyTool("10_boat_hook", GetObject<ActiveZone>("zone_zoom_cell"));

        Profiles.current.journal.GoalsRemove("goals_page_8_0");

        CreateZoomLink("zone_zoom_cell", "09_zoom_cell");
        CreateZoomLink("zone_zoom_trap", "09_zoom_trap");

        CreateLevelLink("portal_up", "10_cemetery_ship_stern", Cursor.Type.MoveLeftUp);
        CreateLevelLink("portal_back", "08_cemetery", Cursor.Type.MoveDown);
        CreateHOLink("portal_ho", "09_cemetery_ship_ho");

        m_animFallDown.Stop();

        // The board sprite is destroyed once the ship ladder is held, and the field is set to null
        // so the later check in OnZoomClose skips it.
        if (m_board != null && Tools.Have("09_ship_ladder"))
        {
            Destroy(m_board.gameObject);
            m_board = null;
        }

        m_rat1Anim.Stop();
        m_rat2Anim.Stop();

        // Each rat restarts itself from onFinish. The first plays start after 2 to 5 and 6 to 8
        // seconds, and each later play starts 3 to 8 seconds after the previous one ends.
        m_rat1Anim.onFinish += RestartManualCycledAnim;
        m_rat2Anim.onFinish += RestartManualCycledAnim;

        m_rat1Anim.PlayAt(Randomizer.Float(2f, 5f));
        m_rat2Anim.PlayAt(Randomizer.Float(6f, 8f));
    }

    /// <summary>
    /// Shared by both rats: onFinish passes in the finished sequence, so this one handler restarts
    /// whichever rat just ended.
    /// </summary>
    private void RestartManualCycledAnim(CompositionSequence seq)
    {
        seq.PlayAt(Randomizer.Float(3f, 8f));
    }

    public override void Start()
    {
        base.Start();
        m_hoPortal.ShowIfNeeded();

        AudioSystem.StopMusic();

        AudioSystem.PlayInternoise("09/internoise");
        AudioSystem.PlayRandomFxSound("09/fx");

        m_triggerDeck.cursor = Cursor.Type.HandAnimated;
        AddAttractionStar(m_triggerDeck);

        AddTriggerTask(m_triggerDeck, task =>
        {
            m_triggerDeck.Hide();

            // A live trigger plays the collapse and shows the tip one second later. The story page
            // is added only if the cell zoom has already been visited. A completed trigger jumps
            // to the end state instead, with the crash element set to frame 14.
            if (!task.complete)
            {
                PlaySound("09/deck_collapses");

                m_animFallDown.Play();
                m_animCrash.PlayAnimation(ChangeType.StartToEnd);

                gameObject.AddComponent<Timer>().Init(1f, timer =>
                {
                    ShowTip("09_deck_collapse");
                    GameState.SetIfNot("09_deck_collapse");

                    if (GameState.Has("09_zoom_cell_visited"))
                    {
                        Profiles.current.journal.AddPage("story_page_11");
                    }
                });
            }
            else
            {
                m_animFallDown.Rewind();
                m_animCrash.frame = 14;
            }

            // Runs on both paths, so the portal refresh below always sees the new progress level.
            HOState.ProgressTo("09_cemetery_ship_ho", 1);

            m_hoPortal.ShowIfNeeded();
        });
        
        ShowTipOnClick("tip_rope", "09_rope");
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        if (GameState.Has("09_insert_boards"))
        {
            RegisterClosesApplyTool("05_nails", GetObject<ActiveZone>("zone_zoom_trap"));
        }

        if (GameState.Has("09_insert_nails"))
        {
            RegisterClosesApplyTool("08_hammer", GetObject<ActiveZone>("zone_zoom_trap"));
        }

        // This is the same board removal as in Awake, checked here only when the trap zoom closes.
        if (zoom.name == "09_zoom_trap" && m_board != null && Tools.Have("09_ship_ladder"))
        {
            Destroy(m_board.gameObject);
            m_board = null;
        }
        base.OnZoomClose(zoom);
    }
}
