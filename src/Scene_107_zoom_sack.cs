/*
 * Runs a three-step zoom puzzle. Applying the patch plays its animation and activates the needle
 * zone. Applying the threaded needle plays the sewing and activates the sack zone. Taking the sack
 * hides its layers and closes the zoom. Awake hides the animations and the later zones, so only
 * the first step is available at the start.
 */
using UnityEngine;

public class Scene_107_zoom_sack : ZoomScene
{
    [SerializeField] Sprite m_layerSack;
    [SerializeField] CompositionSequence m_animApplyPatch;
    [SerializeField] CompositionSequence m_animSewing;

    [SerializeField] ActiveZone m_zoneApplyPatch;
    [SerializeField] ActiveZone m_zoneApplyNeedle;
    [SerializeField] ActiveZone m_zoneTakeSack;

    #region Fucking Code

    public override void Awake()
    {
        base.Awake();

        m_animApplyPatch.Hide();
        m_animApplyPatch.Stop();
        m_animSewing.Stop();
        m_animSewing.Hide();

        m_zoneApplyNeedle.Hide();
        m_zoneTakeSack.Hide();

        ShowTipOnClick(m_zoneApplyPatch, "107_apply_patch");
        ShowTipOnClick(m_zoneApplyNeedle, "107_apply_needle");
    }

    public override void Start()
    {
        base.Start();

        AddApplyToolTask("106_patch", m_zoneApplyPatch, task =>
        {
            m_animApplyPatch.Show();
            m_zoneApplyPatch.Hide();
            GameState.Set("107_patch_applied", true);

            // When task.complete is already true, the step is rebuilt without sound or playback:
            // the animation is rewound and the next zone is activated directly.
            if (!task.complete)
            {
                PlaySound("CE/107/use_patch");
                m_animApplyPatch.Play();
                m_animApplyPatch.onFinish = (anim) =>
                {
                    m_zoneApplyNeedle.Activate();
                };
            }
            else
            {
                m_animApplyPatch.Rewind(true);
                m_zoneApplyNeedle.Activate();
            }
        },
        false);

        AddApplyToolTask("106_needle_thread", m_zoneApplyNeedle, task => {
            m_zoneApplyNeedle.Hide();
            m_animSewing.Show();
            if (!task.complete)
            {
                PlaySound("CE/107/use_needle");
                m_animSewing.Play();
                m_animSewing.onFinish = (anim) =>
                {
                    m_zoneTakeSack.Activate();
                    ShowTip("107_sack_ready");
                };
            }
            else
            {
                m_animSewing.Rewind(true);
                m_zoneTakeSack.Activate();
            }
        },
        false);

        // Hides every layer that shows the sack for this task, then disables the zoom.
        AddFindToolTask("107_empty_sack", m_zoneTakeSack, task => {
            HideItemForTask(m_animSewing, task);
            HideItemForTask(m_animApplyPatch, task);
            HideItemForTask(m_layerSack, task);

            Disable();
        });

        // Called only after all three tasks are registered.
        RecalcTasksFlag();

    }

    #endregion

}
