/*
 * Cross-name close-up whose only content is a tip on tip_name.
 */
using UnityEngine;

public class Scene_27_zoom_name : ZoomScene
{
	public override void Awake()
	{
		base.Awake();
		ShowTipOnClick("tip_name", tip: "27_cross_name");
	}
}
