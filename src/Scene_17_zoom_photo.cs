/*
 * Opening the zoom adds a journal page; clicking the background shows a tip.
 */
using UnityEngine;

using Object = UnityEngine.Object;

public class Scene_17_zoom_photo : ZoomScene {

    public override void Awake () {
        base.Awake();

        Profiles.current.journal.AddPage("story_page_16");

        ShowTipOnClick("background", "17_photo");
    }
}
