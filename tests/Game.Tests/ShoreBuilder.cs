using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// For JournalTests, TutorialTests and MovieTests: the first location, the in-game panel, the
/// journal screen, the yes/no dialog and the tutorial window prefab, built as their scenes hold
/// them, and a profile for the run.
/// </summary>
public static class Shore
{
	public const string Profile = "test_h5b";

	public static JournalScreen s_journal;
	public static Button s_yes, s_no;
	public static TextMesh s_question;

	/// <summary>
	/// A fresh engine with the shore, the journal, the dialog and the level beyond the shore, and a
	/// profile of the game type; the shore is not loaded yet.
	/// </summary>
	public static void Boot(int gameType, params (string, Action)[] levels)
	{
		Host.Boot(levels);
		EngineHost.RegisterLevel("01_shore", Scene);
		EngineHost.RegisterLevel("journal", Journal);
		EngineHost.RegisterLevel("yesno_dialog", YesNo);
		EngineHost.RegisterPrefab("tutorial/tutorialWindow", TutorialWindow);
		// As in a game just started, the tutorial knows no screen and no step yet.
		foreach (FieldInfo f in typeof(Tutorial).GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			if (f.FieldType != typeof(List<string>))
				f.SetValue(null, f.FieldType == typeof(string) ? string.Empty : null);
		Profiles.Remove(Profile);
		Profiles.AddProfile(Profile, true);
		Profiles.SetCurrent(Profile);
		Profiles.current.options.gameType = gameType;
	}

	public static void End()
	{
		Profiles.Remove(Profile);
	}

	/// <summary>
	/// Clicks the diary on the panel and waits the second it takes to open.
	/// </summary>
	public static void OpenDiary()
	{
		Host.Click(80, 65);
		Host.Wait(1.1f);
	}

	/// <summary>
	/// A level that is only its name: where a test ends up.
	/// </summary>
	public static (string, Action) Level(string name)
	{
		return (name, () => new GameObject(name));
	}

	static T Add<T>(string name, Transform parent, float x, float y, float z) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		return go.AddComponent<T>();
	}

	static T Zone<T>(string name, Transform parent, float x, float y, float z, float w, float h) where T : ActiveZone
	{
		T zone = Add<T>(name, parent, x, y, z);
		zone.gameObject.AddComponent<BoxCollider>().size = new Vector3(w, h, 1);
		return zone;
	}

	static TextMesh Text(string name, Transform parent)
	{
		TextMesh text = Add<TextMesh>(name, parent, 0, 0, -1);
		text.gameObject.AddComponent<MeshRenderer>();
		return text;
	}

	static Sprite Hidden(string name, Transform parent)
	{
		Sprite sprite = Host.Sprite<Sprite>(name, parent, 0, 0, -1);
		sprite.Hide();
		return sprite;
	}

	/// <summary>
	/// The shore with the panel over it: the key zoom, the way on, the hidden-object portal and the
	/// tutorial's skip button.
	/// </summary>
	static void Scene()
	{
		GameObject root = new GameObject("01_shore");
		Scene_01_shore scene = root.AddComponent<Scene_01_shore>();
		Host.Sprite<Sprite>("background", root.transform, 512, 384, 0, 1024, 768);
		Zone<ActiveZone>("zone_zoom_key", root.transform, 600, 450, -5, 100, 100);
		Zone<ActiveZone>("portal_forward", root.transform, 950, 450, -5, 100, 200);
		EngineHost.SetField(scene, "m_portalHO", Zone<HOPortal>("portal_ho", root.transform, 300, 450, -5, 150, 100));
		Host.Sprite<Button>("btn_skipTutorial", root.transform, 900, 720, -20);
		Panel();
	}

	/// <summary>
	/// The in-game panel: the menu button and the diary on the left, the hint on the right, and
	/// the tip bar, highlights and movie bars.
	/// </summary>
	public static void Panel()
	{
		GameObject root = new GameObject("ingame_panel");
		IngamePanel panel = root.AddComponent<IngamePanel>();
		Sprite left = Host.Sprite<Sprite>("panel_left", root.transform, 80, 90, -100, 150, 170);
		Host.Sprite<Button>("button_menu", left.transform, 0, 55, -1, 100, 40);
		Sprite diary = Host.Sprite<Sprite>("diary", left.transform, 0, -25, -1, 120, 100);
		EngineHost.SetField(panel, "m_zoneDiary", Zone<ActiveZone>("zone_diary", diary.transform, 0, 0, -1, 120, 100));
		Sprite right = Host.Sprite<Sprite>("panel_right", root.transform, 932, 100, -100, 150, 180);
		Host.Sprite<Button>("button_hint", right.transform, 0, 0, -1, 100, 100);
		Hidden("hint_light_small", right.transform);
		panel.m_hintFill0 = Hidden("fill0", right.transform);
		panel.m_hintFill1 = Hidden("fill1", right.transform);
		panel.m_hintFill2 = Hidden("fill2", right.transform);
		panel.m_hintFill3 = Hidden("fill3", right.transform);
		panel.m_hintFill4 = Hidden("fill4", right.transform);
		panel.m_hintFill5 = Hidden("fill5", right.transform);
		Hidden("hint_circle", root.transform);
		MeshFilter direction = Add<MeshFilter>("hint_direction", root.transform, 995, 170, -1);
		direction.sharedMesh = new Mesh { vertices = new Vector3[4], uv = new Vector2[4] };
		direction.gameObject.AddComponent<MeshRenderer>();
		panel.m_tipBg = Host.Sprite<Sprite>("tip", root.transform, 512, 820, -100, 600, 40);
		panel.m_tipText = Text("tip_text", panel.m_tipBg.transform);
		CompositionSequence highlight = Add<CompositionSequence>("diary_highlight", diary.transform, 0, 0, -2);
		EngineHost.SetField(panel, "m_diaryHighlight", highlight);
		EngineHost.SetField(panel, "m_diaryParticles", Hidden("diary_particles", diary.transform));
		EngineHost.SetField(panel, "m_diaryOpenHighlight", Hidden("diary_open", diary.transform));
		EngineHost.SetField(panel, "m_diaryClosedHighlight", Hidden("diary_closed", diary.transform));
		EngineHost.SetField(panel, "m_buttonStrategyGuide", Host.Sprite<Button>("button_strategy_guide", left.transform, 0, 100, -1));
		panel.m_panelLeft = left.gameObject;
		panel.m_panelRight = right.gameObject;
		panel.m_topFade = Host.Sprite<ColorPlane>("top_fade", root.transform, 512, 798, -100, 1024, 50);
		panel.m_bottomFade = Host.Sprite<ColorPlane>("bottom_fade", root.transform, 512, -30, -100, 1024, 50);
	}

	/// <summary>
	/// The journal between the scene and the panel, its tabs and arrows clear of the panel's
	/// corners.
	/// </summary>
	static void Journal()
	{
		GameObject root = new GameObject("journal");
		root.transform.position = new Vector3(0, 0, -900);
		s_journal = root.AddComponent<JournalScreen>();
		s_journal.m_fade = Host.Sprite<ColorPlane>("fade", root.transform, 512, 384, 0, 1024, 768);
		s_journal.m_btnGoals = Host.Sprite<Button>("tab_goals", root.transform, 300, 700, -20);
		s_journal.m_btnStory = Host.Sprite<Button>("tab_story", root.transform, 450, 700, -20);
		s_journal.m_btnClose = Host.Sprite<Button>("close", root.transform, 750, 700, -20);
		s_journal.m_btnPrev = Host.Sprite<Button>("prev", root.transform, 300, 300, -20);
		s_journal.m_btnNext = Host.Sprite<Button>("next", root.transform, 700, 300, -20);
	}

	static void YesNo()
	{
		GameObject root = new GameObject("yesno_dialog");
		root.transform.position = new Vector3(0, 0, -7000);
		YesNoDialog dialog = root.AddComponent<YesNoDialog>();
		dialog.m_fade = Host.Sprite<ColorPlane>("fade", root.transform, 512, 384, 0, 1024, 768);
		dialog.m_textMesh = s_question = Text("text", root.transform);
		dialog.m_btnOk = s_yes = Host.Sprite<Button>("yes", root.transform, 412, 300, -10);
		dialog.m_btnCancel = s_no = Host.Sprite<Button>("no", root.transform, 612, 300, -10);
	}

	/// <summary>
	/// The tutorial window prefab: the window with its two texts, two arrows, all hidden, and a
	/// block zone over the whole screen that ignores the mouse until a step wants it.
	/// </summary>
	static GameObject TutorialWindow()
	{
		GameObject root = new GameObject("tutorialWindow");
		TutorialWindow window = root.AddComponent<TutorialWindow>();
		window.window = Hidden("window", root.transform);
		window.text = Text("text", window.window.transform);
		window.actionText = Text("action_text", window.window.transform);
		window.arrow = Hidden("arrow", root.transform);
		window.additionalArrow = Hidden("additional_arrow", root.transform);
		window.blockZone = Zone<ActiveZone>("block_zone", root.transform, 512, 384, -110, 1024, 768);
		window.blockZone.ignoreMouse = true;
		return root;
	}
}
