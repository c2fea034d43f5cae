/*
 * Sprite whose Texture setter reinitializes it before storing the value; Awake initializes it with
 * the assigned texture.
 */
using UnityEngine;

public class JournalPicture : Sprite 
{
	[HideInInspector]
	public Texture m_Texture;
	
	public override void Awake ()
	{
		base.Awake();
		Init(null, Texture);
	}
	
	public Texture Texture
	{
		get
		{
			return m_Texture;
		}
		set
		{
			Init(null, value);
			
			m_Texture = value;
		}
	}
}
