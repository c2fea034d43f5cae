/*
 * Stops the music, plays the promo sound over the movie and quits the application when the movie's
 * finish callback fires.
 */
using UnityEngine;

public class OutroScreen : MovieScreen {

  public OutroScreen() { }

  public override void Awake() {
    // Assigned before base.Awake runs, so the duration is already set for the base class.
    m_duration = 30;
    base.Awake();
    AudioSystem.StopMusic();
    PlaySound("common/promo", false);
    m_onFinish += () => { Application.Quit(); };
  }
}
