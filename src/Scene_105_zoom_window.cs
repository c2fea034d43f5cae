/*
 * Offers the cube 102_cube#3 as a find-tool task. Whenever the task's callback runs, it hides the
 * cube layer and disables the close-up.
 */
using UnityEngine;

public class Scene_105_zoom_window : ZoomScene
{
    [SerializeField] private Sprite m_layerCube;
    [SerializeField] private ActiveZone m_zoneTakeCube;

    #region DaScene

    //-----------------------------------------------------------------------------

    public override void Start()
    {
        base.Start();

        AddFindToolTask("102_cube#3", m_zoneTakeCube, delegate(Task task) { HideItemForTask(m_layerCube, task); Disable(); });
    
        RecalcTasksFlag();
    }

    #endregion
}
