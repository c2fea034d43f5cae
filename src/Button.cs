using UnityEngine;

/// <summary>
/// A sprite that takes clicks while enabled.
/// </summary>
public class Button : Sprite
{
	/// <summary>
	/// A button placed by its middle.
	/// </summary>
	public static Button Create(string name, Shader shader, Texture texture, Transform parent)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		Button button = go.AddComponent<Button>();
		if (texture != null)
		{
			button.hotSpot = new Vector2(texture.width / 2, texture.height / 2);
		}
		button.Init(shader, texture);
		return button;
	}

	public void Enable()
	{
		enabled = true;
	}

	public void Disable()
	{
		enabled = false;
	}
}
