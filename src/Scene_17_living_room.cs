/*
 * Sets up a room whose layers and portals are rebuilt from GameState flags. Awake registers tools
 * and links and hides optional parts, and Start shows what the flags already allow. OnZoomClose
 * reacts to flags set inside the linked zooms, animating newly earned changes once. Fireplace tool
 * registration follows a firewood, matches and scoop chain and is recomputed on every zoom close.
 * The rat and silhouette animations restart themselves from their onFinish handlers after random
 * delays.
 */
using System;
using UnityEngine;

using Object = UnityEngine.Object;

public class Scene_17_living_room : QuestScene {
    [SerializeField] private Sprite m_layerDoorOpen;
    [SerializeField] private Sprite m_layerShip;

    [SerializeField] private ActiveZone m_portalForward;
    [SerializeField] private ActiveZone m_portalRight;
    [SerializeField] private ActiveZone m_portalMG;

    [SerializeField] private Sprite m_videoStairwayOpen;
    [SerializeField] private Sprite m_stairwayOpen;

    [SerializeField] private CompositionSequence m_animRat;
    [SerializeField] private CompositionSequence m_animFireplace;
    [SerializeField] private CompositionSequence m_animSilouette;

    [SerializeField] private Sprite m_hatchClosed;
    [SerializeField] private Sprite m_hatchOpen;
    [SerializeField] private Sprite m_hatchMask;

    [SerializeField] private Sprite m_layerPaper;

    private bool m_isHatchClosed = true;

    public override void Awake () {
        base.Awake();

        // These registrations are fixed; the fireplace tools depend on progress flags and go
        // through RegisterFirePlaceTools.
        RegisterClosesApplyTool("18_boil", GetObject<ActiveZone>("zone_zoom_window"));
        RegisterClosesApplyTool("17_hatch_ring", GetObject<ActiveZone>("zone_zoom_hatch"));
        RegisterClosesApplyTool("18_ship", "zone_zoom_ship");
        RegisterClosesApplyTool("19_firewood", "zone_zoom_fireplace");

        RegisterFirePlaceTools();

        CreateLevelLink("portal_back", "16_lighthouse_entrance", Cursor.Type.MoveDown);
        CreateLevelLink(m_portalRight, "18_lighthouse_underground", Cursor.Type.MoveRightDown);
        CreateLevelLink(m_portalForward, "24_house_exit", Cursor.Type.MoveUp);
        CreateLevelLink(m_portalMG, "17_mg_hexagon", Cursor.Type.Zoom);

        CreateZoomLink("zone_zoom_window", "17_zoom_window");
        CreateZoomLink("zone_zoom_fireplace", "17_zoom_fireplace");
        CreateZoomLink("zone_zoom_ship", "17_zoom_ship");
        CreateZoomLink("zone_zoom_hatch", "17_zoom_hatch");

        m_layerDoorOpen.Hide();
        m_layerShip.Hide();
        m_portalForward.Hide();
        m_portalRight.Hide();
        m_portalMG.Hide();

        m_videoStairwayOpen.Hide();
        m_stairwayOpen.Hide();

        m_animRat.Stop();
        m_animFireplace.Hide();

        m_animSilouette.Stop();
        m_animSilouette.Hide();

        m_hatchOpen.Hide();

        AudioSystem.PlayMusic("mayak_killer_3");
        AudioSystem.PlayInternoise("17/idle");
    }

    public override void Start () {
        base.Start();

        if (GameState.Has("17_ship_solved")) {
            m_portalForward.Show();
            m_layerDoorOpen.Show();
        }

        if (GameState.Has("17_paper_taken")) {
            m_layerPaper.Hide();
        }

        if (GameState.Has("17_hatch_open")) {
            m_portalMG.Show();
            m_hatchOpen.Show();

            m_isHatchClosed = false;
        }
        // Runs after the hatch block, so a solved hexagon hides the MG portal even though
        // 17_hatch_open has just shown it.
        if (GameState.Has("17_mg_hexagon_complete")) {
            m_portalMG.Hide();
            // 17_hatch_anim is set before the timers fire, so the stairway animation plays on one
            // visit only; later visits take the else branch and show the end state directly. The
            // video and hatch fade start at 1 s, and the static stairway and right portal appear
            // at 3.5 s.
            if(!GameState.Has("17_hatch_anim")) {
                GameState.Set("17_hatch_anim", true);
                m_videoStairwayOpen.Show();

                AddTimer(1.0f, delegate (Timer tm) {
                    PlaySound("17/stair");
                    m_videoStairwayOpen.PlayVideo(false);
                    m_hatchClosed.FadeOut(1.0f);
                    m_hatchOpen.FadeOut(1.0f);
                    m_hatchMask.FadeOut(1.0f);

                    AddTimer(2.5f, delegate (Timer timer) {
                        m_videoStairwayOpen.Hide();
                        m_stairwayOpen.Show();
                        m_portalRight.Show();
                    });
                });
            }
            else {
                m_stairwayOpen.Show();
                m_portalRight.Show();
                m_hatchClosed.Hide();
                m_hatchOpen.Hide();
                m_hatchMask.Hide();
            }
        }

        if (GameState.Has("17_ship_inplace")) {
            m_layerShip.Show();
        }

        if (!GameState.Has("24_house_exit_visited")) {
            m_animSilouette.Show();
            m_animSilouette.onFinish += RestartManualCycledAnim;
            RestartManualCycledAnim(m_animSilouette);
        }

        m_animRat.onFinish += RestartManualCycledAnim;
        // The rat starts after a random 3 to 5 s; its onFinish handler then restarts it.
        m_animRat.PlayAt(Randomizer.Float(3.0f, 5.0f));

        RecalcTasksFlag();
    }

    /// <summary>
    /// Each later flag removes the previous stage's tool. Placed firewood registers the matches,
    /// used matches swap them for the scoop, and a used scoop removes that too.
    /// </summary>
    private void RegisterFirePlaceTools() {
        if (GameState.Has("17_place_firewood")) {
            RegisterClosesApplyTool("03_matches", "zone_zoom_fireplace");
        }
        if (GameState.Has("17_use_matches")) {
            RegisterClosesApplyTool("19_scoop", "zone_zoom_fireplace");
            RemoveClosesApplyTool("03_matches", GetObject<ActiveZone>("zone_zoom_fireplace"));
        }
        if (GameState.Has("17_scoop_use")) {
            RemoveClosesApplyTool("19_scoop", GetObject<ActiveZone>("zone_zoom_fireplace"));
        }
    }

    public override void OnZoomClose(ZoomScene zoom) {
        base.OnZoomClose(zoom);

        // Rerun here because the fireplace zoom sets these flags while it is open.
        RegisterFirePlaceTools();

        // The visibility check keeps the door animation from repeating on later closes; Start
        // shows an already open door without animation.
        if (GameState.Has("17_ship_solved") && !m_layerDoorOpen.visible) {
            AddTimer(1.0f, delegate (Timer t) {
                PlaySound("17/open_hatch");
                m_layerDoorOpen.Show();
                m_layerDoorOpen.FadeIn(1.0f);
                m_portalForward.Show();
            });
        }

        if (GameState.Has("17_paper_taken")) {
            m_layerPaper.Hide();
        }

        // m_isHatchClosed makes the hatch fade play once per scene instance; Start clears it when
        // the hatch was already open.
        if (GameState.Has("17_hatch_open") && !GameState.Has("17_mg_hexagon_complete")) {
            m_portalMG.Show();
            if (m_isHatchClosed) {
                m_isHatchClosed = false;
                AddTimer(1.0f, delegate (Timer timer) {
                    PlaySound("17/stair_hatch");
                    m_hatchOpen.Show();
                    m_hatchOpen.FadeIn(1.0f);
                });
            }
        }

        if (GameState.Has("17_ship_inplace")) {
            m_layerShip.Show();
        }

        // Re-registers the ring while Tools.HaveAlive still reports it.
        if (Tools.HaveAlive("17_hatch_ring"))
        {
            RegisterClosesApplyTool("17_hatch_ring", GetObject<ActiveZone>("zone_zoom_hatch"));
        }

        // The flag checks inside make this do nothing before the scoop is used or after the screen
        // has been shown.
        Scene_17_zoom_fireplace.ShowCoalFoundScreenIfNeed();
    }

    /// <summary>
    /// Used as an onFinish handler, so each finished run schedules the next. The first random time
    /// applies only to other sequences; the silhouette waits 15 to 25 s through a TimeBomb and
    /// plays with its sound.
    /// </summary>
    private void RestartManualCycledAnim(CompositionSequence seq){
        var time = Randomizer.Float(5.0f, 12.0f);
        if (seq == m_animSilouette) {
            time = Randomizer.Float(15.0f, 25.0f);
            gameObject.AddComponent<TimeBomb>().Initialize(time).OnTime += () => {
                PlaySound("17/siluet");
                seq.Play();
            };
        }
        else {
            seq.PlayAt(time);
        }
    }

    /// <summary>
    /// Falls back to the ship zone only when the base finds no hint and the ship is sawn and placed
    /// but not yet solved.
    /// </summary>
    public override Vector2? HintCandidate() {
        var position = base.HintCandidate();
        if (!position.HasValue && GameState.Has("17_ship_solution_sawn") && GameState.Has("17_ship_inplace") && !GameState.Has("17_ship_solved")) {
            position = GetObject<ActiveZone>("zone_zoom_ship").globalPos;
        } 
        return position;
    }
}
