using System;
using UnityEngine;

/// <summary>
/// Colours spread evenly over 0..1 and blended in between, as set in the inspector.
/// </summary>
[Serializable]
public class ColorGradient
{
	public Color[] Colors = { Color.white };

	public Color GetColor(float t)
	{
		if (Colors.Length == 1)
			return Colors[0];
		float at = Mathf.Clamp01(t) * (Colors.Length - 1);
		int i = Mathf.Min((int)at, Colors.Length - 2);
		return Color.Lerp(Colors[i], Colors[i + 1], at - i);
	}
}
