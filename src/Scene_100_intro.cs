/*
 * Plays the 29-second intro movie with subtitles and voice over stopped music, hides the in-game
 * panels, and on finish loads 101_upside_down and restores the cursor.
 */
using UnityEngine;

public class Scene_100_intro : MovieScreen
{
	public override void Awake()
	{
		m_duration = 29f;
		base.Awake();
		
		LoadSubtitles("100_intro.srt");
		AudioSystem.StopMusic();
		
		PlayVoice("CE/100/100_intro_voice");
		m_onFinish += () =>
		{
			App.LoadLevel("101_upside_down");
			App.OverrideCursor();
		};
	}
	
	public override void Start()
	{
		base.Start();
		GenericPanel<HiddenObjectPanel>.Hide();
		IngamePanel.Hide();
	}
}
