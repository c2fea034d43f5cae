using UnityEngine;

public class Scene_03_zoom_boat_corner : ZoomScene {

	public override void Start() {
		base.Start();

		AddFindToolTask("03_matches", "matches");

		RecalcTasksFlag();
	}

	/// <summary>
	/// Matches are the only task here, so finding them disables the zoom.
	/// </summary>
	public override void OnToolFound(Task task) {
		base.OnToolFound(task);

		// Deactivate as only one task in scene
		Disable();
	}
}
