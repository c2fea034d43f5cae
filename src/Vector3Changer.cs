/*
 * Tweens any Vector3 property of an arbitrary object through reflection. Change binds the named
 * property's getter and setter, then ChangeKey<Vector3> reads and writes through them with linear
 * interpolation. If binding fails, the component destroys itself immediately and Change returns
 * null, so a null result means nothing will animate.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;

public class Vector3Changer: ChangeKey<Vector3> {
    object m_object;
    MethodInfo m_getter;
    MethodInfo m_setter;
    //---------------------------------------------------------------------
    override protected Vector3 Value {
        // The getter's boxed result is unboxed to Vector3, and the setter receives the value boxed
        // in an argument array.
        get { return (Vector3)m_getter.Invoke(m_object, null); }
        set { m_setter.Invoke(m_object, new object[] { value }); }
    }
    //---------------------------------------------------------------------
    override protected Vector3 Interpolate(Vector3 v0, Vector3 v1, float amount) {
        return Vector3.Lerp(v0, v1, amount);
    }
    //---------------------------------------------------------------------
    override protected ChangeKey<Vector3> GetPreviousKey() {
        // Returns the first Vector3Changer on the GameObject, which may be this one.
        return gameObject.GetComponent<Vector3Changer>();
    }
    //---------------------------------------------------------------------
    public Vector3Changer Change(object obj, string propertyName, Vector3 from, Vector3 to, float wait, float time, ChangeType type) {
        // Binding must happen before Initialize, since the overload starting from the current
        // value reads Value through the bound getter.
        if(!BindProperty(obj, propertyName)) {
            DestroyImmediate(this, true);
            return null;
        }
        Initialize(from, to, wait, time, type);
        return this;
    }
    //---------------------------------------------------------------------
    public Vector3Changer Change(object obj, string propertyName, Vector3 to, float wait, float time, ChangeType type) {
        if (!BindProperty(obj, propertyName)) {
            DestroyImmediate(this, true);
            return null;
        }
        Initialize(Value, to, wait, time, type);
        return this;
    }
    //---------------------------------------------------------------------
    public Vector3Changer Change(object obj, string propertyName, List<Vector3> keyValues, float wait, float time, ChangeType type) {
        if (!BindProperty(obj, propertyName)) {
            DestroyImmediate(this, true);
            return null;
        }
        Initialize(keyValues, wait, time, type);
        return this;
    }
    //---------------------------------------------------------------------
    private bool BindProperty(object obj, string propertyName) {
        try {
            // GetProperty returns null for a name with no public property, so the next line throws
            // a NullReferenceException, which the catch turns into false.
            PropertyInfo prop = obj.GetType().GetProperty(propertyName);
            m_getter = prop.GetGetMethod();
            m_setter = prop.GetSetMethod();
            m_object = obj;
        }
        catch(Exception e) {
            // The failure is only logged; the caller learns of it through the false result.
            Debug.Log(e.ToString());
            return false;
        }
        return true;
    }
}
