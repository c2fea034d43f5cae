/*
 * Fades the alpha of the renderer's material through ChangeKey: Value reads and writes only the
 * alpha, Interpolate blends it, and both Change overloads start at once, with no wait, in
 * ChangeType.StartToEnd.
 */
using UnityEngine;

/// <summary>
/// Drives the alpha of the renderer's own material (renderer.material); used by the old-way fades
/// of ComponentExtensions.
/// </summary>
public class MaterialAlphaChanger : ChangeKey<float> {
    //---------------------------------------------------------------------
    override protected float Value {
        // Unity's renderer.material gives this object its own material instance on first access,
        // so the fade leaves other objects that share the material alone.
        get { return gameObject.renderer.material.color.a; }
        set {
            // Color is a struct, so the copy is changed and written back whole; changing the alpha
            // on the copy alone would be lost.
            Color color = gameObject.renderer.material.color;
            color.a = value;
            gameObject.renderer.material.color = color;
        }
    }
    //---------------------------------------------------------------------
    override protected float Interpolate(float v0, float v1, float amount) {
        // The blend is not clamped; for example, from 1 to 0 at amount 0.25 it gives 0.75.
        return v0 + (v1 - v0) * amount;
    }
    //---------------------------------------------------------------------
    override protected ChangeKey<float> GetPreviousKey() {
        return gameObject.GetComponent<MaterialAlphaChanger>();
    }
    //---------------------------------------------------------------------
    public MaterialAlphaChanger Change(float from, float to, float time) {
        Initialize(from, to, 0, time, ChangeType.StartToEnd);
        return this;
    }
    //---------------------------------------------------------------------
    public MaterialAlphaChanger Change(float to, float time) {
        // Starts from the present alpha.
        Initialize(Value, to, 0, time, ChangeType.StartToEnd);
        return this;
    }
}
