/*
 * Plays the intro movie and its sound with no cursor shown; a click on the video or Escape ends it
 * early, and finishing stops the sound, clears the screen stack, loads the main menu and restores
 * the cursor.
 */
using UnityEngine;

public class IntroScreen : MovieScreen {
    [SerializeField]
    private CompositionSequence m_ce_title_anim;

    public override void Awake() {
        m_duration = 31.5f;
        m_autohideCursor = false;
        base.Awake();

        m_video.ignoreMouse = false;
        m_video.onMouseClick += FinishMovie;

        // Undone by the finish handler, which passes null to drop the override.
        App.OverrideCursor(Cursor.Type.None);
        PlaySound("common/intro", false);

        m_skipButton.Hide();

        m_onFinish += delegate {
                          StopSound("common/intro");
                          m_screenStack.Clear();
                          App.LoadLevel("main_menu", 1f);
                          App.OverrideCursor(null);
                      };

        if (!App.COLLECTORS_EDITION) {
            GameObject.Destroy(m_ce_title_anim.gameObject);
            m_ce_title_anim = null;
        }
    }

    public override void DoUpdate(float timeDelta) {
        base.DoUpdate(timeDelta);
        if (Input.GetKeyDown(KeyCode.Escape)) {
            FinishMovie(null);
        }
    }
}
