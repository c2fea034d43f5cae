/*
 * Zoom scene whose background click shows the 11_newspaper tip.
 */
using UnityEngine;

public class Scene_11_zoom_newspaper : ZoomScene {
	public override void Awake()
	{
		base.Awake();
		ShowTipOnClick("background", "11_newspaper");
	}
}
