/*
 * Runs a one-shot timer: DoUpdate counts m_Time down and, once it reaches zero or below, raises
 * OnTime and destroys itself. Create builds a dedicated GameObject and flags the bomb so the whole
 * object is removed. Disarm removes the component without firing.
 */
using System;
using UnityEngine;

public class TimeBomb : MonoBehaviourEx {
    public event Action OnTime;
    //-----------------------------------------------
    public float m_Time;
    private bool m_freeBomb;
    //-----------------------------------------------
    public override void DoUpdate(float timeDelta) {
        // m_Time is public, so without Initialize it keeps its serialized value; at 0 the bomb
        // fires on the first update.
        m_Time -= timeDelta;

        if (m_Time > 0) {
            return;
        }

        if (OnTime != null) {
            OnTime();
        }

        // A bomb made by Create takes its own GameObject with it.
        if (!m_freeBomb) {
            DestroyImmediate(this, true);
        }
        else {
            DestroyImmediate(gameObject, true);
        }
    }
    //-----------------------------------------------
    public TimeBomb Initialize(float time) {
        m_Time = time;
        return this;
    }
    //-----------------------------------------------
    public void Disarm() {
        // Removes only the component, even for a bomb made by Create, and OnTime is not raised.
        DestroyImmediate(this, true);
    }
    //-----------------------------------------------
    static public TimeBomb Create() {
        GameObject obj = new GameObject("TimeBomb");
        TimeBomb bomb = obj.AddComponent<TimeBomb>();
        bomb.m_freeBomb = true;
        return bomb;
    }
}
