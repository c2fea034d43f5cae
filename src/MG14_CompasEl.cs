/*
 * Turns a compass arrow toward a weighted mix of the magnets in the shared MG14_Compass.magnets
 * list, and reports whether the arrow has landed in its winning sector. DoUpdate weighs each
 * magnet by its distance to the sphere, turns each active magnet's position into an angle, and
 * writes the blend to the arrow's local Z rotation, which IsWinState then reads back.
 */
using System;
using UnityEngine;

public class MG14_CompasEl : MonoBehaviourEx 
{
	/// <summary>
	/// Half-width in degrees of the window around _winAngle that IsWinState accepts: a _winAngle of
	/// 90 accepts 83 to 97.
	/// </summary>
	private const float RANGE = 7f;
	
	[SerializeField]
	private Sprite _arrow;
	
	[SerializeField]
	private float _winAngle;
	
	[SerializeField]
	private SphereCollider _sphere;
	
	[SerializeField]
	private Sprite _lampOn1;
	
	[SerializeField]
	private Sprite _lampOn2;
	
	private void Start () 
	{
	
	}
	
	public override void DoUpdate (float timeDelta)
	{
		// The total counts every listed magnet, inactive ones included; when it is zero the arrow
		// is reset to 0 degrees.
		float generalImpact = 0f;
		
		for( int i = 0; i < MG14_Compass.magnets.Count; i++ )
		{
			generalImpact += GetMagnetImpactPercent(MG14_Compass.magnets[i]);
		}
		
		float angel = 0f;
		
		if(generalImpact != 0f)
		{
			float percent = generalImpact / 100f;
			
			for( int i = 0; i < MG14_Compass.magnets.Count; i++ )
			{
				if(!MG14_Compass.magnets[i].isAcive)
					continue;
				var mul = GetMagnetImpactPercent(MG14_Compass.magnets[i]) /percent;
				// Each active magnet adds angle × impact² / (100 × total): one magnet at impact
				// 100 gives exactly its own angle, and two at 50 each give a quarter of each
				// angle, summed.
				angel += GetAngleByMagnet(MG14_Compass.magnets[i])/100f*GetMagnetImpactPercent(MG14_Compass.magnets[i])*(mul/100f);	
			}

			_arrow.transform.localRotation = Quaternion.Euler(0f, 0f, angel);
		}
		else
		{
			_arrow.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
		}
	}
	
	private void ShowAngel()
	{
		Debug.Log("angle == "+_arrow.transform.localRotation.eulerAngles.z);
		Invoke("ShowAngel", 1f);
	}
	
	private float GetAngleByMagnet(MG14_Magnet magnet)
	{
		Vector3 lookToPos = magnet.transform.localPosition;
		Vector3 currentPos = _sphere.transform.position;
		
		Vector3 diference = Vector3.Normalize(lookToPos-currentPos);
		
        float rot_z = Mathf.Atan2(diference.y, diference.x) * Mathf.Rad2Deg;
		
		// Atan2 measures from the +X axis, so subtracting 90 makes a magnet straight above read 0
		// and one straight to the right read -90.
		rot_z -= 90f;
		// для отображения компаса от 0 до 360
		if(this.name == "sp_compass2")
		{
			if(rot_z < 0)
			{
				rot_z += 360;
			}
			if(rot_z >= 360)
			{
				rot_z -= 360f;
			}
		}
		return rot_z;
	}
	
	private float GetMagnetImpactPercent(MG14_Magnet magnet)
	{
		float dist = (new Vector2(_sphere.transform.position.x, _sphere.transform.position.y) - new Vector2(magnet.transform.localPosition.x, magnet.transform.localPosition.y)).magnitude;
		
		if(dist <= magnet.startMagnetRadius)
		{
			return 100;	
		}
		
		dist -= magnet.startMagnetRadius;
		
		// Beyond startMagnetRadius the impact falls linearly to 0 over magnetRadius: with start 1
		// and radius 4, a distance of 3 gives (4 − 2) / 0.04 = 50.
		var impact = (magnet.magnetRadius - dist)/(magnet.magnetRadius/100);
		
		if(impact<0)
			impact = 0;
		
		return impact;
	}
	
	public bool IsWinState()
	{
		// для компаса 3 
		if(this.name == "sp_compass3")
			{
				// Euler Z is reported in the 0–360 range, so this case accepts 3.5 degrees on
				// either side of 0 across the wrap.
				if((this._arrow.transform.localRotation.eulerAngles.z >= 0 && this._arrow.transform.localRotation.eulerAngles.z <= 3.5) || 
				   (this._arrow.transform.localRotation.eulerAngles.z >= 356.5 && this._arrow.transform.localRotation.eulerAngles.z <= 360))
				{
					return true;
				}
			}		
		return this._arrow.transform.localRotation.eulerAngles.z >= _winAngle-RANGE && this._arrow.transform.localRotation.eulerAngles.z <= _winAngle+RANGE;
	}
	
	public void LampOn()
	{
		_lampOn1.opacity = 1f;
		_lampOn2.opacity = 1f;
	}
	
	public void LampOff()
	{
		_lampOn1.opacity = 0f;
		_lampOn2.opacity = 0f;
	}
	
	public bool IsAllowPos(Vector2 vec, Vector2 magnetSize)
	{
		Vector2 pos1 = new Vector2(_sphere.transform.position.x, _sphere.transform.position.y);
		// A position is allowed only when the magnet's near edge (centre distance minus half its
		// width) lies outside the sphere: radius 2, width 1 and distance 3 give 2.5, so the result
		// is true.
		if((vec-pos1).magnitude - magnetSize.x/2 > _sphere.radius)
		{
			return true;	
		}
		
		return false;
	}
	
	public void Blink()
	{
		// Each Timer callback turns both lamps on and adds a TimeBomb that turns them off 0.1 s
		// later.
		gameObject.AddComponent<Timer>().Init(0.2f, t =>
		{
			LampOn();
			gameObject.AddComponent<TimeBomb>().Initialize(0.1f).OnTime += () =>
			{
				LampOff();
			};
		},2);
	}
}
