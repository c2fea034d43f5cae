/*
 * Tweens localRotation, in the parent's space, with spherical interpolation. The angle-based
 * Change turns a degree amount about an axis into a target composed onto the current local
 * rotation according to TransformSpace. The other overloads take quaternions directly, and each
 * returns this.
 */
using UnityEngine;
using System.Collections.Generic;

public class RotationChanger3D : ChangeKey<Quaternion> {
    //---------------------------------------------------------------------
    override protected Quaternion Value {
        get { return gameObject.transform.localRotation; }
        set { gameObject.transform.localRotation = value; }
    }
    //---------------------------------------------------------------------
    override protected Quaternion Interpolate(Quaternion v0, Quaternion v1, float amount) {
        return Quaternion.Slerp(v0, v1, amount);
    }
    //---------------------------------------------------------------------
    override protected ChangeKey<Quaternion> GetPreviousKey() {
        return gameObject.GetComponent<RotationChanger3D>();
    }
    //---------------------------------------------------------------------
    public RotationChanger3D Change(float angle, Vector3 axis, float wait, float time, TransformSpace relativeTo, ChangeType type = ChangeType.StartToEnd) {
        // The tween always starts from the current localRotation, and only the target depends on
        // relativeTo.
        Quaternion to = Quaternion.AngleAxis(angle, axis);
        switch (relativeTo) {
            case TransformSpace.Local:
                // Multiplying on the right turns the object about its own local axes.
                to = gameObject.transform.localRotation * to;
                break;
            case TransformSpace.Parent:
                // Multiplying on the left turns it about the parent's axes.
                to = to * gameObject.transform.localRotation;
                break;
            case TransformSpace.World:
                // refQ combines this object's local rotation with its immediate parent's local
                // rotation only; higher ancestors are not included.
                Quaternion refQ = transform.localRotation;
                if (transform.parent != null) {
                    refQ = transform.parent.localRotation * refQ;
                }
                to = transform.localRotation * Quaternion.Inverse(refQ) * to * refQ;
                break;
        }
        Initialize(gameObject.transform.localRotation, to, wait, time, type);
        return this;
    }
    //---------------------------------------------------------------------
    public RotationChanger3D Change(Quaternion q0, Quaternion q1, float wait, float time, ChangeType type) {
        Initialize(q0, q1, wait, time, type);
        return this;
    }
    //---------------------------------------------------------------------
    public RotationChanger3D Change(Quaternion to, float wait, float time, ChangeType type) {
        Initialize(Value, to, wait, time, type);
        return this;
    }
    //---------------------------------------------------------------------
    public RotationChanger3D Change(List<Quaternion> keyValues, float wait, float time, ChangeType type) {
        // The keys are copied into a new list, so later edits to the caller's list do not reach
        // the tween.
        List<Quaternion> keys = new List<Quaternion>();
        for (int i = 0; i < keyValues.Count; ++i) {
            keys.Add(keyValues[i]);
        }
        Initialize(keys, wait, time, type);
        return this;
    }
}
