/*
 * Runs the window zoom. Applying the knife to the latch hides the zone, sets '115_window_open',
 * removes goals 114_0 and 115_0 and closes the zoom. The sound and the latch animation play only
 * when task.complete is false.
 */
using UnityEngine;

public class Scene_115_zoom_window : ZoomScene
{
    #region Members
    [SerializeField] private CompositionSequence m_animOpenLatch = null;

    [SerializeField] private ActiveZone          m_zoneApplyKnife = null;
    #endregion

    #region Functions
    public override void Awake()
    {
        base.Awake();

        // hide anim
        m_animOpenLatch.Stop();

        // show tip
        ShowTipOnClick(m_zoneApplyKnife,"115_apply_knife");
    }

    public override void Start()
    {
        base.Start();

        // opening window
        AddApplyToolTask("114_glass_knife", m_zoneApplyKnife,
        
            delegate(Task task)
            {
                m_zoneApplyKnife.Hide();

                GameState.Set("115_window_open",true);

                if (!task.complete)
                {
                    PlaySound("CE/115/open_window");

                    m_animOpenLatch.Play();
                    // The zoom stays open for the length of the latch animation. The else branch
                    // disables it at once.
                    DisableAt(m_animOpenLatch.duration);
                }
                else
                {
                    Disable();
                }

                // removing goals
                Profiles.current.journal.GoalsRemove("goals_114_0");
                Profiles.current.journal.GoalsRemove("goals_115_0");
            });
    }
    #endregion
}
