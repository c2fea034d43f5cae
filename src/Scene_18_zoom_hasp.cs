/*
 * Zoomed hasp puzzle: applying the 18_bolt tool shows the bolt and reveals a second zone. Clicking
 * that zone opens the hasp, sets 18_door_open and drops the page-18 journal goal, and the zoom
 * disables itself after 1. Awake adds the goal on each load.
 */
using UnityEngine;

public class Scene_18_zoom_hasp : ZoomScene
{
    [SerializeField] private Sprite m_layerBolt;
    [SerializeField] private Sprite m_layerHaspOpen;

    [SerializeField] private ActiveZone m_zoneApplyBolt;
    [SerializeField] private ActiveZone m_zoneUseHasp;

    public override void Awake()
    {
        base.Awake();
        ShowTipOnClick(m_zoneApplyBolt, "18_hasp");

        m_zoneUseHasp.Hide();

        m_layerBolt.Hide();
        m_layerHaspOpen.Hide();

        Profiles.current.journal.GoalsAdd("goals_page_18_0");
    }

    public override void Start()
    {
        base.Start();

        AddApplyToolTask("18_bolt", m_zoneApplyBolt, task =>
        {
            // If the task is already complete, the layers are restored without the sound.
            if (!task.complete) PlaySound("18/insert_bolt");
            m_zoneApplyBolt.Hide();            
            ShowItemForTask(m_layerBolt, task);
            m_zoneUseHasp.Show();
        }, false);

        AddTriggerTask(m_zoneUseHasp, task =>
        {
            PlaySound("18/use_hasp");
            ShowItemForTask(m_layerHaspOpen, task);
            GameState.Set("18_door_open", true);
            Profiles.current.journal.GoalsRemove("goals_page_18_0");
            DisableAt(1f);
        });
        
        RecalcTasksFlag();
    }
}
