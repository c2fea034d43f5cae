using System;
using UnityEngine;

/// <summary>
/// Plays the host's part for the tests: a fresh engine with the boot level that holds App, the
/// frame loop, and the mouse.
/// </summary>
public static class Host
{
	public const float Frame = 1f / 30f;

	/// <summary>
	/// A fresh engine with App started, and the levels that the test builds registered.
	/// </summary>
	public static void Boot(params (string name, Action build)[] levels)
	{
		EngineHost.Reset();
		EngineHost.RegisterLevel("boot", () => new GameObject("App").AddComponent<App>());
		foreach (var level in levels)
			EngineHost.RegisterLevel(level.name, level.build);
		Application.LoadLevel("boot");
		Step();
		Step();
	}

	public static void Step(int frames = 1)
	{
		for (int i = 0; i < frames; i++)
			EngineHost.Step(Frame);
	}

	public static void Wait(float seconds)
	{
		Step((int)Math.Ceiling(seconds / Frame));
	}

	/// <summary>
	/// Moves the mouse there, presses and releases the button, a frame each.
	/// </summary>
	public static void Click(float x, float y, int button = 0)
	{
		EngineHost.SetMousePosition(new Vector2(x, y));
		Step();
		EngineHost.SetMouseButton(button, true);
		Step();
		EngineHost.SetMouseButton(button, false);
		Step();
	}

	public static void Click(Component target, int button = 0)
	{
		Vector3 p = target.GetComponent<Collider>().bounds.center;
		Click(p.x, p.y, button);
	}

	public static void Key(KeyCode key)
	{
		EngineHost.PressKey(key);
		Step(2);
	}

	/// <summary>
	/// A sprite of the given size as a scene holds it, its pivot at its centre.
	/// </summary>
	public static T Sprite<T>(string name, Transform parent, float x, float y, float z, float width = 100, float height = 50) where T : Sprite
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		T sprite = go.AddComponent<T>();
		sprite.width = width;
		sprite.height = height;
		sprite.hotSpot = new Vector2(width / 2, height / 2);
		sprite.Resize();
		return sprite;
	}
}
