/*
 * Plays the lighthouse intro video with the cursor and in-game panel hidden, then after 8.5 s
 * stops its sound, restores the cursor and loads the lighthouse street level.
 */
using UnityEngine;


public class Scene_15_lighthouse_intro : Screen
{
	[SerializeField]
    private Sprite m_video;
	
	public override void Awake()
	{
		base.Awake();
        
		m_video.PlayVideo(false);
		
		App.OverrideCursor(Cursor.Type.None);
		
		IngamePanel.Hide();
		
		PlaySound("15/15_intro");
		
		AddTimer(8.5f, timer => FinishMovie());
	}

	private void FinishMovie(MouseResponder trigger = null)
	{
		StopSound("15/15_intro");
        App.OverrideCursor();
		App.LoadLevel("15_lighthouse_street");
	}
}
