/*
 * Zoom view that only shows the two-part board text tip when its background is clicked.
 */
using UnityEngine;

public class Scene_07_zoom_board : ZoomScene
{
    public override void Awake()
    {
        base.Awake(); 
        ShowTipOnClick("background", "07_board_text1", "07_board_text2");
    }

    public override void Start()
    {
        base.Start();
    }
}
