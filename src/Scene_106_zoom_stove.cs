/*
 * Offers needle and thread 106_needle_thread from zone_take_spool, and disables the close-up once
 * they are taken.
 */
using UnityEngine;

public class Scene_106_zoom_stove : ZoomScene
{
    #region DaScene

    //-----------------------------------------------------------------------------

    public override void Start()
    {
        base.Start();

        AddFindToolTask("106_needle_thread", "zone_take_spool", delegate(Task task) { Disable(); });
    }

    #endregion
}
