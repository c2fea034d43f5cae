using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lookups among the children of a component's object (the object itself is not searched), and
/// helpers on components and game objects.
/// </summary>
public static class ComponentExtensions
{
	/// <summary>
	/// The first T of each direct child, or of every descendant (parents before their children)
	/// when recursive.
	/// </summary>
	public static List<T> GetObjects<T>(this Component c, bool recursive = false) where T : Component
	{
		List<T> objects = new List<T>();
		foreach (Transform child in c.transform)
		{
			T obj = child.GetComponent<T>();
			if (obj != null)
				objects.Add(obj);
			if (recursive)
				objects.AddRange(GetObjects<T>(child, true));
		}
		return objects;
	}

	/// <summary>
	/// The first T found as GetObjects finds them whose object has the given name; an empty name
	/// takes any.
	/// </summary>
	public static T GetObject<T>(this Component c, string name = "", bool recursive = false) where T : Component
	{
		foreach (T obj in GetObjects<T>(c, recursive))
		{
			if (string.IsNullOrEmpty(name) || obj.name == name)
				return obj;
		}
		return null;
	}

	/// <summary>
	/// The first child, or descendant when recursive, with the given name.
	/// </summary>
	public static GameObject GetChild(this Component c, string name, bool recursive = false)
	{
		foreach (Transform child in c.transform)
		{
			if (child.name == name)
				return child.gameObject;
			if (recursive)
			{
				GameObject found = GetChild(child, name, true);
				if (found != null)
					return found;
			}
		}
		return null;
	}

	public static T GetComponentInChild<T>(this GameObject go, string name) where T : Component
	{
		return MonoBehaviourEx.GetComponentInChild<T>(go, name);
	}

	/// <summary>
	/// Removes every T on the object and adds a fresh one.
	/// </summary>
	public static T ReplaceComponent<T>(this GameObject go) where T : Component
	{
		foreach (T old in go.GetComponents<T>())
			Object.DestroyImmediate(old);
		return go.AddComponent<T>();
	}

	/// <summary>
	/// Fades the alpha of the component's renderer material (a TextMesh's too) from 0 to `to`.
	/// </summary>
	public static void FadeInOldWay(this Component c, float to, float time)
	{
		c.gameObject.AddComponent<MaterialAlphaChanger>().Change(0, to, time);
	}

	/// <summary>
	/// Fades the alpha of the component's renderer material from its present value to 0.
	/// </summary>
	public static void FadeOutOldWay(this Component c, float time)
	{
		c.gameObject.AddComponent<MaterialAlphaChanger>().Change(0, time);
	}
}
