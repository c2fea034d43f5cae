/*
 * Tweens localScale linearly through ChangeKey<Vector3>. The Change overloads take an explicit
 * from and to, the current scale and a target, or a key list, and each returns this.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScaleChanger : ChangeKey<Vector3> {
    //---------------------------------------------------------------------
    override protected Vector3 Value {
        get { return gameObject.transform.localScale; }
        set { gameObject.transform.localScale = value; }
    }
    //---------------------------------------------------------------------
    override protected Vector3 Interpolate(Vector3 v0, Vector3 v1, float amount) {
        // Lerp clamps amount to 0..1, so the scale never overshoots the keys.
        return Vector3.Lerp(v0, v1, amount);
    }
    //---------------------------------------------------------------------
    override protected ChangeKey<Vector3> GetPreviousKey() {
        // Returns the first ScaleChanger on the GameObject, which may be this one.
        return gameObject.GetComponent<ScaleChanger>();
    }
    //---------------------------------------------------------------------
    public ScaleChanger Change(Vector3 from, Vector3 to, float wait, float time, ChangeType type) {
        Initialize(from, to, wait, time, type);
        return this;
    }
    //---------------------------------------------------------------------
    public ScaleChanger Change(Vector3 to, float wait, float time, ChangeType type) {
        // Starts from the current local scale.
        Initialize(transform.localScale, to, wait, time, type);
        return this;
    }
    //---------------------------------------------------------------------
    public ScaleChanger Change(List<Vector3> keyValues, float wait, float time, ChangeType type) {
        Initialize(keyValues, wait, time, type);
        return this;
    }
}
