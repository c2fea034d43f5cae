/*
 * Tracks, for one wire, how many colliders other than itself and its two endpoint items it
 * currently overlaps, telling them apart by object name. The first contact turns the wire red and
 * turns off an endpoint LED when that item now has a colliding wire. Losing the last contact turns
 * the wire white and lights every endpoint whose wires are all clear. Game31_Vertex reads
 * CollisionContacts to decide the win.
 */
using UnityEngine;

// controller for single wire, collision and led logic
public class Game31_VertexCollision : MonoBehaviourEx
{
	/// <summary>
	/// Only the changes from 0 to 1 and from 1 to 0 update LEDs and colour.
	/// </summary>
	public int CollisionContacts;
	public Sprite m_first, m_second;

	// check that item not have collisions
	private bool CheckItemToComplete(Game31_Item item)
	{
		// An item with no wires counts as complete.
		foreach (var wire in item.wires)
		{
			if (wire.CollisionContacts != 0)
			{
				return false;
			}
		}
		return true;
	}

	private void OnTriggerEnter(Collider col)
	{
		// Colliders are matched by name only, so a collider named like this wire or one of its
		// endpoints is never counted.
		if (col.name == name)
		{
			return;
		}

		// if it not first or second item
		if (col.name != m_first.name && col.name != m_second.name)
		{
			CollisionContacts++;

			// turn off leds
			if (CollisionContacts == 1)
			{
				if (!CheckItemToComplete(m_first.GetComponent<Game31_Item>()))
				{
					m_first.GetComponent<Game31_Item>().OffLed();
				}
				if (!CheckItemToComplete(m_second.GetComponent<Game31_Item>()))
				{
					m_second.GetComponent<Game31_Item>().OffLed();
				}

				if (col.name.Contains("wire"))
				{
					var col1 = col.gameObject.GetComponent<Game31_VertexCollision>();
					if (CheckItemToComplete(col1.m_first.GetComponent<Game31_Item>()))
					{
						col1.m_first.GetComponent<Game31_Item>().OffLed();
					}
					if (CheckItemToComplete(col1.m_second.GetComponent<Game31_Item>()))
					{
						col1.m_second.GetComponent<Game31_Item>().OffLed();
					}
				}
				gameObject.GetComponent<Sprite>().color = Color.red;


			}

		}
	}

	private void OnTriggerExit(Collider col)
	{
		if (col.name == name)
		{
			return;
		}

		// if it not first or second item
		if (col.name != m_first.name && col.name != m_second.name)
		{
			// The same name filters as in OnTriggerEnter keep enter and exit counts paired.
			CollisionContacts--;
			if (CollisionContacts == 0)
			{
				// turn on leds
				if (CheckItemToComplete(m_first.GetComponent<Game31_Item>()))
				{
					m_first.GetComponent<Game31_Item>().OnLed();
				}
				if (CheckItemToComplete(m_second.GetComponent<Game31_Item>()))
				{
					m_second.GetComponent<Game31_Item>().OnLed();
				}

				if (col.name.Contains("wire"))
				{
					var col1 = col.gameObject.GetComponent<Game31_VertexCollision>();
					if (CheckItemToComplete(col1.m_first.GetComponent<Game31_Item>()))
					{
						col1.m_first.GetComponent<Game31_Item>().OnLed();
					}
					if (CheckItemToComplete(col1.m_second.GetComponent<Game31_Item>()))
					{
						col1.m_second.GetComponent<Game31_Item>().OnLed();
					}
				}
				gameObject.GetComponent<Sprite>().color = Color.white;

			}
		}
	}
}
