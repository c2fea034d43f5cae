using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Base class for all kind of Monobehaviours.
/// </summary>
public class MonoBehaviourEx : MonoBehaviour
{
	#region Variables

	/// <summary>
	/// Indicates if this object should be updated manually instead of being updated automatically.
	/// </summary>
	[SerializeField]
    bool m_manualUpdate;

	/// <summary>
	/// Indicates if this object is frozen and should no longer be updated.
	/// </summary>
	bool m_frozen;

	#endregion

	#region Virtual methods

	/// <summary>
	/// Called when the object has been frozen (see Freeze).
	/// </summary>
	public virtual void OnFreeze()
	{
	}

	/// <summary>
	/// Called when the frozen state has been cancelled (see UnFreeze).
	/// </summary>
	public virtual void OnUnFreeze()
	{
	}

	/// <summary>
	/// Called when the object is being updated.
	/// </summary>
	public virtual void DoUpdate(float timeDelta)
	{
	}

	/// <summary>
	/// Called when this object is to be destroyed.
	/// </summary>
	public virtual void WillDestroy()
    {
        // Freezing first keeps DoUpdate from running while the object is being torn down.
        Freeze();
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Freezes this object, thus it won't be updated anymore.
    /// </summary>
    public void Freeze()
    {
        // Guard makes repeated Freeze calls raise OnFreeze only once.
        if (!m_frozen)
        {
            m_frozen = true;
            OnFreeze();
        }
    }

    /// <summary>
    /// Un-Freezes this object, updates will take place again.
    /// </summary>
    public void UnFreeze ()
    {
        // OnUnFreeze fires only on a real change from frozen to unfrozen.
        if (m_frozen)
        {
            m_frozen = false;
            OnUnFreeze();
        }
    }

	/// <summary>
	/// Gets a value indicating whether this <see cref="MonoBehaviourEx"/> need's to be updated manually.
	/// </summary>
	/// <value><c>true</c> if manual update; otherwise, <c>false</c>.</value>
    public bool manualUpdate
    {
        get
        {
            return m_manualUpdate;
        }
        set
        {
            m_manualUpdate = value;
        }
    }

	/// <summary>
	/// Update this instance.
	/// </summary>
    void Update()
    {
        // Manually updated objects must have DoUpdate called by their owner; frozen objects get no
        // update either way.
        if (!m_frozen && !m_manualUpdate)
			DoUpdate(Time.deltaTime);
    }

	/// <summary>
	/// This function detaches this object from it's hierarchy.
	/// </summary>
    public virtual void Detach()
    {
        // Keeps the current world position.
        transform.parent = null;
    }

	/// <summary>
	/// Destroys the game object.
	/// </summary>
    public void Destroy()
    {
        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// Searches direct children only; returns the first child with the given name that has a T,
    /// skipping same-named children without one.
    /// </summary>
    public static T GetComponentInChild<T>(GameObject parent, string childName) where T : Component
    {
        if (parent == null)
            return null;

        foreach(Transform child in parent.transform)
        {
            if (child.name == childName)
            {
                T component = child.GetComponent<T>();

                if(component != null)
                    return component;
            }
        }

        return null;
    }

    /// <summary>
    /// Instance version of the above, searching this object's direct children.
    /// </summary>
    public T GetComponentInChild<T>(string childName) where T : Component
    {
        foreach (Transform child in transform)
        {
            if (child.name == childName)
            {
                T component = child.GetComponent<T>();

                if (component != null)
                    return component;
            }
        }

        return null;
    }    

    /// <summary>
    /// Direct children only; first name match wins even if later ones exist.
    /// </summary>
    public GameObject GetObjectInChild(string childName)
    {
        foreach (Transform child in transform)
        {
            if (child.name == childName)
            {                
                return child.gameObject;
            }
        }

        return null;
    }

    public List<T> GetObjects<T>(bool searchRecursively = false) where T : Component
    {
        return ComponentExtensions.GetObjects<T>(this, searchRecursively);
    }

    public T GetObject<T>(string name = "", bool searchRecursively = false) where T : Component
    {
        return ComponentExtensions.GetObject<T>(this, name, searchRecursively);
    }

    public GameObject GetChild(string name, bool searchRecursively = false)
    {
        return ComponentExtensions.GetChild(this, name, searchRecursively);
    }

    /// <summary>
    /// Adds the timer.
    /// </summary>
    /// <returns>The timer.</returns>
    /// <param name="time">Time.</param>
    /// <param name="callback">Callback.</param>
    public Timer AddTimer(float time, Action<Timer> callback)
    {
        return AddTimer(time, callback, false);
    }

    /// <summary>
    /// Adds a timer to this instance.
    /// </summary>
    /// <returns>The timer.</returns>
    /// <param name="time">Time.</param>
    /// <param name="callback">Callback.</param>
    /// <param name="cyclic">Indicates if the timer should repeat.</param>
    public Timer AddTimer(float time, Action<Timer> callback, bool cyclic)
    {
        // Each timer is its own component on this object, so several can run at once and all die
        // with the object.
        Timer timer = gameObject.AddComponent<Timer>();

        timer.Init(time, callback, cyclic);

        return timer;
    }

    /// <summary>
    /// invokes the specified method after a given time.
    /// </summary>
    /// <param name="methodName">Name of the method.</param>
    /// <param name="time">Time.</param>
    public void Invoke(string methodName, float time)
    {
        // Hides MonoBehaviour.Invoke and uses a Timer instead, so the call follows the Timer
        // rather than the engine's own scheduler.
        AddTimer(time, (t) => DoInvoke(methodName));
    }

    void DoInvoke(string methodName)
    {
        Type type = this.GetType();
        // The first lookup includes public methods; base-type lookups below look only for
        // non-public ones, since public inherited ones are already found here.
        MethodInfo method = type.GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod);

        type = type.BaseType;

        while (method == null && type != null)
        {
            method = type.GetMethod(methodName, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod);
            type = type.BaseType;
        }

        if (method != null)
        {
            // Called with no arguments, so the method must take no parameters.
            method.Invoke(this, null);
        }
        else
        {
            // An unknown name is logged, not thrown.
            Debug.Log("failed to call " + methodName + " for " + this.name + " (" + this.GetType() + ")");
        }
    }

    #endregion
}
