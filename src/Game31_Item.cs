/*
 * Holds an item's LED sprite and its attached wires; OnLed lights the LED with a sound, OffLed
 * hides it, and both do nothing without an LED.
 */
using UnityEngine;
using System.Collections.Generic;

public class Game31_Item : MonoBehaviourEx
{
	public Sprite led;
	public List<Game31_VertexCollision> wires = new List<Game31_VertexCollision>();

	public void OnLed()
	{
		if (led == null)
		{
			return;
		}

		transform.root.GetComponent<Screen>().PlaySound("31/led_on");
		led.opacity = 1;
	}

	public void OffLed()
	{
		if (led == null)
		{
			return;
		}

		led.opacity = 0;
	}
}
