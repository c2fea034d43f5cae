/*
 * Tweens the GameObject's world position (transform.position, not localPosition) through
 * ChangeKey<Vector3> with linear interpolation. The Change overloads take an explicit from and to,
 * the current position and a target, or a list of key values, and each returns this for chaining.
 */
using UnityEngine;
using System.Collections.Generic;

public class PositionChanger : ChangeKey<Vector3> {
    //---------------------------------------------------------------------
    override protected Vector3 Value {
        get { return gameObject.transform.position; }
        set { gameObject.transform.position = value; }
    }
    //---------------------------------------------------------------------
    override protected Vector3 Interpolate(Vector3 v0, Vector3 v1, float amount) {
        // Vector3.Lerp clamps amount to 0..1.
        return Vector3.Lerp(v0, v1, amount);
    }
    //---------------------------------------------------------------------
    override protected ChangeKey<Vector3> GetPreviousKey() {
        // Returns the first PositionChanger on the GameObject, which may be this one.
        return gameObject.GetComponent<PositionChanger>();
    }
    //---------------------------------------------------------------------
    public PositionChanger Change(Vector3 from, Vector3 to, float wait, float time, ChangeType type = ChangeType.StartToEnd) {
        Initialize(from, to, wait, time, type);
        return this;
    }
    //---------------------------------------------------------------------
    public PositionChanger Change(Vector3 to, float wait, float time, ChangeType type = ChangeType.StartToEnd) {
        // Starts from the current world position.
        Initialize(transform.position, to, wait, time, type);
        return this;
    }
    //---------------------------------------------------------------------
    public PositionChanger Change(List<Vector3> keyValues, float wait, float time, ChangeType type = ChangeType.StartToEnd) {
        Initialize(keyValues, wait, time, type);
        return this;
    }
}
