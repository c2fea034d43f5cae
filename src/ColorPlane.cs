using UnityEngine;

/// <summary>
/// A plain coloured quad, e.g. a fade or a plane that catches clicks; its colour is its material's.
/// </summary>
public class ColorPlane : Sprite
{
	public void Init(Vector2 size)
	{
		width = size.x;
		height = size.y;
		Init(ShaderHelper.Find("Sprites/Color"), null);
	}
}
