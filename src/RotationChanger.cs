/*
 * Tweens world rotation (transform.rotation) through ChangeKey<Quaternion> with spherical
 * interpolation. Each Change overload builds quaternions from degree angles about one given axis,
 * then hands them to Initialize.
 */
using UnityEngine;
using System.Collections.Generic;

public class RotationChanger: ChangeKey<Quaternion> {
    //---------------------------------------------------------------------
    override protected Quaternion Value {
        get { return gameObject.transform.rotation; }
        set { gameObject.transform.rotation = value; }
    }
    //---------------------------------------------------------------------
    override protected Quaternion Interpolate(Quaternion v0, Quaternion v1, float amount) {
        // Quaternion.Slerp gives a constant angular rate between keys.
        return Quaternion.Slerp(v0, v1, amount);
    }
    //---------------------------------------------------------------------
    override protected ChangeKey<Quaternion> GetPreviousKey() {
        return gameObject.GetComponent<RotationChanger>();
    }
    //---------------------------------------------------------------------
    public RotationChanger Change(Vector3 axis, float fromDegrees, float toDegrees, float wait, float time, ChangeType type) {
        // Both angles are about the same axis.
        Initialize(Quaternion.AngleAxis(fromDegrees, axis), Quaternion.AngleAxis(toDegrees, axis), wait, time, type);
        return this;
    }
    //---------------------------------------------------------------------
    public RotationChanger Change(Vector3 axis, float toDegrees, float wait, float time, ChangeType type) {
        // Starts from the current world rotation, whatever axis it was reached by.
        Initialize(Value, Quaternion.AngleAxis(toDegrees, axis), wait, time, type);
        return this;
    }
    //---------------------------------------------------------------------
    public RotationChanger Change(Vector3 axis, List<float> keyValuesDegrees, float wait, float time, ChangeType type) {
        List<Quaternion> keys = new List<Quaternion>();
        for(int i = 0; i < keyValuesDegrees.Count; ++i) {
            keys.Add(Quaternion.AngleAxis(keyValuesDegrees[i], axis));
        }
        Initialize(keys, wait, time, type);
        return this;
    }
}
