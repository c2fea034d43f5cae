/*
 * Sets up the wall close-up: on each load it adds a background-click tip, sets 105_saw_solution
 * and adds journal page story_page_105_2.
 */
using UnityEngine;

public class Scene_105_zoom_wall : ZoomScene
{
    #region DaScene

    //-----------------------------------------------------------------------------

    public override void Awake()
    {
        base.Awake();

        ShowTipOnClick("background", "105_gong_pic");
        GameState.Set("105_saw_solution", true);
        Profiles.current.journal.AddPage("story_page_105_2");
    }

    #endregion
}
