using System;

/// <summary>
/// The numbered state of each hidden-object scene, kept in GameState ("&lt;id&gt;_state"); 0 while
/// none is set. HOPortal shows its portal in states 1 and 4.
/// </summary>
public static class HOState
{
	public static int GetState(string id)
	{
		return Convert.ToInt32(GameState.Get(id + "_state", 0f));
	}

	public static void SetState(string id, int state)
	{
		GameState.Set(id + "_state", (float)state);
	}

	/// <summary>
	/// Raises the state to the given one; a higher state is kept.
	/// </summary>
	public static void ProgressTo(string id, int state)
	{
		if (GetState(id) < state)
			SetState(id, state);
	}
}
