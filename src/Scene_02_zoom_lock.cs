/*
 * Lock close-up. Applying the key shows it in the lock and activates a zone to turn it. Turning it
 * fades the lock and key out, removes goal 2_2 and disables the zoom. Both branches set
 * 02_door_open, which the stairway reads when this zoom closes.
 */
using System;
using UnityEngine;

public class Scene_02_zoom_lock : ZoomScene
{
    [SerializeField]
    private ActiveZone m_zoneApplyKey;
    [SerializeField]
    private ActiveZone m_zoneUseKey1;
    [SerializeField]
    private ActiveZone m_zoneUseKey2;
    [SerializeField]
    private Sprite m_key;
    [SerializeField]
    private Sprite m_lockClosed;

    public override void Awake()
    {
        base.Awake();

        ShowTipOnClick("zone_apply_key", "02_key_zoom");
        m_zoneUseKey1.Hide();
        m_zoneUseKey2.Hide();
    }

    public override void Start()
    {
        base.Start();

        // Story page 3 is added on opening whenever Tools.HaveAlive reports the key.
        if (Tools.HaveAlive("01_key"))
        {
            Profiles.current.journal.AddPage("story_page_3");
        }

        m_key.Hide();
        AddApplyToolTask("01_key", m_zoneApplyKey, delegate(Task task)
        {
            m_key.Show();
            m_zoneApplyKey.Hide();
            m_zoneUseKey1.Activate();
            if (!task.complete)
            {
                m_key.gameObject.AddComponent<OpacityChanger>().Change(0.0f, 1.0f, 0.0f, 0.5f, ChangeType.StartToEnd);
                PlaySound("02/key_to_lock");
            }
        });
        AddTriggerTask(m_zoneUseKey1, delegate(Task task)
        {
            m_zoneUseKey1.Hide();
            if (!task.complete)
            {
                PlaySound("02/open_lock");
                Profiles.current.journal.GoalsRemove("goals_page_2_2");
                
                m_lockClosed.gameObject.AddComponent<OpacityChanger>().Change(1f, 0.0f, 1.25f, 0.5f, ChangeType.StartToEnd);

                m_key.PlayAnimation(ChangeType.StartToEnd);
                m_key.gameObject.AddComponent<OpacityChanger>().Change(1f, 0.0f, 1.25f, 0.5f, ChangeType.StartToEnd);

                // Disable is delayed by 2 s, which leaves time for the fades and the key
                // animation.
                DisableAt(2.0f);
            }
            else
            {
                // When task.complete is true, the lock and key are destroyed at once and the zoom
                // is disabled without effects.
                Destroy(m_lockClosed.gameObject);
                Destroy(m_key.gameObject);
                Disable();
            }
            GameState.Set("02_door_open", true);
        }, Cursor.Type.HandAnimated);
    }

    public override void OnBecameTop()
    {
        Tutorial.FadeInIfNeeded();
        base.OnBecameTop();
    }
}
