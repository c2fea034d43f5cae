/*
 * Lets the player adjust four volume sliders, fullscreen and the custom cursor. Each change goes
 * straight into the current profile and the live audio or screen setting. Start wires the
 * handlers, loads the controls from the profile and then takes a snapshot. Apply only saves the
 * profile, while Cancel or Escape copies the snapshot back and applies it again. Each frame the
 * real fullscreen state is polled, so changes made outside the checkbox are mirrored into the
 * profile and the box.
 */
using System.Collections.Generic;
using UnityEngine;

public class OptionsScreen : Screen {

  public ColorPlane m_fade;
  public Button m_btnApply;
  public Button m_btnCancel;

  public ScrollBar    musicScroll;
  public ScrollBar    soundScroll;
  public ScrollBar    ambientScroll;
  public ScrollBar    voiceScroll;
  public CheckBox     fullScreenBox;
  public CheckBox     customCursorBox;

  /// <summary>
  /// Holds the settings as the screen showed them on opening, so OnBtnCancel can restore them.
  /// </summary>
  private struct OptionValues {
    public float music;
    public float sound;
    public float interNoise;
    public float voice;
    public bool  fullScreen;
    public bool  customCursor;
  }

  private OptionValues  m_optionValues = new OptionValues();

  private bool          m_prevFullscreenState;
  /// <summary>
  /// Each flag makes its slider drop the first onChange it reports, which is expected to come from
  /// Start loading the profile value. That event is neither written back nor heard as a slider
  /// sound.
  /// </summary>
  private bool          m_isStartMusicScroll = true;
  private bool          m_isStartSoundScroll = true;
  private bool          m_isStartAmbientScroll = true;
  private bool          m_isStartVoiceScroll = true;
  private AudioItem     m_sliderSound;

	public override void Awake() {
		base.Awake();

    // Label positions are local to this screen, and the four volume labels step down 50 units
    // apart: 522, 472, 422, 372.
    CreateText("options_music_volume", 512, 522);
    CreateText("options_sound_volume", 512, 472);
    CreateText("options_ambient_volume", 512, 422);
    CreateText("options_voice_volume", 512, 372);

    CreateText("options_fullscreen", 422, 300);
    CreateText("options_customcursor", 615, 300);
	}

	public override void Start() {
		base.Start();

    // The profile is synced to the real window mode before the checkbox is loaded from it. The
    // same value seeds the edge detection in DoUpdate.
    Profiles.current.options.fullScreen = UnityEngine.Screen.fullScreen;
    m_prevFullscreenState = UnityEngine.Screen.fullScreen;

    // A single slider sound is shared by all four sliders. Each change sets its volume to the
    // moved slider's value, so the feedback plays at the level just chosen.
    m_sliderSound = AudioItem.Create("sounds/common/options_slider", gameObject, () => 1);

    musicScroll.onChange += (ScrollBar sender) => {
      if ( m_isStartMusicScroll ) {
        m_isStartMusicScroll = false;
        return;
      }
      Profiles.current.options.musicVolume = sender.Value;
      AudioSystem.MusicVolume = sender.Value;
      m_sliderSound.volume = sender.Value;
      m_sliderSound.Continue();
    };
    soundScroll.onChange += (ScrollBar sender) => {
      if ( m_isStartSoundScroll ) {
        m_isStartSoundScroll = false;
        return;
      }
      Profiles.current.options.soundVolume = sender.Value;
      AudioSystem.SoundVolume = sender.Value;
      m_sliderSound.volume = sender.Value;
      m_sliderSound.Continue();
    };
    ambientScroll.onChange += (ScrollBar sender) => {
      if ( m_isStartAmbientScroll ) {
        m_isStartAmbientScroll = false;
        return;
      }
      Profiles.current.options.interNoiseVolume = sender.Value;
      AudioSystem.InternoiseVolume = sender.Value;
      m_sliderSound.volume = sender.Value;
      m_sliderSound.Continue();
    };
    voiceScroll.onChange += (ScrollBar sender) => {
      if ( m_isStartVoiceScroll ) {
        m_isStartVoiceScroll = false;
        return;
      }
      Profiles.current.options.voiceVolume = sender.Value;
      AudioSystem.VoiceVolume = sender.Value;
      m_sliderSound.volume = sender.Value;
      m_sliderSound.Continue();
    };
    fullScreenBox.onChange += (CheckBox sender) => {
      // When windowed mode is forbidden, the click is undone after the notice by resetting the box
      // to the profile's stored value.
      if (!App.windowedModeAllowed) {
        App.ShowFullscreenChangeForbidden();
        fullScreenBox.Value = Profiles.current.options.fullScreen;
      } else {
        Profiles.current.options.fullScreen = sender.Value;
        UnityEngine.Screen.fullScreen = sender.Value;
      }
    };
    customCursorBox.onChange += (CheckBox sender) => {
      Profiles.current.options.customCursor = sender.Value;
      // The box means "use custom cursor", so the system cursor flag is its inverse.
      App.useSystemCursor = !sender.Value;
    };

    musicScroll.Value = Profiles.current.options.musicVolume;
    soundScroll.Value = Profiles.current.options.soundVolume;
    ambientScroll.Value = Profiles.current.options.interNoiseVolume;
    voiceScroll.Value = Profiles.current.options.voiceVolume;
    fullScreenBox.Value = Profiles.current.options.fullScreen;
    customCursorBox.Value = Profiles.current.options.customCursor;

    m_btnApply.onMouseClick += OnBtnOk;
    m_btnCancel.onMouseClick += OnBtnCancel;

    // Taken after all controls are loaded, so the snapshot matches what the screen shows on
    // opening.
    m_optionValues.music = musicScroll.Value;
    m_optionValues.sound = soundScroll.Value;
    m_optionValues.interNoise = ambientScroll.Value;
    m_optionValues.voice = voiceScroll.Value;
    m_optionValues.fullScreen = fullScreenBox.Value;
    m_optionValues.customCursor = customCursorBox.Value;
	}

  public override void DoUpdate(float timeDelta) {
    base.DoUpdate(timeDelta);

    // Escape behaves exactly like the Cancel button, restoring the snapshot.
    if ( Input.GetKeyUp(KeyCode.Escape) ) {
      OnBtnCancel(null);
    }

    bool currentFullscreenState = UnityEngine.Screen.fullScreen;

    // Only a change in the real fullscreen state is copied, so the profile and checkbox are not
    // rewritten every frame.
    if (m_prevFullscreenState != currentFullscreenState) {
      Profiles.current.options.fullScreen = currentFullscreenState;
      fullScreenBox.Value = currentFullscreenState;
    }
    m_prevFullscreenState = currentFullscreenState;
  }

  private void PLaySliderSound(ref float p) {
  }

  /// <summary>
  /// Creates a localized label as a child of this screen at local z -200, in a fixed green-teal
  /// tint.
  /// </summary>
  private void CreateText(string idText, float x, float y) {
    TextMesh textMesh = TextMeshExtensions.CreateTextMesh(Localization.GetString(idText), "himalaya");
    textMesh.name = "Text_" + idText;
		textMesh.transform.parent = this.transform;
    textMesh.transform.localPosition = new Vector3(x, y, -200f);
    textMesh.renderer.sharedMaterial.color = new Color(0.5f, 0.76f, 0.67f, 1f);
  }

  void Close( MouseResponder close ) {
    // ignoreMouse on the fade plane doubles as the "already closed" flag, since it is set below. A
    // second Close, such as Escape after Apply, therefore does nothing.
    if ( m_fade.ignoreMouse ) {
      return;
    }
    if ( m_screenStack != null ) {
      m_screenStack.Pop(this);
    }
    m_fade.ignoreMouse = true;
    m_btnApply.Disable();
    m_btnCancel.Disable();

    musicScroll.Disable();
    soundScroll.Disable();
    ambientScroll.Disable();
    voiceScroll.Disable();
    fullScreenBox.Disable();
    customCursorBox.Disable();
  }

  void OnBtnOk(MouseResponder responder) {
    // Values were already written to the profile as they changed, so OK only needs to persist
    // them.
    Profiles.current.Save();
    Close(null);
  }

  void OnBtnCancel(MouseResponder responder) {
    Profiles.current.options.musicVolume = m_optionValues.music;
    Profiles.current.options.soundVolume = m_optionValues.sound;
    Profiles.current.options.interNoiseVolume = m_optionValues.interNoise;
    Profiles.current.options.voiceVolume = m_optionValues.voice;
    Profiles.current.options.fullScreen = m_optionValues.fullScreen;
    Profiles.current.options.customCursor = m_optionValues.customCursor;

    // Apply runs after the restore so the reverted profile values take effect again.
    Profiles.current.Apply();
    Close(null);
  }

  public override void FadeIn() {
    base.FadeIn();
    List<TextMesh> texts = this.GetObjects<TextMesh>(false);
    foreach (TextMesh text in texts) {
      text.FadeInOldWay(1.0f, 0.25f);
    }
  }

  public override void FadeOut() {
    base.FadeOut();
    List<TextMesh> texts = this.GetObjects<TextMesh>(false);
    foreach (TextMesh text in texts) {
      text.FadeOutOldWay(0.25f);
    }
  }
}
