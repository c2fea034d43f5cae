/*
 * Tweens the float "_Shininess" on the renderer's material through ChangeKey<float>. Without a
 * renderer or material, reads return 1 and writes are dropped, so the tween runs but has no
 * effect.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShininessChanger : ChangeKey<float> {
    //---------------------------------------------------------------------
    override protected float Value {
        get { 
            // Using renderer.material rather than sharedMaterial gives this renderer its own
            // material instance, so other objects sharing the material keep their shininess.
            if(gameObject.renderer == null || gameObject.renderer.material == null) {
                return 1.0f;
            }
            return gameObject.renderer.material.GetFloat("_Shininess"); 
        }
        set {
            if (gameObject.renderer == null || gameObject.renderer.material == null) return;
            gameObject.renderer.material.SetFloat("_Shininess", value);
        }
    }
    //---------------------------------------------------------------------
    override protected float Interpolate(float v0, float v1, float amount) {
        return MathHelper.Interpolate(v0, v1, amount);
    }
    //---------------------------------------------------------------------
    override protected ChangeKey<float> GetPreviousKey() {
        // Returns the first ShininessChanger on the GameObject, which may be this one.
        return gameObject.GetComponent<ShininessChanger>();
    }
    //---------------------------------------------------------------------
    public ShininessChanger Change(float from, float to, float wait, float time, ChangeType type = ChangeType.StartToEnd) {
        Initialize(from, to, wait, time, type);
        return this;
    }
    //---------------------------------------------------------------------
    public ShininessChanger Change(float to, float wait, float time, ChangeType type = ChangeType.StartToEnd) {
        // Starts from the current shininess, or from 1 when there is no renderer or material.
        Initialize(Value, to, wait, time, type);
        return this;
    }
    //---------------------------------------------------------------------
    public ShininessChanger Change(List<float> keyValues, float wait, float time, ChangeType type) {
        Initialize(keyValues, wait, time, type);
        return this;
    }
    //---------------------------------------------------------------------
    //---------------------------------------------------------------------
}
