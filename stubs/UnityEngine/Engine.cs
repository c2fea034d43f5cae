// Stand-in for the engine, which is not to be had: time, input, levels, the log and the screen, driven by the
// host through EngineHost, the stand-in's own API for the example program and the tests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float time { get; internal set; }
	}

	/// <summary>
	/// What the host set before the frame; a press or release is seen in the frame after it is made.
	/// </summary>
	public static class Input
	{
		internal static Vector3 s_mouse;
		internal static readonly bool[] s_next = new bool[3];
		static readonly bool[] s_now = new bool[3];
		static readonly bool[] s_before = new bool[3];
		internal static readonly HashSet<KeyCode> s_keysNext = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_keysNow = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_keysBefore = new HashSet<KeyCode>();
		internal static string s_typedNext = string.Empty;

		public static Vector3 mousePosition { get { return s_mouse; } }
		public static string inputString { get; private set; } = string.Empty;

		public static bool GetMouseButtonDown(int button) { return s_now[button] && !s_before[button]; }
		public static bool GetMouseButtonUp(int button) { return !s_now[button] && s_before[button]; }
		public static bool GetKey(KeyCode key) { return s_keysNow.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_keysNow.Contains(key) && !s_keysBefore.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !s_keysNow.Contains(key) && s_keysBefore.Contains(key); }

		internal static void BeginFrame()
		{
			for (int i = 0; i < 3; i++)
			{
				s_before[i] = s_now[i];
				s_now[i] = s_next[i];
			}
			s_keysBefore = s_keysNow;
			s_keysNow = new HashSet<KeyCode>(s_keysNext);
			s_keysNext.Clear();
			inputString = s_typedNext;
			s_typedNext = string.Empty;
		}

		internal static void Reset()
		{
			s_mouse = Vector3.zero;
			for (int i = 0; i < 3; i++)
				s_next[i] = s_now[i] = s_before[i] = false;
			s_keysNext.Clear();
			s_keysNow = new HashSet<KeyCode>();
			s_keysBefore = new HashSet<KeyCode>();
			s_typedNext = string.Empty;
			inputString = string.Empty;
		}
	}

	public static class Application
	{
		internal static readonly Dictionary<string, Action> s_levels = new Dictionary<string, Action>();
		internal static readonly List<KeyValuePair<string, bool>> s_pending = new List<KeyValuePair<string, bool>>();

		public static string loadedLevelName { get; private set; } = string.Empty;
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }

		/// <summary>
		/// Loads the level at the end of the frame: everything but the objects kept with DontDestroyOnLoad is
		/// destroyed, then the level's builder makes its objects.
		/// </summary>
		public static void LoadLevel(string name)
		{
			s_pending.Add(new KeyValuePair<string, bool>(name, false));
		}

		/// <summary>
		/// Adds the level's objects to those already there, at the end of the frame.
		/// </summary>
		public static void LoadLevelAdditive(string name)
		{
			s_pending.Add(new KeyValuePair<string, bool>(name, true));
		}

		/// <summary>
		/// Ends the host's loop; the behaviours get OnApplicationQuit at the end of the frame.
		/// </summary>
		public static void Quit()
		{
			EngineHost.quitRequested = true;
		}

		internal static void LoadPending()
		{
			while (s_pending.Count > 0)
			{
				KeyValuePair<string, bool> load = s_pending[0];
				s_pending.RemoveAt(0);
				Action builder;
				if (!s_levels.TryGetValue(load.Key, out builder))
				{
					Debug.Log("Level '" + load.Key + "' is absent: its scene is not part of this build.");
					continue;
				}
				if (!load.Value)
				{
					Runtime.Clear(true);
					loadedLevelName = load.Key;
				}
				Runtime.Build(builder);
			}
		}

		internal static void Reset()
		{
			s_levels.Clear();
			s_pending.Clear();
			loadedLevelName = string.Empty;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Out.WriteLine(message);
			Console.Out.Flush();
		}
	}

	public static class Screen
	{
		public static bool fullScreen { get; set; }
		public static int width { get; set; } = 1024;
		public static int height { get; set; } = 768;
		public static bool showCursor { get; set; } = true;

		/// <summary>
		/// The display's own size; the host may set it. By default a display larger than the game.
		/// </summary>
		public static Resolution currentResolution { get; set; } = new Resolution { width = 1920, height = 1080 };
	}

	public struct Resolution
	{
		public int width;
		public int height;
	}

	/// <summary>
	/// The stand-in's own host API: the program that plays the engine's part registers its levels and
	/// prefabs, feeds the mouse and keys, and advances the frames.
	/// </summary>
	public static class EngineHost
	{
		static readonly List<AudioSource> s_sources = new List<AudioSource>();
		static readonly List<MovieTexture> s_movies = new List<MovieTexture>();
		static float s_fixedTime;
		static bool s_quitSent;

		/// <summary>
		/// The project's resources folder, which Resources reads.
		/// </summary>
		public static string resourcesPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

		/// <summary>
		/// Set once Application.Quit has been called; the host's loop ends.
		/// </summary>
		public static bool quitRequested { get; set; }

		/// <summary>
		/// What the scripts' engine messages threw, in order; each is also written to the error output.
		/// </summary>
		public static readonly List<Exception> exceptions = new List<Exception>();

		public static void RegisterLevel(string name, Action builder)
		{
			Application.s_levels[name] = builder;
		}

		public static void RegisterPrefab(string path, Func<GameObject> builder)
		{
			Resources.RegisterPrefab(path, builder);
		}

		/// <summary>
		/// Makes objects as a scene file would hold them: their Awake waits until all are made.
		/// </summary>
		public static void Build(Action builder)
		{
			Runtime.Build(builder);
		}

		/// <summary>
		/// Sets a field as the scene would, private ones and those of base classes too.
		/// </summary>
		public static void SetField(object target, string field, object value)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(field, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (f != null)
				{
					f.SetValue(target, value);
					return;
				}
			}
			throw new MissingFieldException(target.GetType().Name, field);
		}

		public static void SetMousePosition(Vector2 position)
		{
			Input.s_mouse = new Vector3(position.x, position.y, 0);
		}

		public static void SetMouseButton(int button, bool down)
		{
			Input.s_next[button] = down;
		}

		/// <summary>
		/// The key goes down in the next frame and up in the one after.
		/// </summary>
		public static void PressKey(KeyCode key)
		{
			Input.s_keysNext.Add(key);
		}

		public static void TypeText(string text)
		{
			Input.s_typedNext += text;
		}

		/// <summary>
		/// Tells every behaviour that the window gained or lost the focus.
		/// </summary>
		public static void SetFocus(bool focused)
		{
			Broadcast("OnApplicationFocus", focused);
		}

		internal static void Track(AudioSource source)
		{
			if (!s_sources.Contains(source))
				s_sources.Add(source);
		}

		internal static void Track(MovieTexture movie)
		{
			if (!s_movies.Contains(movie))
				s_movies.Add(movie);
		}

		internal static void ReportException(Exception e)
		{
			exceptions.Add(e);
			Console.Error.WriteLine(e);
		}

		static List<MonoBehaviour> Behaviours(bool started)
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in Runtime.sceneObjects.ToArray())
			{
				if (!go || !go.active)
					continue;
				foreach (Component c in go.components.ToArray())
				{
					MonoBehaviour b = c as MonoBehaviour;
					if (b != null && b.alive && b.enabled && b.m_started == started)
						list.Add(b);
				}
			}
			return list;
		}

		static void Broadcast(string message, params object[] args)
		{
			foreach (MonoBehaviour b in Behaviours(true))
				if (b.alive)
					Runtime.Send(b, message, args);
		}

		/// <summary>
		/// One frame: time moves by the step; then Start for new behaviours, the fixed steps (FixedUpdate,
		/// bodies, triggers), Update, audio and video time, OnWillRenderObject for what is drawn, and at
		/// the end the deferred destroys and level loads.
		/// </summary>
		public static void Step(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Input.BeginFrame();

			for (int pass = 0; pass < 16; pass++)
			{
				List<MonoBehaviour> fresh = Behaviours(false);
				if (fresh.Count == 0)
					break;
				foreach (MonoBehaviour b in fresh)
				{
					if (!b.alive || b.m_started)
						continue;
					b.m_started = true;
					Runtime.Send(b, "Start");
				}
			}

			s_fixedTime += deltaTime;
			while (s_fixedTime >= Time.fixedDeltaTime)
			{
				s_fixedTime -= Time.fixedDeltaTime;
				float dt = Time.deltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Broadcast("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
				Time.deltaTime = dt;
			}

			Broadcast("Update");

			foreach (AudioSource source in s_sources.ToArray())
			{
				source.Advance(deltaTime);
				if (!source.isPlaying)
					s_sources.RemoveAll(s => ReferenceEquals(s, source));
			}
			foreach (MovieTexture movie in s_movies.ToArray())
			{
				movie.Advance(deltaTime);
				if (!movie.isPlaying)
					s_movies.RemoveAll(m => ReferenceEquals(m, movie));
			}

			foreach (GameObject go in Runtime.sceneObjects.ToArray())
			{
				if (!go || !go.active)
					continue;
				Renderer r = go.GetComponent<Renderer>();
				if (r == null || !r.enabled)
					continue;
				foreach (Component c in go.components.ToArray())
					if (c.alive && c is MonoBehaviour && ((MonoBehaviour)c).enabled)
						Runtime.Send(c, "OnWillRenderObject");
			}

			Runtime.FlushDestroyed();
			Application.LoadPending();
			if (quitRequested && !s_quitSent)
			{
				s_quitSent = true;
				Broadcast("OnApplicationQuit");
			}
		}

		/// <summary>
		/// Starts anew: every object is destroyed and the levels, prefabs, input and time are forgotten.
		/// </summary>
		public static void Reset()
		{
			Runtime.Clear(false);
			Application.Reset();
			Resources.Reset();
			Input.Reset();
			Physics.Reset();
			s_sources.Clear();
			s_movies.Clear();
			exceptions.Clear();
			quitRequested = false;
			s_quitSent = false;
			s_fixedTime = 0;
			Time.time = 0;
			Time.deltaTime = 0;
		}
	}
}
