/*
 * Animates the colour of the object's renderer material, giving ChangeKey the material colour to
 * read and write and Color.Lerp to blend with; Change starts a change and returns the changer.
 */
using UnityEngine;

/// <summary>
/// Drives the colour of the renderer's own material (renderer.material), e.g. a TextMesh's.
/// </summary>
public class ColorChanger : ChangeKey<Color> {
    //---------------------------------------------------------------------
    override protected Color Value {
        // Reading renderer.material gives this renderer its own material copy, so other objects
        // sharing that material keep their colour.
        get { return gameObject.renderer.material.color; }
        set { gameObject.renderer.material.color = value; }
    }
    //---------------------------------------------------------------------
    override protected Color Interpolate(Color v0, Color v1, float amount) {
        return Color.Lerp(v0, v1, amount);
    }
    //---------------------------------------------------------------------
    override protected ChangeKey<Color> GetPreviousKey() {
        // GetComponent returns the first ColorChanger on the object, which may be this one.
        return gameObject.GetComponent<ColorChanger>();
    }
    //---------------------------------------------------------------------
    public ColorChanger Change(Color from, Color to, float wait, float time, ChangeType type) {
        Initialize(from, to, wait, time, type);
        return this;
    }
}
