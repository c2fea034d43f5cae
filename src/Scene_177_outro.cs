/*
 * Plays the good ending. It shows a 24-second movie with subtitles and its sound, marks the game
 * complete and stops the music. When the movie finishes, the credits load and the cursor override
 * is cleared. Start hides the four gameplay panels.
 */
using UnityEngine;
using System;

public class Scene_177_outro : MovieScreen
{
    static private Action air;

    public override void Awake()
    {
        // Set before base.Awake so the duration is in place when the base setup runs.
        m_duration = 24.0f;
        base.Awake();

        LoadSubtitles("177_outro.srt");

          GameState.Set("COLLECTORS_GAME_HAS_COMPLETE",true);
        // music
        AudioSystem.StopMusic();
        PlaySound("CE/177/sound_outro_good");
        // onfinish
        m_onFinish += delegate()
        {
            App.LoadLevel("credits");

            App.OverrideCursor(null);
        };
    }

    public override void Start()
    {
        base.Start();

        // hide panels
        GenericPanel<HiddenObjectPanel>.Hide();
        IngamePanel.Hide();
        GenericPanel<InventoryPanel>.Hide();
        GenericPanel<MinigamePanel>.Hide();
    }
}
