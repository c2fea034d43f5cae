/*
 * Plays the 42-second outro, marks every living tool as placed, records game completion, clears
 * the profile's last level, and loads the credits when the movie ends.
 */
using System.Collections.Generic;

public class Scene_77_outro : MovieScreen
{
	public override void Awake()
	{
		m_duration = 42f;
		
		base.Awake();

		List<Tool> tools = Tools.GetAllAlive();
	
		foreach (var tool in tools)
		{
			tool.state = Tool.State.PLACED;
		}
		
		GameState.Set("STANDART_GAME_HAS_COMPLETE");
		Profiles.current.lastLevel = string.Empty;
		
		LoadSubtitles("77_outro.srt");
		AudioSystem.StopMusic();
		PlaySound("30/outro_last");
		
		m_onFinish += () =>
		{
			App.LoadLevel("credits");
			App.OverrideCursor();
		};
	}

	public override void Start()
	{
		base.Start();
		GenericPanel<HiddenObjectPanel>.Hide();
		IngamePanel.Hide();
		GenericPanel<InventoryPanel>.Hide();
		GenericPanel<MinigamePanel>.Hide();
	}
}
