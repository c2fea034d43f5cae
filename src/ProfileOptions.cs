/*
 * Holds per-profile settings: four volume levels kept in 0..1, fullscreen and custom cursor flags,
 * and a game type. The constructor sets every volume to 0.5 and both flags to true, writing the
 * fields directly rather than through the clamping setters.
 */
using UnityEngine;

public class ProfileOptions {
    private float m_soundVolume;
    private float m_musicVolume;
    private float m_voiceVolume;
    private float m_interNoiseVolume;
    private bool m_fullscreen;
    private bool m_customCursor;

    public ProfileOptions() {
        m_soundVolume = 0.5f;
        m_musicVolume = 0.5f;
        m_voiceVolume = 0.5f;
        m_interNoiseVolume = 0.5f;
        m_fullscreen = true;
        m_customCursor = true;
    }
    #region  sound settings
    //------------------------------------------------------
    public float soundVolume {
        get { return m_soundVolume; }
        // Clamped, so 1.2 is stored as 1 and -0.1 as 0; the same holds for the other volume
        // setters.
        set { m_soundVolume = Mathf.Clamp01(value); }
    }
    //------------------------------------------------------
    public float musicVolume {
        get { return m_musicVolume; }
        set { m_musicVolume = Mathf.Clamp01(value); }
    }
    //------------------------------------------------------
    public float voiceVolume {
        get { return m_voiceVolume; }
        set { m_voiceVolume = Mathf.Clamp01(value); }
    }
    //------------------------------------------------------
    public float interNoiseVolume {
        get { return m_interNoiseVolume; }
        set { m_interNoiseVolume = Mathf.Clamp01(value); }
    }
    //------------------------------------------------------
    public bool fullScreen {
        get { return m_fullscreen; }
        set { m_fullscreen = value; }
    }
    //------------------------------------------------------
    public bool customCursor {
        get { return m_customCursor; }
        set { m_customCursor = value; }
    }
    //------------------------------------------------------
    int m_GameType = -1;
    public int gameType
    {
        get { return m_GameType; }
        set { m_GameType = value; }
    }
    //------------------------------------------------------
    #endregion
}
