using UnityEngine;

/// <summary>
/// The game's log, written to the engine's log.
/// </summary>
public static class LOG
{
	public static void Log(string s)
	{
		Debug.Log(s);
	}
}
