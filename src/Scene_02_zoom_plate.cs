/// <summary>
/// Zoom scene that only shows a warning tip when its plate zone is clicked.
/// </summary>
public class Scene_02_zoom_plate : ZoomScene
{
    public override void Awake()
    {
        base.Awake();
        ShowTipOnClick("zone_tip_plate", "02_warning_plate");
    }
}
