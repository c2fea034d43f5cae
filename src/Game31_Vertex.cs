/*
 * Runs a drag-and-drop puzzle where items joined by stretched wire sprites must be placed so that
 * no wire's collider touches anything but its own two endpoints. Start collects the items and
 * wires, links each item to its wires, and gives every wire a Rigidbody so the collision
 * components receive trigger events. Each frame DoUpdate moves the picked item with the mouse and
 * re-stretches the wires. On release it moves the item to a free spot found by SetNearPosition and
 * calls Wins when CheckWin finds no contacts. OnSkip instead tweens items to fixed positions.
 */
using UnityEngine;
using System.Collections.Generic;

// Minigame connect wire
public class Game31_Vertex : MinigameScene
{
	private const int m_ITEMSCOUNT = 17;
	/// <summary>
	/// DoUpdate and CheckWin walk this many wires regardless of m_Wires.Length, so the Wires object
	/// needs at least this many children.
	/// </summary>
	private const int m_WIRESCOUNT = 29;
	/// <summary>
	/// Half an item's size: the frame inset in Outside and OutsideItem, half the overlap distance
	/// in IsCollide, and half the step in SetNearPosition.
	/// </summary>
	private const float RADIUS = 20f;
	private const float SCALE_FACTOR = 1.1f;
	private enum Direction { None, Left, Right, Up, Down };
	private const int maxRecursive = 20;
	/// <summary>
	/// A blocked drop closer than this to the pickup point snaps back to m_startPos instead of
	/// searching for room.
	/// </summary>
	private const float maxDistantion = 120f;

	public List<Sprite> m_Items = new List<Sprite>();
	private float m_ScrBorderMinX, m_ScrBorderMinY, m_ScrBorderMaxX, m_ScrBorderMaxY;
	private Sprite m_Current;
	[SerializeField] private BoxCollider m_frame;
	private Sprite[] m_Wires;
	private float m_wireWidth;
	private float m_startItemZ;
	private Vector3 m_startPos;
	/// <summary>
	/// True while the drop tween runs; presses on items are ignored meanwhile.
	/// </summary>
	private bool m_isBlockGame;
	private int recursiveCounter;

	public override void Awake()
	{
		m_returnLocationID = "31_radio_room";

		base.Awake();
	}

	public override void Start()
	{
		base.Start();

		var bounds = m_frame.GetComponent<BoxCollider>().bounds;
		m_ScrBorderMinX = bounds.min.x;
		m_ScrBorderMaxX = bounds.max.x;
		m_ScrBorderMinY = bounds.min.y;
		m_ScrBorderMaxY = bounds.max.y;

		m_Wires = GetObject<Sprite>("Wires").GetObjects<Sprite>().ToArray();

		// find items
		var objectItems = GetObject<Sprite>("Items");
		for (int i = 0; i < m_ITEMSCOUNT; i++)
		{
			var sp = objectItems.GetObject<Sprite>("item" + i);
			if (sp == null)
			{
				continue;
			}
			m_Items.Add(sp);

			sp.onMouseDown += a =>
			{
				if (m_isBlockGame || m_complete)
				{
					return;
				}
				Pick(sp);
			};
		}

		foreach (var item in m_Items)
		{
			FillItem(item.GetComponent<Game31_Item>());
		}
		m_wireWidth = m_Wires[0].GetComponent<Sprite>().width;
		// Resting depth shared by the items; Pick offsets from it and release restores it.
		m_startItemZ = m_Items[0].transform.localPosition.z;

		for (int i = 0; i < m_Wires.Length; i++)
		{
			// if wire have collision, then make it red
			if (m_Wires[i].GetComponent<Game31_VertexCollision>().CollisionContacts > 0)
			{
				m_Wires[i].color = Color.red;

			}

			// Unity sends trigger messages only when one of the two colliders has a Rigidbody;
			// freezing all constraints and disabling gravity keeps physics from moving the wire
			// itself.
			Rigidbody body = m_Wires[i].gameObject.AddComponent<Rigidbody>();
			body.constraints = RigidbodyConstraints.FreezeAll;
			body.angularDrag = 0;
			body.useGravity = false;
		}
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);

		// Move current item to target
		if (m_Current != null && !Outside())
		{
			var current = new Vector2(App.mousePosition.x, App.mousePosition.y);
			if (m_Current.pos != current)
			{
				PlaySound("31/mg_move_chip");
			}
			m_Current.pos = current;
		}

		// set item
		if (Input.GetMouseButtonUp(0) && m_Current != null)
		{
			// Depth is restored before the search because IsCollide measures in 3D and needs all
			// items at the same z.
			m_Current.transform.localPosition = new Vector3(
				m_Current.transform.localPosition.x,
				m_Current.transform.localPosition.y,
				m_startItemZ
			);

			recursiveCounter = 0;
			var currItemPos = SetNearPosition(m_Current.transform.localPosition, m_Current);
			m_isBlockGame = true;
			m_Current.gameObject
				.ReplaceComponent<LocalPositionChanger>()
				.Change(currItemPos, 0, 0.1f)
				.onFinish += () => m_isBlockGame = false;
			m_Current = null;

			if (CheckWin())
			{
				Wins();
			}
		}

		// update wires
		for (int i = 0; i < m_WIRESCOUNT; i++)
		{
			UpdateWire(m_Wires[i].GetComponent<Game31_VertexCollision>().m_first, m_Wires[i].GetComponent<Game31_VertexCollision>().m_second, m_Wires[i]);
		}
	}

	// fill all wires in item
	private void FillItem(Game31_Item item)
	{
		for (int i = 0; i < m_Wires.Length; i++)
		{
			var vColl = m_Wires[i].GetComponent<Game31_VertexCollision>();
			if (vColl.m_first.name == item.name || vColl.m_second.name == item.name)
			{
				item.wires.Add(vColl);
			}
		}
	}

	// pick item by mouse
	private void Pick(Sprite sp)
	{
		m_Current = sp;
		m_startPos = sp.transform.localPosition;
		sp.transform.localPosition = new Vector3(
			sp.transform.localPosition.x,
			sp.transform.localPosition.y,
			m_startItemZ - 0.2f
		);
	}

	// update wire and collider size
	private void UpdateWire(Sprite Item0, Sprite Item1, Sprite wire)
	{
		var dVec = new Vector2(Item0.pos.x - Item1.pos.x, Item0.pos.y - Item1.pos.y);
		var cVec = new Vector2(Item1.pos.x + (dVec.x / 2), Item1.pos.y + (dVec.y / 2));

		var angle = Mathf.Atan2(dVec.y, dVec.x);
		wire.transform.transform.localRotation = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, new Vector3(0, 0, 1));

		wire.pos = cVec;
		// The sprite is stretched to the endpoint distance; for example, items 200 apart with a
		// wire width of 100 give scale.x 2.
		wire.scale = new Vector2(dVec.magnitude / m_wireWidth, 1);
		// Dividing by scale.x undoes the stretch, so the collider spans the distance less 50: (200
		// - 50) / 2 = 75 local units, 150 after scaling, stopping 25 units short of each endpoint
		// centre.
		wire.GetComponent<BoxCollider>().size = new Vector3((dVec.magnitude - 50f) / wire.scale.x, 1, 2);
	}

	private void Wins()
	{
		m_Current = null;
		foreach (var item in m_Items)
		{
			item.onMouseDown = null;
		}
		Invoke("OnComplete", 1);

		LedAnimation();

		m_complete = true;
	}

	// check complete
	private bool CheckWin()
	{
		for (int i = 0; i < m_WIRESCOUNT; i++)
		{
			if (m_Wires[i].GetComponent<Game31_VertexCollision>().CollisionContacts > 0)
			{
				return false;
			}
		}
		return true;
	}

	// check mouse bounds
	private bool Outside()
	{
		// The mouse counts as inside only when a circle of RADIUS clears every frame edge; with
		// the frame's min x at 0, a mouse at x 15 gives 15 - 20 = -5, so it is outside.
		if (App.mousePosition.x - RADIUS > m_ScrBorderMinX)
		{
			if (App.mousePosition.x + RADIUS < m_ScrBorderMaxX)
			{
				if (App.mousePosition.y - RADIUS > m_ScrBorderMinY)
				{
					if (App.mousePosition.y + RADIUS < m_ScrBorderMaxY)
					{
						return false;
					}
				}
			}
		}
		return true;
	}

	// check bounds for item
	private bool OutsideItem(Vector3 pos)
	{
		if (pos.x - RADIUS > m_ScrBorderMinX && pos.x + RADIUS < m_ScrBorderMaxX &&
			pos.y - RADIUS > m_ScrBorderMinY && pos.y + RADIUS < m_ScrBorderMaxY)
		{
			return false;
		}
		return true;
	}

	private bool IsCollide(Vector3 item1, Vector3 item2)
	{
		// Items overlap when their centres are within 2 * RADIUS = 40 units.
		float dist = Vector3.Distance(item1, item2);
		if (dist > RADIUS * 2)
		{
			return false;
		}
		return true;
	}

	// recursive finding free cell
	private Vector3 SetNearPosition(Vector3 pos, Sprite item)
	{
		// Post-increment: the n-th call in a drop sees n - 1 here, so 20 calls search and the 21st
		// returns the position as it stands, even if it still overlaps.
		if (recursiveCounter++ >= maxRecursive)
		{
			Debug.Log("MAX COUNTER");
			return pos;
		}

		for (int i = 0; i < m_Items.Count; i++)
		{
			if (m_Items[i] != item && IsCollide(m_Items[i].transform.localPosition, pos))
			{
				// A blocked drop near the pickup point returns the item to where it was picked up,
				// without checking that spot again.
				if (Vector3.Distance(m_startPos, pos) < maxDistantion)
				{
					pos = m_startPos;

					return pos;
				}
				// The random integer is cast to Direction; Left to Down give a 40-unit step along
				// one axis, and any other value leaves step at zero.
				var randDir = (Direction)Randomizer.Int(1, 4);
				var step = Vector3.zero;

				switch (randDir)
				{
					case Direction.Left:
					{
						step = new Vector3(-RADIUS * 2, 0);
						break;
					}
					case Direction.Right:
					{
						step = new Vector3(RADIUS * 2, 0);
						break;
					}
					case Direction.Up:
					{
						step = new Vector3(0, RADIUS * 2);
						break;
					}
					case Direction.Down:
					{
						step = new Vector3(0, -RADIUS * 2);
						break;
					}
				}

				var nextPos = pos + step;

				// If the step would leave the frame or still hit the same item, pos stays put and
				// the next call tries another random direction.
				if(!OutsideItem(nextPos) && !IsCollide(nextPos, m_Items[i].transform.localPosition))
				{
					pos = nextPos;
				}
				else if((recursiveCounter >= maxRecursive/1.5f) && !OutsideItem(nextPos))
				{
					pos = nextPos;
				}

				// -----------------RECURSIVE--------------
				return SetNearPosition(pos, item);
			}
		}
		return pos;
	}

	private void LedAnimation()
	{
		// Every child sprite whose name contains sp_led_ blinks, its opacity cycling between 0 and
		// 1 at 0.3 seconds per pass.
		var childSprite = GetObjects<Sprite>();
		foreach (var sprite in childSprite)
		{

			if (sprite.name.Contains("sp_led_"))
			{
				sprite.gameObject.AddComponent<OpacityChanger>().Change(0, 1, 0, 0.3f, ChangeType.StartToEndCycled);
			}
		}
		PlaySound("31/mg_win");
	}

	public override void OnSkip()
	{
		if (m_complete)
		{
			return;
		}
		m_complete = true;

		// Targets are matched to m_Items by index, so they follow the order in which Start found
		// the items.
		var correctPos = new List<Vector3>();
		correctPos.Add(new Vector3(499f, 500f, -100f));
		correctPos.Add(new Vector3(383f, 395, -100f));
		correctPos.Add(new Vector3(549f, 312f, -100f));
		correctPos.Add(new Vector3(158f, 249f, -100f));
		correctPos.Add(new Vector3(549f, 496f, -100f));
		correctPos.Add(new Vector3(679f, 415f, -100f));
		correctPos.Add(new Vector3(850f, 637f, -100f));
		correctPos.Add(new Vector3(404f, 555f, -100f));
		correctPos.Add(new Vector3(365f, 453f, -100f));
		correctPos.Add(new Vector3(823f, 321f, -100f));
		correctPos.Add(new Vector3(865f, 242f, -100f));
		correctPos.Add(new Vector3(772f, 396f, -100f));
		correctPos.Add(new Vector3(706f, 540f, -100f));
		correctPos.Add(new Vector3(262f, 371f, -100f));
		correctPos.Add(new Vector3(175f, 636f, -100f));

		for (int i = 0; i < m_Items.Count; i ++)
		{
			m_Items[i].gameObject
				.ReplaceComponent<LocalPositionChanger>()
				.Change(correctPos[i], 0, 0.5f);
		}

		// LEDs start when the 0.5-second tweens end, and the scene completes at 2 seconds.
		gameObject.AddComponent<TimeBomb>().Initialize(0.5f).OnTime += () =>
		{
			LedAnimation();
		};

		Invoke("OnComplete", 2);
	}
}
