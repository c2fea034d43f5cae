/*
 * Buoy zoom. On every Start it sets "05_code_seen", starts the background video and plays the
 * binoculars noise, and it adds journal page "story_page_7" once the newspaper zoom has been
 * visited.
 */
using UnityEngine;

public class Scene_05_zoom_buoy : ZoomScene
{
    [SerializeField]
    private Sprite m_background;

    public override void Awake()
    {
        base.Awake();

        ShowTipOnClick("tip_buoy", new string[] { "05_buoy_zoom" });
    }

    public override void Start()
    {
        base.Start();

        GameState.Set("05_code_seen", true);
        m_background.PlayVideo(true);

        PlayInternoise("05/binoculars_sound");

        if (GameState.Has("05_zoom_newspaper_visited"))
        {
            Profiles.current.journal.AddPage("story_page_7");
        }
    }
}
