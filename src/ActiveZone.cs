/*
 * A clickable region whose hidden flag also turns off mouse input and hit tests, reporting each
 * real visibility change through onToggleVisible. Clone copies transform, collider size and cursor
 * to a new object, and OnDrawGizmos outlines the collider in the editor.
 */
using UnityEngine;

public class ActiveZone : GameElement
{
	private bool m_hidden = false;

	private void Start()
	{
	}

	public override bool visible
	{
		get { return !m_hidden; }
		set
		{
			// m_hidden equals value exactly when the requested visibility differs from the current
			// one, so setting the same value twice fires onToggleVisible only once.
			if (m_hidden == value)
			{
				// visible change
				m_hidden = !value;
				ignoreMouse = !value;
			    if (onToggleVisible != null)
					onToggleVisible(this);
			}
		}
	}
	
	public override bool HitTest(RaycastHit hit)
	{
		if (m_hidden)
			return false;

		return true;
	}

	public override GameElement CloneElement()
	{
		return Clone();
	}

	public ActiveZone Clone()
	{
		// создаём game object
		GameObject gameObject = new GameObject(name + "(clone)");
		// копируем парента, координаты, скалинг и ротацию оригинального объекта
		gameObject.transform.parent        = transform.parent;
		// The parent is assigned first so these local values are taken relative to the same parent
		// as the original's.
		gameObject.transform.localPosition = transform.localPosition;
		gameObject.transform.localScale    = transform.localScale;
		gameObject.transform.localRotation = transform.localRotation;

		ActiveZone activeZone = gameObject.AddComponent<ActiveZone>();

		// добавляем box collider
		BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
		boxCollider.size = GetComponent<BoxCollider>().size;

		// копируем курсор
		activeZone.cursor = cursor;

		// возвращаем сконфигурированый active zone
		return activeZone;
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		BoxCollider boxCollider = GetComponent<BoxCollider>();
		if (boxCollider != null)
		{
			// Corners come from the collider size alone, around the transform origin: a size of
			// (2, 4) gives x of ±1 and y of ±2 before TransformPoint.
			Vector3 corner1 = boxCollider.size;
			Vector3 corner2 = boxCollider.size;
			Vector3 corner3 = boxCollider.size;
			Vector3 corner4 = boxCollider.size;
			corner1.Scale(new Vector3(-0.5f, -0.5f, 1.0f));
			corner2.Scale(new Vector3(-0.5f, 0.5f, 1.0f));
			corner3.Scale(new Vector3(0.5f, 0.5f, 1.0f));
			corner4.Scale(new Vector3(0.5f, -0.5f, 1.0f));
			corner1 = transform.TransformPoint(corner1);
			corner2 = transform.TransformPoint(corner2);
			corner3 = transform.TransformPoint(corner3);
			corner4 = transform.TransformPoint(corner4);
			Gizmos.DrawLine(corner1, corner2);
			Gizmos.DrawLine(corner2, corner3);
			Gizmos.DrawLine(corner3, corner4);
			Gizmos.DrawLine(corner4, corner1);
		}
	}
}
