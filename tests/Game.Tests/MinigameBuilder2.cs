using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Parts of the minigame scenes as their scene files hold them, and the player's drags.
/// </summary>
public static class MG2
{
	/// <summary>
	/// A fresh engine with a profile for the run (SceneBuilder's, with the panels' parts and the
	/// tool-found screen), and the minigame loaded; the location it returns to is an empty level.
	/// </summary>
	public static void Play(string scene, Action build, string back)
	{
		SceneBuilder.Boot(GameType.Normal, (scene, build), (back, () => new GameObject(back)));
		SceneBuilder.Load(scene);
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

	/// <summary>
	/// The scene's root with its component, under the name the scene has.
	/// </summary>
	public static T Root<T>(string name) where T : Component
	{
		return new GameObject(name).AddComponent<T>();
	}

	public static ActiveZone Zone(string name, Transform parent, float x, float y, float w = 60, float h = 60)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, -5);
		go.AddComponent<BoxCollider>().size = new Vector3(w, h, 1);
		return go.AddComponent<ActiveZone>();
	}

	public static CompositionSequence Sequence(string name, Transform parent, float duration)
	{
		CompositionSequence seq = CompositionSequence.Create();
		seq.name = name;
		seq.transform.parent = parent;
		seq.transform.localPosition = new Vector3(0, 0, 50);
		seq.duration = duration;
		return seq;
	}

	/// <summary>
	/// Presses the button at one point and lets it go at the other, the mouse resting a frame at
	/// each step; then waits for what the drop sets moving.
	/// </summary>
	public static void Drag(Vector2 from, Vector2 to, float settle = 0.5f)
	{
		EngineHost.SetMousePosition(from);
		Host.Step();
		EngineHost.SetMouseButton(0, true);
		Host.Step();
		EngineHost.SetMousePosition(to);
		Host.Step(2);
		EngineHost.SetMouseButton(0, false);
		Host.Step();
		Host.Wait(settle);
	}

	public static Vector2 At(Component c)
	{
		return c.transform.position;
	}

	/// <summary>
	/// The profile gets the whole tool, and the player takes it from its inventory slot
	/// (SceneBuilder.Panels builds the panels) and clicks it on the trigger.
	/// </summary>
	public static void Apply(string tool, Vector2 trigger)
	{
		Tool added = Tools.Add(tool);
		added.piecesFound = added.pieces;
		InventoryPanel.Reload();
		InventorySlot slot = InventoryPanel.instance.slots.Find(s => s.tool != null && s.tool.name == tool);
		Host.Click(slot);
		Host.Click(trigger.x, trigger.y);
		Host.Wait(1f);
	}
}
