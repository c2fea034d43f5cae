/*
 * Keyframe animation of a value over time: each key pairs a value with a time, and a trace keeps
 * its keys in a list, tracks their time range, and finds the two keys around a given time so it
 * can blend between them. Key subclasses supply the blending, so the base AnimKey throws whenever
 * a trace has to blend. Calculate walks a cached current-key index from its last position, so the
 * keys must be sorted with SortIfNeeded after adding and before sampling. Animate passes the
 * sampled value to an optional setter delegate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AnimKey<T>
{
    public float time;
    public T	 value;
    
    public AnimKey()
    {
        time  = 0.0f;
        value = default(T);
    }
    
    public AnimKey(T val, float t)
    {
        time  = t;
        value = val;
    }
    
    public AnimKey(AnimKey<T> theCopy)
    {
        time  = theCopy.time;
        value = theCopy.value;
    }
    
    /// <summary>
    /// Blends this key's value toward to.value by step. The base key cannot blend, so a trace must
    /// use a subclass that overrides this.
    /// </summary>
    public virtual T Interpolate(AnimKey<T> to, float step)
    {
        throw new NotSupportedException();
    }
}

[Serializable]
public class AnimKeyFloat: AnimKey<float>
{
    public AnimKeyFloat() : base()
    {
    }

    /// <summary>
    /// This is an unclamped linear blend. For example, from 2 to 6 at step 0.25 gives 2 + 4 * 0.25
    /// = 3, and a step outside 0..1 extrapolates past the keys.
    /// </summary>
    public override float Interpolate(AnimKey<float> to, float step)
    {
        return value + (to.value - value) * step;
    }
}

[Serializable]
public class AnimKeyVector2: AnimKey<Vector2>
{
    public AnimKeyVector2() : base()
    {
    }
    
    /// <summary>
    /// Vector2.Lerp clamps step to 0..1, unlike the float key.
    /// </summary>
    public override Vector2 Interpolate(AnimKey<Vector2> to, float step)
    {        
        return Vector2.Lerp(value, to.value, step);
    }
}

/// <summary>
/// The new() constraint lets AddKey(T, float) build keys of the concrete key type.
/// </summary>
[Serializable]
public class AnimTrace<T, Key> where Key: AnimKey<T>, new()
{
    public float m_minTime;
    public float m_maxTime;
    /// <summary>
    /// Kept equal to m_keys.Count by every add, remove and clear.
    /// </summary>
    public int   m_keysCount;
    public int   m_currentKey;
    
    public List<Key> m_keys;
    
    // in set value
    private  Action<T> m_setter;
    /// <summary>
    /// Set by each AddKey and cleared by SortIfNeeded.
    /// </summary>
    private bool m_sortMayNeed = false;

    public AnimTrace()
    {
        m_keysCount     = 0;
        // The extremes start inverted so that the first AddKey sets both bounds to its own time.
        m_maxTime       = Single.MinValue;
        m_minTime       = Single.MaxValue;        
        m_currentKey    = 0;
        
        m_setter = null;
        m_sortMayNeed = false;
        
        m_keys          = new List<Key>();
    }

    public AnimTrace(AnimTrace<T, Key> trace)
    {
       m_keysCount     = trace.m_keysCount;
       m_maxTime       = trace.m_maxTime;
       m_minTime       = trace.m_minTime;
       m_currentKey    = trace.m_currentKey;

       // Only the list is copied, so both traces hold the same key objects. A change to a key's
       // time through one trace is seen by the other.
       m_keys          = new List<Key>(trace.m_keys);

       // The setter is not carried over, so the copy drives nothing until a setter is assigned.
       m_setter = null;
       m_sortMayNeed = trace.m_sortMayNeed;
    }


    public float minTime
    {
        get { return m_minTime; }
    }
    
    public float maxTime
    {
        get { return m_maxTime; }
    }

    public bool empty
    {
        get { return (m_keysCount == 0); }
    }
    
    public int keysCount
    {
        get { return m_keysCount; }
    }
    
    public void Reserve(int count)
    {
        // A capacity below the current key count makes List throw ArgumentOutOfRangeException.
        m_keys.Capacity = count;
    }
    
    /// <summary>
    /// Widens the time range to include the key and appends it. The list may be out of order until
    /// SortIfNeeded runs.
    /// </summary>
    public void AddKey(Key key)
    {
        if (m_maxTime < key.time)
        {
            m_maxTime = key.time;
        }
        
        if (m_minTime > key.time)
        {
            m_minTime = key.time;
        }

        m_keys.Add(key);
        ++ m_keysCount;
        m_sortMayNeed = true;
    }

    public void AddKey(T val, float time)
    {
        Key key = new Key();
        key.value = val;
        key.time  = time;
        
        AddKey(key);
    }

    public void RemoveKey(int index)
    {
        // Indices at or past the count are ignored.
        if (index < m_keysCount)
        {
            m_keys.RemoveAt(index);
            -- m_keysCount;
        }
    }
    
    public void RemoveKey(float time)
    {
        for (int i = 0; i < m_keysCount; i++)
        {
            // Matches the time exactly, and removes only the first key at that time.
            if (m_keys[i].time == time)
            {
                m_keys.RemoveAt(i);
                -- m_keysCount;
                break;
            }
        }
    }
    
    public void Clear()
    {
        m_keys.Clear();
        m_keysCount     = 0;
        m_currentKey    = 0;
        m_maxTime       = Single.MinValue;
        m_minTime       = Single.MaxValue;
    }
    
    public Key GetKey(int index)
    {
        return m_keys[index];
    }

    /// <summary>
    /// Returns false only for an empty trace, and leaves value untouched in that case. Inside the
    /// key range it blends the two keys around the time. At or beyond either end it returns that
    /// end key's value.
    /// </summary>
    public bool Calculate(ref T value, float time)
    {
        if (empty)
        {
            return false;
        }
        
        bool correct = UpdateCurrentKey(time);
                    
        if (correct)
        {            
            Key leftKey  = m_keys[m_currentKey];
            Key rightKey = m_keys[m_currentKey + 1];

            // For example, keys at 1 and 2 with time 1.5 give a factor of (1.5 - 1) / (2 - 1) =
            // 0.5.
            float factor = (time - leftKey.time) / (rightKey.time - leftKey.time);
            value = leftKey.Interpolate(rightKey, factor);
        }
        else
        {
            value = m_keys[m_currentKey].value;
        }
        
        return true;
    }

    public void Animate(float time)
    {
        T val = default(T);
        if (Calculate(ref val, time))
        {
            if (m_setter != null)
            {
                m_setter(val);            
            }
        }
    }
    
    public void Shift(float time)
    {
        if (m_keysCount > 0)
        {   
            for (int i = 0; i < m_keysCount; ++i)
            {
                // Key times and the range move together, so the key order is unchanged.
                m_keys[i].time += time;
            }
            
            m_maxTime +=  time;
            m_minTime +=  time;
        }
    }
    
    public int currentKey
    {
        get { return m_currentKey; }
        // Values at or past the count are ignored.
        set { if (value < m_keysCount)
              {
                m_currentKey = value;
              }}
    }
    
    public void SortIfNeeded()
    {
        if (m_sortMayNeed)
        {
            Sort();
            m_sortMayNeed = false;
        }
    }

    public Action<T> setter
    {
        get { return m_setter; }
        set { m_setter = value; }
    }
   
    void Sort()
    {
        // Sorts by ascending time. List.Sort is not stable, so keys that share a time may change
        // order.
        m_keys.Sort((keyLeft, keyRight) => {
            
            if (keyLeft.time == keyRight.time)
            {
                return 0;
            }
            
            return (keyLeft.time > keyRight.time) ? 1 : -1;
        });
    }

    /// <summary>
    /// When the time is at or outside the range ends, this clamps the index to the last or first
    /// key and returns false. Otherwise it moves the index from its previous value until
    /// keys[i].time &lt;= time &lt;= keys[i+1].time, then returns true. For example, with keys at
    /// 0, 1 and 2 and the index at 0, time 1.5 steps once to index 1.
    /// </summary>
    bool UpdateCurrentKey(float time)
    {
        if (time >= m_maxTime)
        {
            m_currentKey = (m_keysCount - 1);
            return false;
        }

        if (time <= m_minTime)
        {
            m_currentKey = 0;
            return false;
        }

        while (time < (m_keys[m_currentKey].time))
        {
            -- m_currentKey;
        }
        while (time > (m_keys[m_currentKey + 1].time))
        {
            ++ m_currentKey;
        }
        return true;
    }
}

[Serializable]
public class AnimTraceFloat: AnimTrace<float, AnimKeyFloat>
{
}

[Serializable]
public class AnimTraceVector2: AnimTrace<Vector2, AnimKeyVector2>
{
}
