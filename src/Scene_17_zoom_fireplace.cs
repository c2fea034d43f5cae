/*
 * Drives the fireplace zoom through firewood, matches and scoop apply tasks, each revealing the
 * next zone, then hands out the coal with a one-time found screen. A separate trigger turns the
 * note into a journal page. The GameState flags set here are read by the room scene to choose
 * which tools this zoom accepts.
 */
using UnityEngine;

public class Scene_17_zoom_fireplace : ZoomScene {
    [SerializeField] private Sprite m_layerCoal;
    [SerializeField] private CompositionSequence m_animFire;
    [SerializeField] private CompositionSequence m_animTakeCoal;
    [SerializeField] private Sprite m_layerFirewood;

    [SerializeField] private ActiveZone m_zoneApplyFirewood;
    [SerializeField] private ActiveZone m_zoneApplyMatches;
    [SerializeField] private ActiveZone m_zoneTakeCoal;
    [SerializeField] private ActiveZone m_tipCandle1;
    [SerializeField] private ActiveZone m_tipCandle2;
    [SerializeField] private ActiveZone m_tipShip;

    [SerializeField] private Sprite m_layerNote;
    [SerializeField] private Sprite m_layerNoteBig;
    [SerializeField] private ActiveZone m_zoneTakeNote;

    public override void Awake () {
        base.Awake();
        // Fire, coal and the later zones start hidden; the task callbacks reveal them in order.
        m_layerCoal.Hide();

        m_animFire.Stop();
        m_animFire.Hide();

        m_layerFirewood.Hide();

        m_animTakeCoal.Stop();
        m_animTakeCoal.Hide();

        m_zoneApplyMatches.Hide();
        m_zoneTakeCoal.Hide();

        CreateZoomLink("zone_zoom_photo", "17_zoom_photo");

        ShowTipOnClick(m_zoneApplyFirewood, "17_no_wood");
        ShowTipOnClick(m_zoneApplyMatches, "17_fireplace");
        ShowTipOnClick(m_tipCandle1, "17_candles");
        ShowTipOnClick(m_tipCandle2, "17_candles");
        ShowTipOnClick(m_tipShip, "17_ship");
        ShowTipOnClick(m_zoneTakeCoal, "17_take_coal");

        AddAttractionStar(m_zoneTakeNote);
    }

    public override void Start () {
        base.Start();

        // The firewood layer is shown through ShowItemForTask for both new and complete tasks, and
        // the matches zone appears only after this step.
        AddApplyToolTask("19_firewood", m_zoneApplyFirewood, delegate (Task task) {
            if (!task.complete) {
                GameState.Set("17_place_firewood", true);
                PlaySound("17/insert_wood");
            }
            m_zoneApplyFirewood.Hide();
            m_zoneApplyMatches.Show();
            ShowItemForTask(m_layerFirewood, task);
        });

        AddApplyToolTask("03_matches", m_zoneApplyMatches, delegate (Task task) {
            m_zoneApplyMatches.Hide();
            if (!task.complete) {
                GameState.Set("17_use_matches", true);
                m_animFire.Show();
                m_animFire.Play();

                PlaySound("17/zoom_fireplace");

                // The firewood vanishes 2 s into the fire animation, and the coal becomes takeable
                // at 3 s.
                AddTimer(2.0f, delegate (Timer timer) {
                    m_layerFirewood.Hide();
                });

                AddTimer(3.0f, delegate (Timer t) {
                    m_zoneTakeCoal.Activate();
                    m_layerCoal.Show();
                });

                InventoryPanel.instance.DropActiveTool(true);
            }
            else {
                // Restoring a lit fire skips the animation and shows the coal zone at once.
                m_zoneTakeCoal.Show();
                m_layerCoal.Show();
                m_layerFirewood.Hide();
            }
        }, true);

        // The scoop is applied on the coal zone itself, so coal can only be taken after the
        // matches step has revealed it.
        AddApplyToolTask("19_scoop", m_zoneTakeCoal, delegate (Task task) {
            m_zoneTakeCoal.Hide();
            if (!task.complete) {
                PlaySound("17/get_coal");

                m_animTakeCoal.Show();
                m_animTakeCoal.Play();

                GameState.Set("17_scoop_use", true);
                Tools.Add("17_coal");

                HOState.ProgressTo("12_ship_street_ho", 4);

                // The found screen waits for the take animation to end.
                m_animTakeCoal.onFinish = delegate(CompositionSequence seq) {
                    ShowCoalFoundScreenIfNeed();
                };

                InventoryPanel.instance.DropActiveTool(true);
            }
        }, true);

        // The small note sprite is destroyed in both branches. Only a new take shows the postcard
        // and flies it to the diary; a complete one adds the page directly.
        AddTriggerTask(m_zoneTakeNote, delegate(Task task) {
            m_zoneTakeNote.Hide();
            Destroy(m_layerNote.gameObject);
            if (!task.complete) {
                ShowPostCard(m_layerNoteBig, () => {
                    FlyToDiary(m_layerNoteBig, "story_page_16_Letter");
                });
            } else {
                Profiles.current.journal.AddPage("story_page_16_Letter");
            }
        });

        RecalcTasksFlag();
    }

    /// <summary>
    /// Static so the room scene can call it on zoom close. The 17_coal_screen_showed flag makes the
    /// screen show at most once, and only after the scoop has been used.
    /// </summary>
    public static void ShowCoalFoundScreenIfNeed() {
        if (!GameState.Has("17_coal_screen_showed") && GameState.Has("17_scoop_use")) {
            GameState.Set("17_coal_screen_showed", true);
            ToolFoundScreen.Show(Tools.Get("17_coal"), delegate (ToolFoundScreen tfs) {
                InventoryPanel.Reload();
            });
        }
    }

    public override void OnToolFound(Task task)
    {
        base.OnToolFound(task);
    }
}
