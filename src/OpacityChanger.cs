/*
 * Tweens a GameElement's opacity through ChangeKey<float>. Value reads and writes the target's
 * opacity property, so every interpolated value passes through its 0..1 clamp. The target is the
 * GameElement on the same GameObject.
 */
using UnityEngine;


public class OpacityChanger: ChangeKey<float> {
    private GameElement m_target;
    //---------------------------------------------------------------------
    //---------------------------------------------------------------------
    void Start() {
        // The Change methods also resolve the target, because they run right after AddComponent,
        // before Start.
        m_target = gameObject.GetComponent<GameElement>();
    }
    //---------------------------------------------------------------------
    override protected float Value {
        get { return m_target.opacity; }
        set { m_target.opacity = value; }
    }
    //---------------------------------------------------------------------
    //---------------------------------------------------------------------
    override protected float Interpolate(float v0, float v1, float amount) {
        // Linear interpolation: from 0 to 1 at amount 0.25 gives 0.25.
        return v0 + (v1 - v0) * amount;
    }
    //---------------------------------------------------------------------
    public OpacityChanger Change(float from, float to, float wait, float time, ChangeType type = ChangeType.StartToEnd) {
        m_target = gameObject.GetComponent<GameElement>();
        Initialize(from, to, wait, time, type);
        return this;
    }
    public OpacityChanger Change(float to, float wait, float time, ChangeType type = ChangeType.StartToEnd) {
        m_target = gameObject.GetComponent<GameElement>();
        // Starts from the target's present opacity.
        Initialize(m_target.opacity, to, wait, time, type);
        return this;
    }
    //---------------------------------------------------------------------
    override protected ChangeKey<float> GetPreviousKey() {
        // Returns the first OpacityChanger on the GameObject, which may be this one.
        return gameObject.GetComponent<OpacityChanger>();
    }
    //---------------------------------------------------------------------
    //---------------------------------------------------------------------
}
