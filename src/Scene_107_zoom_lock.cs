/*
 * Runs the lock close-up in three steps. Clicking the lock hides the skull and opens the key slot.
 * Applying 103_skull_key shows the key. Turning the key sets 107_door_open, which the corridor's
 * ValidateLayers turns into the open gate. The zoom disables itself one second after the turn.
 */
using UnityEngine;

public class Scene_107_zoom_lock : ZoomScene
{
    [SerializeField] private Sprite m_layerSkull;
    [SerializeField] private Sprite m_layerKey;
    [SerializeField] private ActiveZone m_zoneUseLock;
    [SerializeField] private ActiveZone m_zoneApplyKey;
    [SerializeField] private ActiveZone m_zoneUseKey;

    #region DaScene

    //-----------------------------------------------------------------------------

    public override void Awake()
    {
        base.Awake();

        m_zoneApplyKey.Hide();
        m_zoneUseKey.Hide();
        m_layerKey.Hide();
        ShowTipOnClick(m_zoneApplyKey, "107_apply_key");
        Profiles.current.journal.GoalsAdd("goals_107_1");
    }

    //-----------------------------------------------------------------------------

    public override void Start()
    {
        base.Start();

        AddTriggerTask(m_zoneUseLock, delegate(Task task)
        {
            if (!task.complete)
            {
                PlaySound("CE/107/use_lock");
            }
            m_zoneUseLock.Hide();
            m_zoneApplyKey.Activate();
            HideItemForTask(m_layerSkull, task);
        });

        AddApplyToolTask("103_skull_key", m_zoneApplyKey, delegate(Task task)
        {
            m_zoneApplyKey.Hide();
            m_zoneUseKey.Activate();
            ShowItemForTask(m_layerKey, task);
        }, false);

        AddTriggerTask(m_zoneUseKey, delegate(Task task)
        {
            GameState.Set("107_door_open", true);
            m_zoneUseKey.Hide();
            // Restored: the key is set straight to 180 degrees. Live: it rotates 180 degrees over
            // one second with a sound, matching the one-second DisableAt.
            if (task.complete)
            {
                m_layerKey.angle = 180f;
            }
            else
            {
                PlaySound("CE/107/rotate_key");
                m_layerKey.Rotate(180f, 1f);
            }
            DisableAt(1f);
        });
    }

    #endregion
}
