/*
 * Zoom view of the grave: finding the beam shows the sign tip zone that Awake hid, and the plate
 * has its own tip. OnToolFound only calls the base, so unlike the other zooms this one does not
 * disable itself.
 */
using UnityEngine;

public class Scene_08_zoom_grave : ZoomScene
{
    [SerializeField] private ActiveZone m_zoneTipSign;

    public override void Awake()
    {
        base.Awake();

        m_zoneTipSign.Hide();

        ShowTipOnClick(m_zoneTipSign, "08_grave_sign");
        ShowTipOnClick("zone_plate", "08_plate_zoom");
    }

    public override void Start()
    {
        base.Start();
        AddFindToolTask("08_beam", "beam", task => m_zoneTipSign.Show());
        RecalcTasksFlag();
    }

    public override void OnToolFound(Task task)
    {
        base.OnToolFound(task);
    }
}
