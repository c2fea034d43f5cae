/*
 * Sets one, two or all three position components in world or parent-local space, keeping the other
 * components.
 */
using UnityEngine;

public static class TransformExtensions
{
	#region Translation

	// position

	public static void SetX(this Transform transform, float x)
	{
		// Vector3 is a value type, so the position is read, rebuilt with one axis replaced and
		// assigned back; assigning transform.position.x directly would not compile.
		transform.position = new Vector3(x, transform.position.y, transform.position.z);
	}

	public static void SetY(this Transform transform, float y)
	{
		transform.position = new Vector3(transform.position.x, y, transform.position.z);
	}

	public static void SetZ(this Transform transform, float z)
	{
		transform.position = new Vector3(transform.position.x, transform.position.y, z);
	}

	public static void SetXY(this Transform transform, float x, float y)
	{
		// Only z is kept from the current world position.
		transform.position = new Vector3(x, y, transform.position.z);
	}

	public static void SetXYZ(this Transform transform, float x, float y, float z)
	{
		transform.position = new Vector3(x, y, z);
	}

	// position (local)

	public static void SetLocalX(this Transform transform, float x)
	{
		// This uses the same read-rebuild-assign pattern on localPosition, which is relative to
		// the parent transform, not world space.
		transform.localPosition = new Vector3(x, transform.localPosition.y, transform.localPosition.z);
	}

	public static void SetLocalY(this Transform transform, float y)
	{
		transform.localPosition = new Vector3(transform.localPosition.x, y, transform.localPosition.z);
	}

	public static void SetLocalZ(this Transform transform, float z)
	{
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, z);
	}

	public static void SetLocalXY(this Transform transform, float x, float y)
	{
		transform.localPosition = new Vector3(x, y, transform.localPosition.z);
	}

	public static void SetLocalXYZ(this Transform transform, float x, float y, float z)
	{
		transform.localPosition = new Vector3(x, y, z);
	}

	#endregion
}
