/*
 * Provides a static facade over the state store of Profiles.current, resolving the current profile
 * on every call, so switching profiles switches the whole set of flags. Values are written as
 * bool, float or string and read back as object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public static class GameState {
    //------------------------------------------------------
    public static bool Has(string name) {
        return Profiles.current.HasState(name);
    }
    //------------------------------------------------------
    public static object Get(string name) {
        return Profiles.current.GetState(name);
    }
    //------------------------------------------------------
    public static object Get(string name, object defVal) {
        // A missing name, or any value GetState returns as null, yields defVal.
        object val = Get(name);
        return val == null ? defVal : val;
    }
    //------------------------------------------------------
    //------------------------------------------------------
    public static Dictionary<string, object> GetAll() {
        return Profiles.current.states;
    }
    //------------------------------------------------------
    public static void Set(string name, bool value = true) {
        Profiles.current.SetState(name, value);
    }
    //------------------------------------------------------
    public static void Set(string name, float value) {
        Profiles.current.SetState(name, value);
    }
    //------------------------------------------------------
    public static void Set(string name, String value) {
        Profiles.current.SetState(name, value);
    }
    //------------------------------------------------------
    public static bool SetIfNot(string name, bool value = true) {
        if (!Has(name)) {
            Set(name, value);
            return true;
        }
        return false;
    }
    //------------------------------------------------------
    public static void SetIfNot(string name, float value) {
        if (!Has(name)) {
            Set(name, value);
        }
    }
    //------------------------------------------------------
    public static void SetIfNot(string name, String value) {
        if (!Has(name)) {
            Set(name, value);
        }
    }
    //------------------------------------------------------
    public static void Remove(string name) {
        Profiles.current.RemoveState(name);
    }
    //------------------------------------------------------
    public static void Reset() {
        // Clears the states of the current profile only.
        Profiles.current.ResetStates();
    } 
}
