/*
 * Removing the cork reveals the window lock. Taking the lock clears the goal, sends the saloon
 * hidden-object scene to state 4 and disables the zoom.
 */
using UnityEngine;

public class Scene_13_zoom_tube : ZoomScene
{
    [SerializeField]
    Sprite m_layerClosed;
    [SerializeField]
    ActiveZone m_zoneOpenTube;
    [SerializeField]
    ActiveZone m_zoneTakeLock;

    public override void Awake()
    {
        base.Awake();
        m_zoneTakeLock.Hide();
    }

    public override void Start()
    {
        base.Start();

        AddTriggerTask(m_zoneOpenTube, delegate(Task task)
        {
            if (!task.complete)
            {
                PlaySound("13/remove_cork");
            }
            GameState.Set("13_tubes_open", true);
            m_zoneOpenTube.Hide();
            m_zoneTakeLock.Activate();
            HideItemForTask(m_layerClosed, task);
        });

        AddFindToolTask("13_window_lock", m_zoneTakeLock, delegate(Task task)
        {
            Profiles.current.journal.GoalsRemove("goals_page_14_0");
            m_zoneTakeLock.Hide();
            // State 4 is the value the saloon HO scene checks to add its extra items and the mug
            // task.
            HOState.ProgressTo("14_ship_saloon_ho", 4);
            Disable();
        });

        RecalcTasksFlag();
    }
}
