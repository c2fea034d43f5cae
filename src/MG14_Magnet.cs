/*
 * Holds a magnet's sprite, size and active flag; both radii scale by _power, so a power of 1.5
 * gives 150 and 270.
 */
using UnityEngine;

public class MG14_Magnet: MonoBehaviourEx {
	
	private const float _magnetRadius = 100;
	private const float _startMagnetRadius = 180;
	public float magnetRadius { get { return _magnetRadius * _power; } }
	public float startMagnetRadius { get { return _startMagnetRadius * _power; } }

	[SerializeField]private float _power = 1;
	public bool isAcive = false;

	public Sprite sp;
	public Vector2 size = Vector2.zero;
}
