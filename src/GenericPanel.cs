/*
 * GenericPanelBase shows or hides a panel by toggling enabled and moving it between the origin and
 * a spot 512 units below, keeping z at -500. It also freezes or unfreezes the panel and the
 * behaviours under it when the application loses or regains focus. GenericPanel<RealClass> wraps
 * one static instance so callers can show, hide and query that panel without a reference.
 */
using UnityEngine;

public class GenericPanelBase : MonoBehaviourEx
{
    private bool m_visible = true;
    public bool visible
    {
        get { return m_visible; }
        set { m_visible = value; }
    }

    public virtual void HideThis()
    {
        enabled = false;
        m_visible = false;

        transform.localPosition = new Vector3(0, -512, -500);
    }

    public virtual void ShowThis()
    {
        enabled = true;
        m_visible = true;
        transform.localPosition = new Vector3(0, 0, -500);
    }


    void OnApplicationFocus(bool focus)
    {
        if (!focus)
            Freeze();
        else
            UnFreeze();
    }

    public override void OnFreeze()
    {
     	base.OnFreeze();
        MonoBehaviourEx[] behaviours = GetComponentsInChildren<MonoBehaviourEx>();
        foreach (MonoBehaviourEx b in behaviours)
            b.Freeze();
    }

    public override void OnUnFreeze()
    {
    	base.OnUnFreeze();
        MonoBehaviourEx[] behaviours = GetComponentsInChildren<MonoBehaviourEx>();
        foreach (MonoBehaviourEx b in behaviours)
            b.UnFreeze();
    }
}

public class GenericPanel<RealClass> : GenericPanelBase
    where RealClass : GenericPanelBase
{
    protected static RealClass s_instance = null;
    public static bool visible {
        // Reads false when no instance exists, so a panel that is not loaded counts as hidden.
        get { 
            if (s_instance != null)
                return s_instance.visible;
            return false;
        }

        // Calls ShowThis or HideThis only when the state actually changes, and does nothing
        // without an instance.
        set {
            if (s_instance != null)
                if(s_instance.visible != value)
                {
                    if(value)
                        s_instance.ShowThis();
                    else
                        s_instance.HideThis();
                }
        }
    }

    public static void Hide()
    {
        if(s_instance != null)
            s_instance.HideThis();
    }

    public static void Show()
    {
        if(s_instance != null)
            s_instance.ShowThis();
    }
    
    public GenericPanel() : base()
    {}
}
