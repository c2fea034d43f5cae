using UnityEngine;

/// <summary>
/// A location where a puzzle is played.
/// </summary>
public class MinigameScene : Scene
{
	/// <summary>
	/// Whether what the puzzle needs is in place, kept in the profile so that the parent location's
	/// hints know it.
	/// </summary>
	public bool readyToPlay
	{
		get { return GetReadyToPlayState(name); }
		set { GameState.Set(name + "_ready_to_play", value); }
	}

	public static bool GetReadyToPlayState(string levelID)
	{
		return (bool)GameState.Get(levelID + "_ready_to_play", false);
	}
}
