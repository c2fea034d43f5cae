/*
 * Wall zoom with one find task: taking the cannonball shows the 102_core tip and disables the
 * zoom.
 */
using UnityEngine;

public class Scene_102_zoom_wall : ZoomScene
{
	public override void Awake()
	{
		base.Awake();
	}

	public override void Start()
	{
		base.Start();

		AddFindToolTask("102_cannonball", "zone_take_cannon_ball", task => Disable());
	}

	protected override void OnToolFoundFinish(Tool tool)
	{
		if (tool.name == "102_cannonball")
			ShowTip("102_core");

		base.OnToolFoundFinish(tool);
	}
}
