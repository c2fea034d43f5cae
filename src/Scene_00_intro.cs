/*
 * Plays the opening movie with subtitles and voice, hides the hidden-object and in-game panels,
 * and on finish loads "01_shore".
 */
using UnityEngine;

public class Scene_00_intro : MovieScreen {

	public	override		void		Awake			()														{
		m_duration = 52.5f;
		
		base.		Awake			();
		
		this.LoadSubtitles("00_intro.srt");
		
		AudioSystem.StopMusic();
		this.PlayVoice("00/00_intro_voice");

		m_onFinish += () => { 
						App.LoadLevel("01_shore"); 
						App.OverrideCursor();
				};
	}


	public	override		void		Start	()												{
		base.		Start	();
		GenericPanel<HiddenObjectPanel>.Hide();

		IngamePanel.Hide();
	}

}
