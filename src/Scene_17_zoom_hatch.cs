/*
 * Chains three steps: taking the paper reveals the ring zone, and applying the ring reveals the
 * open zone. Opening sets 17_hatch_open and disables the zoom, and the room scene reacts to that
 * on close.
 */
using UnityEngine;

using Object = UnityEngine.Object;

public class Scene_17_zoom_hatch : ZoomScene {
    [SerializeField] private Sprite m_layerRing;
    [SerializeField] private Sprite m_layerEyes;
    [SerializeField] private Sprite m_layerPaper;
    [SerializeField] private Sprite m_layerPaperBig;

    [SerializeField] private ActiveZone m_zoneApplyRing;
    [SerializeField] private ActiveZone m_zoneOpenHatch;
    [SerializeField] private ActiveZone m_zoneTakePaper;

    public override void Awake () {
        base.Awake();
        m_zoneOpenHatch.Hide();
        m_zoneApplyRing.Hide();

        m_layerRing.Hide();
        m_layerEyes.Hide();

        ShowTipOnClick(m_zoneApplyRing, "17_no_ring_zoom");
    }

    public override void Start () {
        base.Start();

        // The ring zone is activated in both branches, so a restored paper task also restores
        // access to the ring step.
        AddTriggerTask(m_zoneTakePaper, delegate(Task task) {
            m_zoneTakePaper.Hide();
            m_zoneApplyRing.Activate();
            if (!task.complete) {
                m_layerPaper.FadeOut();
                ShowPostCard(m_layerPaperBig, () => {
                    FlyToDiary(m_layerPaperBig, "story_page_15");
                });
                GameState.Set("17_paper_taken", true);
                // The tip appears one second after the paper is taken.
                AddTimer(1, delegate {
                    ShowTip("17_paper_flew");
                });
            } else {
                m_layerPaper.Hide();
            }
        });

        AddApplyToolTask("17_hatch_ring", m_zoneApplyRing, delegate (Task task) {
            if (!task.complete) {
                PlaySound("17/insert_iron_ring");
            }

            m_zoneApplyRing.Hide();
            m_zoneOpenHatch.Activate();

            // The ring and eyes layers are both driven by the ring task.
            ShowItemForTask(m_layerRing, task);
            ShowItemForTask(m_layerEyes, task);
        });

        // This callback does not check task.complete, so the sound and flag run each time it
        // fires.
        AddTriggerTask(m_zoneOpenHatch, delegate(Task task) {
            AudioSystem.PlaySound("17/open_hatch");
            GameState.Set("17_hatch_open", true);
            Disable();
        });

        RecalcTasksFlag();
    }
}
