using System;
using UnityEngine;
using Xunit;

/// <summary>
/// For MinigameTests1: a minigame loaded from the location it returns to, with a profile of its
/// own, the objects its scene holds, and the player's hand (tools applied, drags).
/// </summary>
public static class MG1
{
	/// <summary>
	/// A fresh engine, a fresh profile for the run, and the minigame loaded as its parent location loads
	/// it; the location itself is an empty level.
	/// </summary>
	public static void Play(string scene, Action build, string back)
	{
		MG3.Play(scene, build, back);
	}

	public static void End()
	{
		MG3.End();
	}

	/// <summary>
	/// The minigame was recorded as solved and the game went back to the location, with nothing
	/// thrown on the way.
	/// </summary>
	public static void AssertSolved(string scene, string back)
	{
		Assert.True((bool)GameState.Get(scene + "_complete", false));
		Assert.Equal(back, Application.loadedLevelName);
		Assert.Empty(EngineHost.exceptions);
	}

	public static Sprite Find(string name)
	{
		return GameObject.Find(name).GetComponent<Sprite>();
	}

	public static T Root<T>(string name) where T : Component
	{
		return new GameObject(name).AddComponent<T>();
	}

	public static T Add<T>(string name, Transform parent, float x = 0, float y = 0, float z = 0) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		return go.AddComponent<T>();
	}

	/// <summary>
	/// A square zone in front of the pictures around it.
	/// </summary>
	public static ActiveZone Zone(string name, Transform parent, float x, float y, float size = 100)
	{
		ActiveZone zone = Add<ActiveZone>(name, parent, x, y, -50);
		zone.gameObject.AddComponent<BoxCollider>().size = new Vector3(size, size, 1);
		return zone;
	}

	/// <summary>
	/// The profile gets the tool, and the player takes it from the inventory (SceneBuilder.Panels
	/// builds the in-game panels) and clicks the trigger with it.
	/// </summary>
	public static void Apply(string tool, string trigger)
	{
		Tools.Add(tool);
		InventoryPanel.Reload();
		Host.Click(InventoryPanel.instance.slots.Find((slot) => slot.tool != null && slot.tool.name == tool));
		Host.Click(GameObject.Find(trigger).GetComponent<ActiveZone>());
	}

	/// <summary>
	/// Presses at one point, moves to the other in even steps a frame each, and releases there.
	/// </summary>
	public static void Drag(Vector2 from, Vector2 to, int steps = 10)
	{
		EngineHost.SetMousePosition(from);
		Host.Step();
		EngineHost.SetMouseButton(0, true);
		Host.Step();
		for (int i = 1; i <= steps; i++)
		{
			EngineHost.SetMousePosition(Vector2.Lerp(from, to, (float)i / steps));
			Host.Step();
		}
		EngineHost.SetMouseButton(0, false);
		Host.Step();
	}
}
