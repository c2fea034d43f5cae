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
			// The setter only acts when m_hidden equals value, meaning the requested visibility
			// differs from the current one; a repeated assignment does nothing and does not fire
			// onToggleVisible.
			if (m_hidden == value)
			{
				// visible change
				m_hidden = !value;
				// A hidden zone also stops taking mouse input, so showing it again re-enables the
				// mouse.
				ignoreMouse = !value;
			    if (onToggleVisible != null)
					onToggleVisible(this);
			}
		}
	}
	
	/// <summary>
	/// Any ray hit counts while the zone is shown; a hidden zone never reports a hit.
	/// </summary>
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

	/// <summary>
	/// The clone gets a fresh BoxCollider copying only the size, and the cursor; other settings and
	/// userInfo keep their defaults. Throws if the original has no BoxCollider.
	/// </summary>
	public ActiveZone Clone()
	{
		// создаём game object
		GameObject gameObject = new GameObject(name + "(clone)");
		// копируем парента, координаты, скалинг и ротацию оригинального объекта
		gameObject.transform.parent        = transform.parent;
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

	/// <summary>
	/// Draws the collider's front rectangle in world space; the corners are size scaled by plus or
	/// minus half, so a 2x1 box gives corners at (-1,-0.5) to (1,0.5) before transforming.
	/// </summary>
	private void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		BoxCollider boxCollider = GetComponent<BoxCollider>();
		if (boxCollider != null)
		{
			Vector3 bounds1 = boxCollider.size;
			Vector3 bounds2 = boxCollider.size;
			Vector3 bounds3 = boxCollider.size;
			Vector3 bounds4 = boxCollider.size;
			bounds1.Scale(new Vector3(-0.5f, -0.5f, 1.0f));
			bounds2.Scale(new Vector3(-0.5f, 0.5f, 1.0f));
			bounds3.Scale(new Vector3(0.5f, 0.5f, 1.0f));
			bounds4.Scale(new Vector3(0.5f, -0.5f, 1.0f));
			bounds1 = transform.TransformPoint(bounds1);
			bounds2 = transform.TransformPoint(bounds2);
			bounds3 = transform.TransformPoint(bounds3);
			bounds4 = transform.TransformPoint(bounds4);
			Gizmos.DrawLine(bounds1, bounds2);
			Gizmos.DrawLine(bounds2, bounds3);
			Gizmos.DrawLine(bounds3, bounds4);
			Gizmos.DrawLine(bounds4, bounds1);
		}
	}
}
