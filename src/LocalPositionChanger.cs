/*
 * Animates the object's local position through ChangeKey: Value reads and writes the position,
 * Interpolate blends between two positions, and each Change overload passes the start, end, wait,
 * duration and change type to Initialize and returns this changer so calls can be chained.
 */
using UnityEngine;

/// <summary>
/// Moves the object's local position, relative to its parent.
/// </summary>
public class LocalPositionChanger : ChangeKey<Vector3> {
    //---------------------------------------------------------------------
    override protected Vector3 Value {
        // The position is relative to the parent, so a moving parent carries the animated object
        // along with it.
        get { return gameObject.transform.localPosition; }
        set { gameObject.transform.localPosition = value; }
    }
    //---------------------------------------------------------------------
    override protected Vector3 Interpolate(Vector3 v0, Vector3 v1, float amount) {
        // Vector3.Lerp clamps amount to 0..1; for example, amount 0.5 from (0,0,0) to (10,20,0)
        // gives (5,10,0).
        return Vector3.Lerp(v0, v1, amount);
    }
    //---------------------------------------------------------------------
    override protected ChangeKey<Vector3> GetPreviousKey() {
        return gameObject.GetComponent<LocalPositionChanger>();
    }
    //---------------------------------------------------------------------
    public LocalPositionChanger Change(Vector3 from, Vector3 to, float wait, float time, ChangeType type = ChangeType.StartToEnd) {
        Initialize(from, to, wait, time, type);
        return this;
    }
    //---------------------------------------------------------------------
    public LocalPositionChanger Change(Vector3 to, float wait, float time, ChangeType type = ChangeType.StartToEnd) {
        // Starts from the local position at the moment of the call.
        Initialize(transform.localPosition, to, wait, time, type);
        return this;
    }
}
