/*
 * Brick-wall zoom: applying 12_pick_axe sets 19_wall_broken, clears the page-19 goal and breaks
 * the wall to reveal a helmet. Taking the helmet as 19_helmet disables the zoom.
 */
using UnityEngine;

public class Scene_19_zoom_brick : ZoomScene
{
    [SerializeField] private CompositionSequence m_animBrakeWall;
    [SerializeField] private ActiveZone m_zoneApplyPickAxe;
    [SerializeField] private ActiveZone m_zoneTakeHelmet;
    [SerializeField] private Sprite m_layerHelmet;

    public override void Awake()
    {
        base.Awake();
        
        m_layerHelmet.Hide();
        ShowTipOnClick(m_zoneApplyPickAxe, "19_bricks_1", "19_bricks_2");

        m_animBrakeWall.Stop();
        m_animBrakeWall.Rewind(false);
        m_zoneTakeHelmet.Hide();
    }

    public override void Start()
    {
        base.Start();

        // The goal is added on each Start and removed by the pick-axe callback, including on
        // restored runs.
        Profiles.current.journal.GoalsAdd("goals_page_19_0");

        AddApplyToolTask("12_pick_axe", m_zoneApplyPickAxe, task =>
        {
            // SetIfNot leaves an existing flag alone; the room reads this flag on zoom close to
            // fade its brick layer.
            GameState.SetIfNot("19_wall_broken", true);
            Profiles.current.journal.GoalsRemove("goals_page_19_0");
            m_zoneApplyPickAxe.Hide();

            if (!task.complete)
            {
                PlaySound("19/wall_broke");
                m_animBrakeWall.Play();
                // A fresh break shows the helmet after 3 and fades it in over 1; a restored task
                // shows it at once after Rewind(true).
                AddTimer(3f, timer =>
                {
                    m_layerHelmet.Show();
                    m_layerHelmet.FadeIn(1f);
                    m_zoneTakeHelmet.Activate();
                });
            }
            else
            {
                m_animBrakeWall.Rewind(true);
                m_layerHelmet.Show();
                m_zoneTakeHelmet.Activate();
            }
        }, false);

        AddFindToolTask("19_helmet", m_zoneTakeHelmet, task =>
        {
            m_zoneTakeHelmet.Hide();
            m_layerHelmet.Hide();
        });

        RecalcTasksFlag();
    }
    
    public override void OnToolFound(Task task)
    {
        base.OnToolFound(task);
        Disable();
    }
}
