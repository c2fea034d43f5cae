using UnityEngine;

/// <summary>
/// A sprite that takes clicks while enabled.
/// </summary>
public class Button : Sprite
{
	public static Button Create(string name, Shader shader, Texture texture, Transform parent)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		Button button = go.AddComponent<Button>();
		button.Init(shader, texture);
		return button;
	}

	public void Enable()
	{
		ignoreMouse = false;
	}

	public void Disable()
	{
		ignoreMouse = true;
	}
}
