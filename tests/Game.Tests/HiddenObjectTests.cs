/*
 * Plays the hidden-object scene that SceneBuilder (as B) builds for the shore, checking the task
 * list, the found flags in GameState and HOState, and the tool a finished search hands back. Find
 * returns a scene object's GameElement, and Colour reads the tint of that object's entry in
 * HiddenObjectPanel, which turns gray once the object counts as found. Drag walks the mouse
 * through press, move and release, with one frame per step. A last test checks how ZonalEmitter
 * spreads its copies.
 */
using UnityEngine;
using Xunit;
using B = SceneBuilder;

public class HiddenObjectTests
{
	static GameElement Find(string name)
	{
		return GameObject.Find(name).GetComponent<GameElement>();
	}

	static Color Colour(string name)
	{
		return HiddenObjectPanel.GetTaskDestription(name).renderer.material.color;
	}

	static void Drag(Component from, Component to)
	{
		EngineHost.SetMousePosition(from.transform.position);
		Host.Step();
		EngineHost.SetMouseButton(0, true);
		Host.Step();
		EngineHost.SetMousePosition(to.transform.position);
		Host.Step();
		EngineHost.SetMouseButton(0, false);
		Host.Step();
	}

	[Fact]
	public void TheListIsFoundClickByClickAndGivesTheScenesTool()
	{
		B.Boot(GameType.Normal, B.ShoreHO(), ("01_shore", () => new GameObject("01_shore")));
		try
		{
			B.Load("01_shore_ho");
			string[] names = { "anchor", "riffle", "bag", "stone", "newspaper", "coins" };
			foreach (string name in names)
				Assert.Equal("$No str " + name + " in #common.", HiddenObjectPanel.GetTaskDestription(name).text);
			Assert.False(Find("riffle").visible);
			// The rifle is hidden at first, and its entry keeps a tint that differs from an
			// ordinary entry's until the door is opened.
			Color shut = Colour("riffle");
			Assert.NotEqual(shut, Colour("anchor"));

			Host.Click(Find("anchor"));
			Assert.Equal(Color.gray, Colour("anchor"));
			Assert.Equal(1f, GameState.Get("01_shore_ho_anchor"));
			Host.Click(Find("stone"));
			// The newspaper only opens newspaper_big; its entry turns gray only after that
			// enlarged copy is clicked.
			Host.Click(Find("newspaper"));
			Assert.True(Find("newspaper_big").visible);
			Assert.NotEqual(Color.gray, Colour("newspaper"));
			Host.Click(Find("newspaper_big"));
			Assert.Equal(Color.gray, Colour("newspaper"));

			// Coins do not count until the purse has been clicked.
			Host.Click(Find("coins"));
			Assert.NotEqual(Color.gray, Colour("coins"));
			Host.Click(Find("purse"));
			Host.Click(Find("coins"));
			Assert.Equal(Color.gray, Colour("coins"));

			// The door zone does nothing until door_handle is dragged onto it; after that a click
			// shows the rifle and changes its entry's tint.
			Host.Click(Find("zone_open_door"));
			Assert.False(Find("riffle").visible);
			Drag(Find("door_handle"), Find("zone_open_door"));
			Host.Click(Find("zone_open_door"));
			Assert.True(Find("riffle").visible);
			Assert.NotEqual(shut, Colour("riffle"));
			Host.Click(Find("riffle"));
			Host.Click(Find("bag"));

			// Finding all six ends the search: the shore loads again, 01_stone is handed out and
			// the search's HOState becomes 2.
			Assert.Equal("01_stone", B.TakeFoundTool());
			Assert.Equal("01_shore", Application.loadedLevelName);
			Assert.True(Tools.HaveAlive("01_stone"));
			Assert.Equal(2, HOState.GetState("01_shore_ho"));
			Assert.Empty(EngineHost.exceptions);
		}
		finally
		{
			B.End();
		}
	}

	/// <summary>
	/// The names the panel lists, in its order.
	/// </summary>
	static string List()
	{
		string names = "";
		foreach (TextMesh text in HiddenObjectPanel.instance.GetObjects<TextMesh>())
			names += text.text.Split(' ')[2] + " ";
		return names;
	}

	[Fact]
	public void AReturnAsksForTheSameObjectsAndLeavesOutThoseFound()
	{
		B.Boot(GameType.Normal, B.ShoreHO(12), ("01_shore", () => new GameObject("01_shore")));
		try
		{
			B.Load("01_shore_ho");
			string list = List();
			// The trailing space gives Split one empty last item, hence the -1: "a b " splits into
			// 3 parts for 2 names.
			Assert.Equal(15, list.Split(' ').Length - 1);
			string first = list.Split(' ')[0];
			Host.Click(Find(first));
			Assert.Single(HiddenObjectPanel.instance.GetObjects<TextMesh>().FindAll(t => t.renderer.material.color == Color.gray));

			// Leaving for the shore and coming back must give the same list in the same order,
			// with the found object still gray, hidden and counted in state 1.
			B.Load("01_shore");
			B.Load("01_shore_ho");
			Assert.Equal(list, List());
			Assert.Equal(Color.gray, Colour(first));
			Assert.False(Find(first).visible);
			Assert.Equal(1, HOState.GetState("01_shore_ho"));
		}
		finally
		{
			B.End();
		}
	}

	[Fact]
	public void AZonalEmitterSpreadsItsCopiesOverTheEllipse()
	{
		Host.Boot();
		ZonalEmitter sparkles = new GameObject("sparkles").AddComponent<ZonalEmitter>();
		sparkles.Emitter = new GameObject("sparkle");
		sparkles.RadiusX = sparkles.RadiusY = 100;
		sparkles.EmittersCount = 30;
		Host.Step(30);
		int across = 0;
		foreach (Transform copy in sparkles.transform)
			if (copy.position.x * copy.position.y < 0)
				across++;
		Assert.NotEqual(0, across);
	}
}
