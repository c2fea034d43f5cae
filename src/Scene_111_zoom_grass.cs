/*
 * Runs a grass zoom on the boat street. Removing the grass hides it and activates the zone that
 * gives the 111_propeller_screw tool, and taking that tool closes the zoom.
 */
using UnityEngine;

public class Scene_111_zoom_grass : ZoomScene
{
    [SerializeField] private Sprite m_layerGrass;
    [SerializeField] private ActiveZone m_zoneRemoveGrass;
    [SerializeField] private ActiveZone m_zoneTakeFan;

    public Scene_111_zoom_grass()
    {
    }

    public override void Awake()
    {
        base.Awake();

        m_zoneTakeFan.Hide();
    }

    public override void Start()
    {
        base.Start();

        this.AddTriggerTask(m_zoneRemoveGrass, (task) =>
        {
            HideItemForTask(m_layerGrass, task);
            m_zoneRemoveGrass.Hide();
            m_zoneTakeFan.Activate();
        });

        this.AddFindToolTask("111_propeller_screw", m_zoneTakeFan, (task) =>
        {
            m_zoneTakeFan.Hide();
            Disable();
        });

        RecalcTasksFlag();
    }
}
