using UnityEngine;

/// <summary>
/// Small maths helpers.
/// </summary>
public static class MathHelper
{
	/// <summary>
	/// True when a and b differ by eps at most.
	/// </summary>
	public static bool IsSame(float a, float b, float eps)
	{
		return Mathf.Abs(a - b) <= eps;
	}

	/// <summary>
	/// True when each axis differs by eps at most.
	/// </summary>
	public static bool IsSame(Vector3 a, Vector3 b, float eps)
	{
		return IsSame(a.x, b.x, eps) && IsSame(a.y, b.y, eps) && IsSame(a.z, b.z, eps);
	}

	/// <summary>
	/// Linear blend: t 0 gives a, 1 gives b.
	/// </summary>
	public static float Interpolate(float a, float b, float t)
	{
		return a + (b - a) * t;
	}
}
