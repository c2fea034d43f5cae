/*
 * Runs a hand zoom where taking the 113_cord tool hides the cord layer and closes the zoom.
 */
using UnityEngine;

public class Scene_113_zoom_hand : ZoomScene
{
    [SerializeField] private Sprite m_layerCord;
    [SerializeField] private ActiveZone m_zoneTakeCord;

    public Scene_113_zoom_hand()
    {
    }

    public override void Start()
    {
        base.Start();

        this.AddFindToolTask("113_cord", m_zoneTakeCord, (task) =>
        {
            HideItemForTask(m_layerCord, task);
            Disable();
        });
    }
}
