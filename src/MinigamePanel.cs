/*
 * Drives the minigame side panel: while visible it counts down a skip cooldown, updates the
 * in-game hint fill and light, and enables the skip button at zero. The help button shows text for
 * the top screen, and the skip button asks for confirmation before skipping an unfinished scene.
 */
using UnityEngine;

public class MinigamePanel : GenericPanel<MinigamePanel> {
    public const float s_skipCooldownTime = 60f;

    public Sprite m_skipLightSmall;
    public Button m_skipButton;
    public Button m_helpButton;

    private float m_skipCooldown = s_skipCooldownTime;

    /// <summary>
    /// Without an instance, reads return the full 60 s and writes are ignored.
    /// </summary>
    public static float skipCooldown {
        get {
            return s_instance != null ? s_instance.m_skipCooldown : s_skipCooldownTime;
        }
        set {
            if (s_instance != null) {
                s_instance.m_skipCooldown = value;
            }
        }
    }

    void OnAwake() {
        m_helpButton.onMouseClick += OnHelpButton;
        Hide();
    }

    public override void DoUpdate(float timeDelta) {
        if (visible) {
            UpdateSkipFill(timeDelta);
        }
    }

    private void UpdateSkipFill(float timeDelta) {
        if (m_skipCooldown > 0) {
            // Casual counts down at full speed (60 s to unlock skip); other game types at half
            // speed (120 s).
            if (Profiles.current.options.gameType == Options.GameTypes.Casual) {
                m_skipCooldown -= timeDelta;
            } else {
                m_skipCooldown -= timeDelta * 0.5f;
            }
        }
        
        // At zero this branch runs on every visible frame, re-enabling the button and light each
        // time.
        if (m_skipCooldown <= 0) {
            m_skipCooldown = 0f;
            m_skipButton.Enable();
            m_skipLightSmall.Show();
            IngamePanel.UpdateHintFillIdx(5);
            IngamePanel.ShowSmallLight();
        } else {
            m_skipButton.Disable();
            IngamePanel.HideSmallLight();
            // Fill index 0 to 5 from the elapsed share; e.g. 30 s left gives floor(6 × 30 / 60) =
            // 3. Zero itself takes the branch above, which sets 5 directly.
            IngamePanel.UpdateHintFillIdx(Mathf.FloorToInt(6f * (s_skipCooldownTime - m_skipCooldown) / s_skipCooldownTime));
        }
    }

    private void OnHelpButton(MouseResponder button) {
        var current = App.screenStack.Top();
        if (current != null) {
            InfoWindowScreen.Show(Localization.GetString(current.name, "help"), OnHelpClose);
            // Re-enabled by OnHelpClose when the window closes.
            m_helpButton.Disable();
        }
    }

    private void OnHelpClose(InfoWindowScreen s) {
        m_helpButton.Enable();
    }

    private void OnSkipButton(MouseResponder btn) {
        var current = App.screenStack.Top();
        if (current != null) {
            var mg = current as Scene;
            if (mg != null) {
                // Only incomplete scenes can be skipped; the help button stays disabled until the
                // dialog answers, whichever the answer.
                if (!mg.complete) {
                    m_helpButton.Disable();
                    RequestDialog<bool>.DoShow("yesno_dialog",
                        (dialog) => {
                            if (dialog.result) {
                                mg.OnSkip();

                                m_skipButton.Disable();
                            }
                            m_helpButton.Enable();
                        },
                        Localization.GetString("want_skip_mg", "common"));
                }
            }
        }
    }

    public void Awake() {
        s_instance = this;
        OnAwake();
    }

    void Start() {
        m_skipButton.onMouseClick += (mr) => OnSkipButton(mr);
    }

    public override void HideThis()
    {
        base.HideThis();

        m_skipButton.enabled = false;
        m_skipButton.Hide();
    }

    public override void ShowThis()
    {
        base.ShowThis();

        m_skipButton.enabled = true;
        m_skipButton.Show();
        m_helpButton.Enable();
    }
}
