using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Bezier curves as lists of points.
/// </summary>
public static class BezierSpline
{
	/// <summary>
	/// The cubic Bezier curve from p0 to p3 with control points p1 and p2, sampled at segments
	/// evenly spaced points, both ends included.
	/// </summary>
	public static List<Vector3> MakeSimpleSpline(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, int segments)
	{
		List<Vector3> points = new List<Vector3>();
		for (int i = 0; i < segments; i++)
		{
			float t = (float)i / (segments - 1);
			float u = 1 - t;
			points.Add(p0 * (u * u * u) + p1 * (3 * u * u * t) + p2 * (3 * u * t * t) + p3 * (t * t * t));
		}
		return points;
	}
}
