/*
 * Repeatedly plays a sparkle on an object that starts at zero scale: after a random delay, scale
 * and opacity pulse while the object turns 180 degrees.
 */
using UnityEngine;


public class Sparkle : MonoBehaviourEx
{
	private float m_CurrentTime;
	public float pause = 10.0f;
	
	/// <summary>
	/// False while an effect plays, which pauses the countdown; the rotation's onFinish sets it
	/// back to true.
	/// </summary>
	private bool mFree = true;
	
	void Start()
	{
		transform.localScale = new Vector3(0, 0, 0);
		m_CurrentTime = Randomizer.Float(0, pause);
	}
	
	public override void DoUpdate(float timeDelta)
	{
		if(!mFree) 
			return;
		
		m_CurrentTime -= timeDelta;
		
		if(m_CurrentTime <= 0)
		{
			mFree = false;
			
			gameObject.AddComponent<ScaleChanger>().Change(new Vector3(0,0,0), new Vector3(1.3F,1.3F,1.3F), 0, 0.8F, ChangeType.PingPong); 
			gameObject.AddComponent<OpacityChanger>().Change(0.0F, 1.0F, 0, 0.8F, ChangeType.PingPong); 
			gameObject.AddComponent<LocalRotationChanger>().Change(0, 180, 0, 1.6F, ChangeType.StartToEnd).onFinish += delegate(){ mFree = true; };
			
			// Later delays fall between 80% and 100% of pause, for example 8 to 10 seconds for the
			// default of 10.
			m_CurrentTime = Randomizer.Float(pause * 0.8f, pause);
		}
	}
}
