using UnityEngine;

/// <summary>
/// Turns the object about its local z axis; the value is localEulerAngles.z in degrees, blended
/// as a plain number, so a change from 0 to 360 makes a full turn.
/// </summary>
public class LocalRotationChanger : ChangeKey<float> {
    //---------------------------------------------------------------------
    override protected float Value {
        get { return gameObject.transform.localEulerAngles.z; }
        set {
            Vector3 angles = gameObject.transform.localEulerAngles;
            angles.z = value;
            gameObject.transform.localEulerAngles = angles;
        }
    }
    //---------------------------------------------------------------------
    override protected float Interpolate(float v0, float v1, float amount) {
        return v0 + (v1 - v0) * amount;
    }
    //---------------------------------------------------------------------
    override protected ChangeKey<float> GetPreviousKey() {
        return gameObject.GetComponent<LocalRotationChanger>();
    }
    //---------------------------------------------------------------------
    public LocalRotationChanger Change(float from, float to, float wait, float time, ChangeType type) {
        Initialize(from, to, wait, time, type);
        return this;
    }
    //---------------------------------------------------------------------
    public LocalRotationChanger Change(float to, float wait, float time, ChangeType type) {
        // Starts from the present angle, which reads back between 0 and 360.
        Initialize(Value, to, wait, time, type);
        return this;
    }
}
