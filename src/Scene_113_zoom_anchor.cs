/*
 * Runs the anchor zoom. Applying 111_anchor reveals a use zone and the anchor animation, and
 * clicking that zone sets 113_anchor_done and moves the boat street hidden-object scene to state
 * 4.
 */
using UnityEngine;

public class Scene_113_zoom_anchor : ZoomScene
{
    [SerializeField] private CompositionSequence m_animUseAnchor;
    [SerializeField] private ActiveZone m_zoneApplyAnchor;
    [SerializeField] private ActiveZone m_zoneUseAnchor;

    public Scene_113_zoom_anchor()
    {
    }

    public override void Awake()
    {
        base.Awake();

        m_animUseAnchor.Stop();
        m_animUseAnchor.Hide();

        m_zoneUseAnchor.Hide();

        this.ShowTipOnClick(m_zoneApplyAnchor, "113_apply_anchor");
    }

    public override void Start()
    {
        base.Start();

        AddApplyToolTask("111_anchor", m_zoneApplyAnchor, (task) =>
        {
            m_zoneApplyAnchor.Hide();
            m_zoneUseAnchor.Activate();
            ShowItemForTask(m_animUseAnchor, task);
            // The tip, and later the sound and drop animation, appear only the first time; an
            // already completed task just restores the layers.
            if (!task.complete)
                ShowTip("113_anchor_applied");
        });

        AddTriggerTask(m_zoneUseAnchor, (task) =>
        {
            GameState.Set("113_anchor_done");
            HOState.ProgressTo("111_boat_street_ho", 4);

            m_zoneUseAnchor.Hide();
            if (!task.complete)
            {
                PlaySound("CE/113/anchor_drop");
                ShowTip("113_anchor_done");
                m_animUseAnchor.Play();
                // The zoom closes when the drop animation ends; on a revisit it closes at once.
                DisableAt(m_animUseAnchor.duration);
            }
            else Disable();
        });

        RecalcTasksFlag();
    }
}
