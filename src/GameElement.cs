/*
 * Acts as a scene-graph node on top of MouseResponder, keeping a weak link to its parent
 * GameElement and exposing the local transform as 2D position, depth, angle and scale. Animations
 * start by adding changer components (OpacityChanger, LocalPositionChanger, LocalRotationChanger)
 * to its own GameObject. Visibility switches the renderer and mouse input together and raises
 * onToggleVisible when the value changes. Each element keeps its own opacity, and
 * OnWillRenderObject multiplies it up the parent chain before writing the result into the material
 * alpha. Activation either shows an ActiveZone or re-enables mouse input, then asks the owning
 * Scene to recalculate its tasks.
 */
using UnityEngine;
using System;

public class GameElement: MouseResponder {
    /// <summary>
    /// Set by Awake or AttachTo and cleared by Detach; parentElement returns null when it is unset
    /// or its target has been collected.
    /// </summary>
    protected WeakReference m_parent;
    /// <summary>
    /// Holds this element's own opacity only, kept in 0..1 by the opacity setter; the alpha
    /// actually drawn is its product with every ancestor's value.
    /// </summary>
    [SerializeField] private float m_opacity = 1;

    /// <summary>
    /// Invoked with this element only when the visible setter actually changes the value.
    /// </summary>
    public System.Action<GameElement> onToggleVisible;


    //------------------------------------------------------
    public virtual void Awake() {
        // The parent link is recorded only when the immediate transform parent carries a
        // GameElement; with a plain Transform in between, m_parent stays null and opacity
        // inheritance stops at this element.
        Transform tparent = transform.parent;
        if (tparent != null) {
            GameElement gparent = tparent.GetComponent<GameElement>();
            if (gparent != null) {
                m_parent = new WeakReference(gparent);
            }
        }
    }
    //------------------------------------------------------
    public GameElement parentElement { get { return m_parent != null ? m_parent.Target as GameElement : null; } }
    //------------------------------------------------------
    public void AttachTo(GameObject obj) {
        // Reparents the transform; when the new parent has no GameElement, m_parent keeps whatever
        // it held before.
        transform.parent = obj.transform;
        var el = obj.GetComponent<GameElement>();
        if (el != null) {
            m_parent = new WeakReference(el);
        }
    }
    //------------------------------------------------------
    public override void Detach() {
        base.Detach();
        m_parent = null;
    }
    //------------------------------------------------------
    public Scene scene {
        get {
            // Looks only at the hierarchy root, so this is null when the root carries no Scene
            // component.
            return transform.root.GetComponent<Scene>();
        }
    }
    //------------------------------------------------------
    public void Activate() {
        ActiveZone zone = this as ActiveZone;
        if (zone != null) {
            zone.Show();
        }
        else {
            ignoreMouse = false;
        }

        scene.RecalcTasksFlag();
    }
    //------------------------------------------------------
    public void Activate(float time) {
        // The flag name + "_trigger_active" is written to GameState at once, while the show or
        // mouse re-enable waits time seconds on the scene timer; with no Scene at the root, only
        // the flag is set.
        GameState.Set(name + "_trigger_active", true);

        Scene curScene = scene;
        if (curScene != null) {
            curScene.RecalcTasksFlag();
            curScene.AddTimer(time, (t) => {
                ActiveZone zone = this as ActiveZone;
                if (zone != null) {
                    zone.Show();
                }
                else {
                    ignoreMouse = false;
                }
            }
            );
        }
    }


    //------------------------------------------------------
    virtual public bool visible {
        get {
            // An element without a renderer always reads as invisible.
            if (renderer != null) {
                return renderer.enabled;
            }
            return false;
        }
        set {
            // Because the check goes through the getter, a renderer-less element ignores visible =
            // false, while visible = true runs every time, clearing ignoreMouse and firing
            // onToggleVisible again.
            if (visible != value) {
                if (renderer) {
                    renderer.enabled = value;
                }
      
                // Hidden elements stop receiving mouse input, and showing them turns it back on.
                ignoreMouse = !value;
              
                if (onToggleVisible != null) {
                    onToggleVisible(this);
                }
            }
        }
    }
    //------------------------------------------------------
    public void Hide() {
        visible = false;
    }
    //------------------------------------------------------
    public void Show() {
        visible = true;
    }
    //------------------------------------------------------
    public void FadeIn(float to = 1, float duration = 0.25f) {
        // Always starts from 0, whatever the present opacity.
        gameObject.AddComponent<OpacityChanger>().Change(0, to, 0, duration, ChangeType.StartToEnd);
    }
    //------------------------------------------------------
    public void FadeOut(float from = 1, float duration = 0.25f) {
        // Each call adds a new OpacityChanger that starts at from with no wait, not at the present
        // opacity.
        gameObject.AddComponent<OpacityChanger>().Change(from, 0, 0, duration, ChangeType.StartToEnd);
    }
    //------------------------------------------------------
    public void FadeOutAndHide() {
		// The 0.5 s timer is twice the default 0.25 s fade, so Hide runs after the fade has
		// finished.
		FadeOut();
        AddTimer(0.5f, (t) => { Hide(); });
	}
    //------------------------------------------------------
    public void FadeOutAndHide(float from)
    {
		FadeOut(from);
        AddTimer(0.5f, (t) => { Hide(); });
    }
    //------------------------------------------------------
    public void Rotate(float angleTo, float time) {
        // Adds a new LocalRotationChanger with no wait on each call.
        gameObject.AddComponent<LocalRotationChanger>().Change(angleTo, 0, time, ChangeType.StartToEnd);
    }
    //------------------------------------------------------
    //------------------------------------------------------
    public float opacity{
        get { return m_opacity; }
        // Clamped, so 1.5 is stored as 1 and -0.2 as 0.
        set { m_opacity = Mathf.Clamp(value, 0, 1); }
    }
    //------------------------------------------------------
    public float z {
        get { return transform.localPosition.z; }
        set {
            // Only z changes; x and y keep their local values.
            Vector3 pos = transform.localPosition; pos.z = value;
            transform.localPosition = pos;
        }
    }
    //------------------------------------------------------
    public virtual Vector2 pos {
        get { return transform.localPosition; }
        // Keeps the current z, so 2D moves never change depth.
        set { transform.localPosition = new Vector3(value.x, value.y, z); }
    }
    //------------------------------------------------------
    public float x {
        get { return transform.localPosition.x; }
        set { transform.localPosition = new Vector3(value, y, z); }
    }
    //------------------------------------------------------
    public float y {
        get { return transform.localPosition.y; }
        set { transform.localPosition = new Vector3(x, value, z); }
    }
    //------------------------------------------------------
    public virtual Vector2 globalPos {
        get { return transform.position; }
        set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
    }
    //------------------------------------------------------
    public virtual float angle {
        // The sign is negated on both sides, and eulerAngles returns 0..360: setting 30 stores
        // Euler z = 330, which reads back as -330.
        get { return -transform.localRotation.eulerAngles.z; }
        set { transform.localRotation = Quaternion.Euler(0, 0, -value); }
    }
    //------------------------------------------------------
    public Vector2 scale {
        get { return transform.localScale; }
        // The z scale is always forced to 1.
        set { transform.localScale = new Vector3(value.x, value.y, 1); }
    }
    //------------------------------------------------------
    //------------------------------------------------------
    public void MoveTo(Vector2 newPos, float time) {
        // Keeps the current depth and moves only in x and y.
        MoveTo(new Vector3(newPos.x, newPos.y, z), time);
    }
    //------------------------------------------------------
    public void MoveTo(Vector2 newPos, float newZ, float time) {
        MoveTo(new Vector3(newPos.x, newPos.y, newZ), time);
    }
    //------------------------------------------------------
    public void MoveTo(Vector3 newPos, float time) {
        // Adds a new LocalPositionChanger with no wait on each call.
        gameObject.AddComponent<LocalPositionChanger>().Change(newPos, 0, time, ChangeType.StartToEnd);
    }
    //------------------------------------------------------
    public virtual GameElement CloneElement() {
        // The base element returns null.
        return null;
    }
    //------------------------------------------------------
    public override void WillDestroy() {
        // Mouse input is disabled before the base teardown runs, so no clicks arrive during
        // destruction.
        ignoreMouse = true;
        base.WillDestroy();
    }
    //------------------------------------------------------
    //------------------------
    public virtual void OnWillRenderObject() {
        Renderer r = renderer;
        if (r != null ) {
            // Example: own opacity 0.5, parent 0.8, grandparent 0.5 gives an alpha of 0.5 × 0.8 ×
            // 0.5 = 0.2.
            float opacity = this.opacity;
            GameElement element = parentElement;
            while (element != null) {
                opacity *= element.opacity;
                element = element.parentElement;
            }

            // This writes to sharedMaterial, so every renderer using that material gets this
            // alpha; for those renderers, the last element rendered sets it.
            Color col = r.sharedMaterial.color;
            col.a = opacity;
            r.sharedMaterial.color = col;
        }
    }
    //----------------------------------------------------
    //----------------------------------------------------
    public override void LeftMouseClick(Vector2 mp) {
        base.LeftMouseClick(mp);
    }
    //------------------------------------------------------
    #region  event handlers
    //------------------------------------------------------
    GameEventDispatcher m_eventDispatcher;
    //------------------------------------------------------
    public void RegisterEventHandler(GameEvent.Type type, GameEventHandler handler, int priority = 0) {
        if (m_eventDispatcher == null) m_eventDispatcher = new GameEventDispatcher();
        m_eventDispatcher.RegisterHandler(type, handler, priority);
    }
    //-------------------------------------------------------
    public void RemoveEventHandler(GameEvent.Type type, GameEventHandler handler) {
        // Removing a handler before any has been registered does nothing.
        if (m_eventDispatcher != null) {
            m_eventDispatcher.RemoveHandler(type, handler);
        }
    }
    //------------------------------------------------------
    #endregion
}
