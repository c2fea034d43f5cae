using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Plays the engine's part for the game's start, and no more: it builds the first level (the object
/// that holds App, and the intro movie) and the main menu, runs the frame loop in steps of 1/30 s, and
/// takes the player's commands from standard input.
/// </summary>
static class Program
{
	const float Frame = 1f / 30f;

	static void Main()
	{
		EngineHost.RegisterLevel("boot", BuildBoot);
		EngineHost.RegisterLevel("main_menu", () => new GameObject("main_menu").AddComponent<MainMenu>());

		System.Console.WriteLine("Commands: click X Y | key NAME | type TEXT | wait SECONDS | quit");
		Application.LoadLevel("boot");
		Step(2);
		Report();

		string line;
		while (!EngineHost.quitRequested && (line = System.Console.ReadLine()) != null)
		{
			if (Run(line.Trim()))
			{
				Report();
			}
		}
		if (!EngineHost.quitRequested)
		{
			Application.Quit();
			Step(1);
		}
	}

	/// <summary>
	/// The first level: the object that holds App, and the intro movie with its video and the title
	/// sequence.
	/// </summary>
	static void BuildBoot()
	{
		new GameObject("App").AddComponent<App>();

		GameObject intro = new GameObject("intro");
		GameObject videoObject = new GameObject("video");
		videoObject.transform.parent = intro.transform;
		videoObject.transform.localPosition = new Vector3(512, 384, 0);
		Sprite video = videoObject.AddComponent<Sprite>();
		video.width = App.ScreenWidth;
		video.height = App.ScreenHeight;
		video.hotSpot = new Vector2(App.ScreenWidth / 2, App.ScreenHeight / 2);
		video.Init(null, new MovieTexture { name = "intro", duration = 31.5f });

		GameObject title = new GameObject("ce_title_anim");
		title.transform.parent = intro.transform;
		CompositionSequence titleAnim = title.AddComponent<CompositionSequence>();
		titleAnim.duration = 5;

		IntroScreen screen = intro.AddComponent<IntroScreen>();
		EngineHost.SetField(screen, "m_video", video);
		EngineHost.SetField(screen, "m_ce_title_anim", titleAnim);
	}

	static void Step(int frames)
	{
		for (int i = 0; i < frames && !EngineHost.quitRequested; i++)
		{
			EngineHost.Step(Frame);
		}
	}

	static bool Run(string line)
	{
		string[] parts = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		string arg = parts.Length > 1 ? parts[1] : string.Empty;
		switch (parts.Length > 0 ? parts[0] : string.Empty)
		{
			case "click":
				string[] xy = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				float x, y;
				if (xy.Length != 2 || !float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x) || !float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
				{
					break;
				}
				EngineHost.SetMousePosition(new Vector2(x * UnityEngine.Screen.width / App.ScreenWidth, y * UnityEngine.Screen.height / App.ScreenHeight));
				Step(1);
				EngineHost.SetMouseButton(0, true);
				Step(1);
				EngineHost.SetMouseButton(0, false);
				Step(1);
				return true;
			case "key":
				KeyCode key;
				if (!Enum.TryParse(arg, true, out key))
				{
					break;
				}
				EngineHost.PressKey(key);
				Step(2);
				return true;
			case "type":
				EngineHost.TypeText(arg);
				Step(1);
				return true;
			case "wait":
				float seconds;
				if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
				{
					break;
				}
				Step((int)Math.Ceiling(seconds / Frame));
				return true;
			case "quit":
				Application.Quit();
				Step(1);
				return false;
			case "":
				return false;
		}
		System.Console.WriteLine("? " + line);
		return false;
	}

	/// <summary>
	/// The level, the screen on top, and what can be clicked: each shown element that takes the mouse,
	/// with its rectangle in the game's 1024x768 space.
	/// </summary>
	static void Report()
	{
		Screen top = App.screenStack.Top();
		System.Console.WriteLine("level: " + Application.loadedLevelName + "   top screen: " + (top != null ? top.name : "-"));
		List<string> lines = new List<string>();
		foreach (MouseResponder responder in UnityEngine.Object.FindObjectsOfType(typeof(MouseResponder)))
		{
			Collider collider = responder.GetComponent<Collider>();
			Screen owner = responder.transform.root.GetComponent<Screen>();
			if (collider == null || !collider.enabled || responder.ignoreMouse || !responder.enabled || !responder.gameObject.active
				|| (owner != null && top != null && owner != top))
			{
				continue;
			}
			Bounds b = collider.bounds;
			lines.Add(string.Format(CultureInfo.InvariantCulture, "  {0,-24} x {1,6:0} y {2,6:0} w {3,6:0} h {4,6:0}", responder.name, b.min.x, b.min.y, b.size.x, b.size.y));
		}
		lines.Sort(StringComparer.Ordinal);
		foreach (string l in lines)
		{
			System.Console.WriteLine(l);
		}
	}
}
