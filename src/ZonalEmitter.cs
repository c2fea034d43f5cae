/*
 * Spawns up to EmittersCount copies of the Emitter prefab at random points inside an ellipse
 * around this object, parents them here, and can spin the whole group about z at RotateSpeed.
 */
using UnityEngine;


public class ZonalEmitter : MonoBehaviourEx
{
	public GameObject Emitter;
	public float RadiusX = 0;
	public float RadiusY = 0;
	public bool Regenerate = false;
	public bool Rotate;
	public float RotateSpeed;
	public int EmittersCount;
	public float GeneratePause; // time between new emitters in seconds
	/// <summary>
	/// Copies counted against EmittersCount. A copy's ParticlesEmitter lowers this count when it
	/// destroys itself, while copies without one stay counted.
	/// </summary>
	private int m_CurrentEmittersCount;
	private float m_CurrentGeneratePause;
	
	public override void DoUpdate(float timeDelta)
	{
		if (Rotate)
		{
			gameObject.transform.Rotate(Vector3.forward * (timeDelta * RotateSpeed));
		}
		
		// The pause starts at 0 and counts down on every update, so the first copy appears on the
		// first update.
		m_CurrentGeneratePause -= timeDelta;
		
		if (m_CurrentEmittersCount >= EmittersCount || m_CurrentGeneratePause > 0)
		{
			return;
		}
		
		GameObject newEmitter = (GameObject)Instantiate(Emitter, GeneratePoint(), transform.localRotation);
		newEmitter.transform.parent = gameObject.transform;
		
		ParticlesEmitter particlesEmitter = newEmitter.GetComponent<ParticlesEmitter>();
		if (particlesEmitter != null)
		{
			// With Regenerate, each copy stops emitting after its lifetime and then destroys
			// itself, and the pause restarts, so copies appear GeneratePause seconds apart and
			// replace finished ones. Without Regenerate, copies run continuously and the pause
			// stays spent, so one copy is added per update until the limit is reached.
			if (Regenerate)
			{
				particlesEmitter.Continius = false;
				m_CurrentGeneratePause = GeneratePause;
			}
			else
			{
				particlesEmitter.Continius = true;
			}
			particlesEmitter.onDestroyEvent += delegate() 
			{
				m_CurrentEmittersCount--;
			};
		}
		
		m_CurrentEmittersCount++;
	}
	
	private Vector3 GeneratePoint()
	{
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
	
	private void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;
		
		// Draws the spawn ellipse as 36 ten-degree segments, closed by the first segment reaching
		// back to -10 degrees.
		for (int angle = 0; angle < 360; angle += 10)
		{
			Vector3 from = transform.position + transform.rotation * GetPoint(angle * Mathf.Deg2Rad);
			Vector3 to = transform.position + transform.rotation * GetPoint((angle - 10) * Mathf.Deg2Rad);
			
			Gizmos.DrawLine(from, to);
		}
	}
}
