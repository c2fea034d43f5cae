/*
 * Door zoom where applying "05_ruler" breaks the lock. Whenever the handler runs it moves the
 * house hidden-object state to 1, sets "05_door_open" and disables the zoom after 2 seconds. The
 * sound, lock animation and removal of the Awake-added goal happen only on first completion.
 */
using UnityEngine;

public class Scene_05_zoom_door : ZoomScene
{
    public ActiveZone m_zoneApplyRuler;
    public CompositionSequence m_openLockAnim;

    public override void Awake()
    {
        base.Awake();

        ShowTipOnClick("zone_apply_ruler", new string[] { "05_door_zoom" });
        m_openLockAnim.Stop();

        Profiles.current.journal.GoalsAdd("goals_page_5_1");
    }

    public override void Start()
    {
        base.Start();

        AddApplyToolTask("05_ruler", m_zoneApplyRuler, delegate(Task task)
        {
            HOState.ProgressTo("05_house_inside_ho", 1);

            if (!task.complete)
            {
                PlaySound("05/broke_door");
                m_openLockAnim.Play();
                Profiles.current.journal.GoalsRemove("goals_page_5_1");
            }

            GameState.Set("05_door_open", true);

            DisableAt(2.0f);
        });
    }
}
