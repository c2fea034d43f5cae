/*
 * Tracks the live pause screen in a static field, set on Awake and cleared on OnLeave.
 */
using UnityEngine;

public class PauseScreen : Screen {
	public PauseScreen() {
	}

	/// <summary>
	/// Stays null whenever no pause screen is active.
	/// </summary>
	public static PauseScreen instance = null;
	public override void Awake() {
		base.Awake();
		instance = this;
	}
	public override void OnLeave() {
		base.OnLeave();
		instance = null;
	}
}
