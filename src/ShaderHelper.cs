using UnityEngine;

/// <summary>
/// Finds the game's shaders by name.
/// </summary>
public static class ShaderHelper
{
	public static Shader Find(string name)
	{
		return Shader.Find(name);
	}
}
