/*
 * Letter zoom whose background click shows the "05_letter_text" tip.
 */
using UnityEngine;

public class Scene_05_zoom_letter : ZoomScene
{
    public override void Awake()
    {
        base.Awake();

        ShowTipOnClick("background", new string[] { "05_letter_text" });
    }
}
