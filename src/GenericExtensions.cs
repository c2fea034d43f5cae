/*
 * Builds a list where each value that is not also a key comes first and each key follows its
 * value, then yields the key-value pairs in reverse order.
 */
using System;
using System.Collections.Generic;

public static class GenericExtensions
{
	public static List<string> GetSortedList(Dictionary<string, string> info, List<string> list = null)
	{
		if (list == null)
		{
			list = new List<string>();
		}

		foreach (KeyValuePair<string, string> pair in info)
		{
			if (!info.ContainsKey(pair.Value) && !list.Contains(pair.Value))
			{
				list.Add(pair.Value);
				list = GenericExtensions.GetSortedList(info, list);
			}
			else if (list.FindAll(p => pair.Value == p).Count > 0 && !list.Contains(pair.Key))
			{
				list.Add(pair.Key);
				list = GenericExtensions.GetSortedList(info, list);
			}
		}

		return list;
	}

	public static IEnumerable<KeyValuePair<string, string>> GetSortedInfo(Dictionary<string, string> info)
	{
		List<string> items = GetSortedList(info);
		// For {a:b, b:c} the list is [c, b, a]; reversed, it yields (a,b) then (b,c), and c is
		// skipped because it is not a key.
		items.Reverse();

		foreach (string item in items)
		{
			string parent = string.Empty;
			if (info.TryGetValue(item, out parent))
			{
				yield return new KeyValuePair<string, string>(item, parent);
			}
		}
	}
}
