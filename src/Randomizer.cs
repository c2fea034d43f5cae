using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Random numbers and picks.
/// </summary>
public static class Randomizer
{
	static readonly Random s_random = new Random();

	/// <summary>
	/// A float from a to b.
	/// </summary>
	public static float Float(float a, float b)
	{
		return a + (b - a) * (float)s_random.NextDouble();
	}

	/// <summary>
	/// An int from a to b, both included.
	/// </summary>
	public static int Int(int a, int b)
	{
		return s_random.Next(a, b + 1);
	}

	public static bool Bool()
	{
		return s_random.Next(2) == 0;
	}

	public static T Select<T>(IEnumerable<T> items)
	{
		List<T> list = items.ToList();
		return list[s_random.Next(list.Count)];
	}

	/// <summary>
	/// One of the items that pred accepts, or of all when it accepts none: the scenes' hints steer
	/// away from the place hinted last, which may be the only one listed (more than once).
	/// </summary>
	public static T Select<T>(IEnumerable<T> items, Func<T, bool> pred)
	{
		List<T> list = items.Where(pred).ToList();
		return list.Count > 0 ? list[s_random.Next(list.Count)] : Select(items);
	}
}
