/*
 * Zoomed note whose background shows the 31_sos tip when clicked.
 */
using UnityEngine;

public class Scene_31_zoom_note : ZoomScene
{
	public override void Awake()
	{
		base.Awake();

		ShowTipOnClick("background", "31_sos");
	}
}
