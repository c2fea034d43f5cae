/*
 * Zoom view with a single task, taking the dry resin, after which OnToolFound disables the zoom.
 */
using UnityEngine;

public class Scene_06_zoom_pine : ZoomScene
{
    public override void Awake()
    {
        base.Awake();
        AddFindToolTask("06_dry_resin", "resin");
        ShowTipOnClick("tip_pine", "06_pine_zoom");
        RecalcTasksFlag();
    }

    public override void OnToolFound(Task task)
    {
        base.OnToolFound(task);
        Disable();
    }
}
