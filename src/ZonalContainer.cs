/*
 * Moves one copy of the Emitter prefab around an ellipse with radii RadiusX and RadiusY, centred
 * on this object and turned by its rotation. The copy starts at a random point inside the ellipse
 * and eases toward random points on its edge. A new target is picked every 1/MoveSpeed seconds.
 */
using UnityEngine;


public class ZonalContainer : MonoBehaviourEx
{
	public GameObject Emitter;
	public float RadiusX = 0;
	public float RadiusY = 0;
	public bool Regenerate = false;
	public float MoveSpeed = 0;

	private float m_Time;
	private Vector3 m_Target;
	/////////////////////
	private GameObject m_EmitterCopy;
	/////////////////////
	private void Start()
	{
		if (Emitter != null)
		{
			m_EmitterCopy = (GameObject)Instantiate(Emitter, GeneratePoint(), transform.localRotation);
			m_EmitterCopy.transform.parent = gameObject.transform;
		}
		m_Time = 0;
		m_Target = GetPointOnElips(Randomizer.Float(0,360));
	}
	
	public override void DoUpdate (float timeDelta)
	{
		// m_Time is also the Lerp factor from the current position, so each update covers a
		// growing share of the remaining distance. With MoveSpeed 0.5, the factor climbs from 0 to
		// 1 over 2 seconds before a new target is chosen. With MoveSpeed 0 the copy never moves.
		m_Time += timeDelta * MoveSpeed;
		while (m_Time >= 1.0f)
		{
			m_Time = m_Time - 1.0f;
			float randAngle = Randomizer.Float(0,360);
			m_Target = GetPointOnElips(randAngle);
		}
		if (m_EmitterCopy != null)
			m_EmitterCopy.transform.position = Vector3.Lerp(m_EmitterCopy.transform.position, m_Target, m_Time);
	}
	
	private Vector3 GeneratePoint()
	{
		// Independent random fractions of each radius put the point inside the ellipse rather than
		// on its edge.
		float ra = Randomizer.Float(0, RadiusX);
		float rb = Randomizer.Float(0, RadiusY);
		float angle = Randomizer.Float(0, Mathf.PI * Mathf.PI);
		Vector3 point = Vector3.zero;
		point.x = Mathf.Sin(angle) * ra;
		point.y = Mathf.Cos(angle) * rb;
		return transform.position + transform.rotation * point;
	}
	
	private Vector3 GetPoint(float angleRadian)
	{
		Vector3 point = Vector3.zero;
		point.x = Mathf.Sin(angleRadian) * RadiusX;
		point.y = Mathf.Cos(angleRadian) * RadiusY;
		return point;
	}
	
	private Vector3 GetPointOnElips(float angleDegree)
	{
		return transform.position + transform.rotation * GetPoint(angleDegree * Mathf.Deg2Rad);
	}
	
	private void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;
		
		// Draws the ellipse as 36 ten-degree segments; the first segment runs back to -10 degrees,
		// which closes the loop.
		for (int angle = 0; angle < 360; angle += 10)
		{
			Vector3 from = transform.position + transform.rotation * GetPoint(angle * Mathf.Deg2Rad);
			Vector3 to = transform.position + transform.rotation * GetPoint((angle - 10) * Mathf.Deg2Rad);
			
			Gizmos.DrawLine(from, to);
		}
	}
}
