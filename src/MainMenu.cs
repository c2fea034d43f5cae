using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The "main_menu" level's screen: continue the current profile's game, start a new one in either
/// game type, play the bonus chapter once the game is complete, and open the profiles, options and
/// extras over it, or quit.
/// </summary>
public class MainMenu : Screen
{
	/// <summary>
	/// Set by the endings: they unlock the bonus chapter and the extras.
	/// </summary>
	private static readonly string[] s_completionFlags = { "STANDART_GAME_HAS_COMPLETE", "COLLECTORS_GAME_HAS_COMPLETE" };

	private Button m_btnContinue;
	private Button m_btnNewNormal;
	private Button m_btnNewExpert;
	private Button m_btnBonus;
	private Button m_btnProfiles;
	private Button m_btnOptions;
	private Button m_btnExtras;
	private Button m_btnQuit;

	public override void Awake()
	{
		base.Awake();

		m_btnContinue  = CreateButton("button_continue",   620);
		m_btnNewNormal = CreateButton("button_new_normal", 560);
		m_btnNewExpert = CreateButton("button_new_expert", 500);
		m_btnBonus     = CreateButton("button_bonus",      440);
		m_btnProfiles  = CreateButton("button_profiles",   380);
		m_btnOptions   = CreateButton("button_options",    320);
		m_btnExtras    = CreateButton("button_extras",     260);
		m_btnQuit      = CreateButton("button_quit",       200);

		m_btnContinue.onMouseClick  += OnContinue;
		m_btnNewNormal.onMouseClick += (MouseResponder button) => { NewGame(GameType.Normal); };
		m_btnNewExpert.onMouseClick += (MouseResponder button) => { NewGame(GameType.Expert); };
		m_btnBonus.onMouseClick     += (MouseResponder button) => { App.LoadLevel("100_intro"); };
		m_btnProfiles.onMouseClick  += (MouseResponder button) => { App.LoadScreen("profiles"); };
		m_btnOptions.onMouseClick   += (MouseResponder button) => { App.LoadScreen("options"); };
		m_btnExtras.onMouseClick    += (MouseResponder button) => { App.LoadScreen("extras"); };
		m_btnQuit.onMouseClick      += (MouseResponder button) => { Application.Quit(); };

		NotificationCenter.AddObserver("ProfileChoosed", OnProfileChanged);
		NotificationCenter.AddObserver("LastProfileDelete", OnProfileChanged);
	}

	public override void Start()
	{
		base.Start();

		App.OverrideCursor(null);
		UpdateButtons();

		// A player must have a profile before anything can be played.
		if (Profiles.current == null)
		{
			App.LoadScreen("profiles");
		}
	}

	void OnDestroy()
	{
		NotificationCenter.RemoveObserver(OnProfileChanged);
	}

	Button CreateButton(string name, float y)
	{
		Button button = Button.Create(name, null, Resources.Load("gui/main_menu/button") as Texture, transform);
		button.transform.localPosition = new Vector3(512f, y, -10f);
		return button;
	}

	void OnProfileChanged(Notification notification)
	{
		UpdateButtons();
	}

	/// <summary>
	/// Continue needs a level to go back to, and the bonus chapter the finished game.
	/// </summary>
	void UpdateButtons()
	{
		Profile profile = Profiles.current;
		m_btnContinue.visible = profile != null && profile.lastLevel != string.Empty;
		m_btnBonus.visible = App.COLLECTORS_EDITION && profile != null && GameState.Has("STANDART_GAME_HAS_COMPLETE");
	}

	void OnContinue(MouseResponder button)
	{
		App.LoadLevel(Profiles.current.lastLevel);
	}

	void NewGame(int gameType)
	{
		if (Profiles.current == null)
		{
			App.LoadScreen("profiles");
			return;
		}
		// The last game's progress goes, but for what a finished game unlocked.
		List<string> completed = new List<string>(s_completionFlags).FindAll(GameState.Has);
		GameState.Reset();
		foreach (string flag in completed)
		{
			GameState.Set(flag);
		}
		Profiles.current.options.gameType = gameType;
		App.LoadLevel("00_intro");
	}
}
