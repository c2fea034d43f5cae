/*
 * Zoom view that only shows a tip when its photo zone is clicked.
 */
using UnityEngine;

public class Scene_08_zoom_photo : ZoomScene
{
    [SerializeField] private ActiveZone m_zoneTipPhoto;

    public override void Awake()
    {
        base.Awake();
        ShowTipOnClick(m_zoneTipPhoto, "08_zoom_photo");
    }
}
