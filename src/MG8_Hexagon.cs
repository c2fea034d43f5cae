/*
 * Runs a sliding-chip puzzle on a hex board. Start lays out 38 cell positions, builds the MG8_Cell
 * graph from the first one, tags each sprite named with "Cap" by color, puts it on its cell, and
 * marks four cells with target colors. Clicking a chip shows arrows toward its empty neighbors,
 * and clicking an arrow slides the chip that way until the next cell is missing or taken. After
 * each slide the chips are re-layered and their lights updated, and the scene completes once every
 * chip sits on a cell of its own color.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public class MG8_Hexagon : MinigameScene
{
	private const float ANIMATION_TIME = 0.1f;

	/// <summary>
	/// Filled column by column in GenerateStartPoints: 4+5+6+8+6+5+4 = 38 entries.
	/// </summary>
	private static Vector3[] positions = new Vector3[38];

	private const float cellZ = -100.0f;

	private List<Sprite> _caps = new List<Sprite>();

	private Sprite _clickedCap = null;

	private Sprite[] _arrows = new Sprite[6];

	private bool m_isShowedArrow = false;

	private MG8_Cell _root;

	public override void Awake()
	{
		m_returnLocationID = "17_living_room";
		base.Awake();
	}

	void GenerateStartPoints()
	{
		var columnStart = new Vector3(143, 334, cellZ);
		int index = 0;
		for (int i = 0; i < 4; ++i)
		{
			// Each column steps along direction 0, so consecutive entries in a column end up
			// linked as neighbors 0 and 3.
			positions[index] = new Vector3(columnStart.x + MG8_Cell._deltas[0].x * i, 
				columnStart.y + MG8_Cell._deltas[0].y * i, cellZ);
			++index;
		}
		
		columnStart = new Vector3(241, 303, cellZ);
		for (int i = 0; i < 5; ++i)
		{
			positions[index] = new Vector3(columnStart.x + MG8_Cell._deltas[0].x * i, 
				columnStart.y + MG8_Cell._deltas[0].y * i, cellZ);
			++index;
		}

		columnStart = new Vector3(339, 272, cellZ);
		for (int i = 0; i < 6; ++i)
		{
			positions[index] = new Vector3(columnStart.x + MG8_Cell._deltas[0].x * i, 
				columnStart.y + MG8_Cell._deltas[0].y * i, cellZ);
			++index;
		}

		columnStart = new Vector3(408, 174, cellZ);
		for (int i = 0; i < 8; i++)
		{
			positions[index] = new Vector3(columnStart.x + MG8_Cell._deltas[0].x * i, 
				columnStart.y + MG8_Cell._deltas[0].y * i, cellZ);
			++index;
		}

		columnStart = new Vector3(567, 272, cellZ);
		for (int i = 0; i < 6; i++)
		{
			positions[index] = new Vector3(columnStart.x + MG8_Cell._deltas[0].x * i, 
				columnStart.y + MG8_Cell._deltas[0].y * i, cellZ);
			++index;
		}

		columnStart = new Vector3(693, 305, cellZ);
		for (int i = 0; i < 5; i++)
		{
			positions[index] = new Vector3(columnStart.x + MG8_Cell._deltas[0].x * i, 
				columnStart.y + MG8_Cell._deltas[0].y * i, cellZ);
			++index;
		}

		columnStart = new Vector3(821, 335, cellZ);
		for (int i = 0; i < 4; i++)
		{
			positions[index] = new Vector3(columnStart.x + MG8_Cell._deltas[0].x * i, 
				columnStart.y + MG8_Cell._deltas[0].y * i, cellZ);
			++index;
		}
	}

	void FillCaps()
	{
		foreach (KeyValuePair<Vector3, MG8_Cell> pair in MG8_Cell.fillPositions)
		{
			foreach (Sprite cap in _caps)
			{
				// A cap belongs to a cell when its x and y are both within 10 units of the cell
				// position.
				if (MG8_Cell.isSame(pair.Key, cap.transform.position))
				{
					pair.Value.Cap = cap;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Looks the cell up by the cap's current transform position, so it follows where the sprite is
	/// drawn rather than the cells' Cap fields.
	/// </summary>
	MG8_Cell GetCell(Sprite cap)
	{
		return _root.FindNearest(cap.transform.position);
	}

	void RecalcDepth()
	{
		// Sorts by y descending, then sets z to -100, -101 and so on. For example, caps at y 400,
		// 300 and 200 get z -100, -101 and -102.
		_caps.Sort((s1, s2) =>
		{
			if (s1.transform.position.y < s2.transform.position.y)
				return 1;
			if (s1.transform.position.y > s2.transform.position.y)
				return -1;
			return 0;
		});

		for (int i = 0; i < _caps.Count; ++i)
		{
			_caps[i].transform.position = new Vector3(_caps[i].transform.position.x, _caps[i].transform.position.y, cellZ - i);
		}
	}

	private void Move(Sprite cap, int index)
	{
		MG8_Cell cell = GetCell(cap);
		MG8_Cell preCell = null;
		// The cells' Cap fields change at once, while the sprite only reaches its new cell when
		// the animation ends.
		cell.Cap = null;
		int count = 0;
		while (true)
		{
			cell = cell.GetNext(index);
			// Stops at the board edge or at an occupied cell. preCell is the last free cell
			// reached and count is the number of steps taken.
			if (cell == null || cell.Cap != null)
			{
				// Arrows are only shown toward existing empty neighbors, so for a move that comes
				// from an arrow the first step succeeds and preCell is set.
				if (preCell != null)
					preCell.Cap = cap;
				else
					cell.Cap = cap;
				break;
			}
			preCell = cell;
			++count;
		}
		if (preCell != null)
		{
			PlaySound("17/mg_move_chip");
			// Travel time grows with distance: three cells take 3 × 0.1 = 0.3 seconds.
			var changer = cap.gameObject.AddComponent <PositionChanger>().Change(cap.transform.position, preCell.position, 0, ANIMATION_TIME*count);
			changer.onFinish += () =>
			{
				RecalcDepth();
				OnOffLight();
				// The cheap check on the moved cap runs first, so the full board scan only happens
				// when this move put a chip on its color.
				if (GetCell(cap).color == (Color)cap.userInfo["type"] && IsWin())
				{
					Invoke("OnComplete", 1.0f);
					m_complete = true;
				}
			};
		}
	}

	private void OnOffLight()
	{
		foreach (Sprite cap in _caps)
		{
			// Cells stay grey unless marked in Start, so only chips on their own target cell light
			// up. The opacity thresholds keep a fade and its sound from starting again on every
			// call.
			if ((Color) cap.userInfo["type"] == GetCell(cap).color &&
			    cap.GetObject<Sprite>(string.Empty).opacity <= 0.1f)
			{
				PlaySound("17/mg_chip_placed");
				cap.GetObject<Sprite>(string.Empty).FadeIn(1.0f);
			}
			else if ((Color) cap.userInfo["type"] != GetCell(cap).color &&
			         cap.GetObject<Sprite>(string.Empty).opacity >= 0.9f)
			{
				cap.GetObject<Sprite>(string.Empty).FadeOut(1.0f);
			}
		}
	}

	private bool IsWin()
	{
		foreach (Sprite cap in _caps)
		{
			if ((Color) cap.userInfo["type"] != GetCell(cap).color)
				return false;
		}
		return true;
	}
	
	private void HideArrows()
	{
		m_isShowedArrow = false;
		for (int i = 0; i < _arrows.Length; ++i)
		{
			_arrows[i].visible = false;
		}
	}

	private void ShowArrows(MG8_Cell cell)
	{
		HideArrows();
		m_isShowedArrow = true;
		for (int i = 0; i < _arrows.Length; ++i)
		{
			if (cell.neighbors[i] != null && cell.neighbors[i].Cap == null)
			{
				// Arrow i is placed on neighbor i but keeps its own z.
				_arrows[i].transform.position = new Vector3(cell.neighbors[i].position.x, cell.neighbors[i].position.y, _arrows[i].transform.position.z);
				_arrows[i].visible = true;
			}
		}
	}

	public override void Start()
	{
		base.Start();
		// The dictionary is replaced on each Start so that cells from an earlier run are dropped.
		// Dictionary.Add in the MG8_Cell constructor would throw on a position already present.
		MG8_Cell.fillPositions = new Dictionary<Vector3, MG8_Cell>();
		GenerateStartPoints();

		GetObject<Sprite>("background").onMouseClick += responder =>
		{
			HideArrows();
		};

		_arrows[0] = GetObject<Sprite>("sp_Arrow0");
		_arrows[1] = GetObject<Sprite>("sp_Arrow1");
		_arrows[2] = GetObject<Sprite>("sp_Arrow2");
		_arrows[3] = GetObject<Sprite>("sp_Arrow3");
		_arrows[4] = GetObject<Sprite>("sp_Arrow4");
		_arrows[5] = GetObject<Sprite>("sp_Arrow5");
		for (int i = 0; i < _arrows.Length; ++i)
		{
			_arrows[i].opacity = 0.5f;
			_arrows[i].onMouseEnter += responder => (responder as Sprite).opacity = 1f;
			_arrows[i].onMouseLeave += responder => (responder as Sprite).opacity = 0.5f;
			_arrows[i].onMouseClick += responder =>
			{
				HideArrows();
				// The direction comes from the last character of the arrow's name, so sp_Arrow0
				// through sp_Arrow5 map to directions 0 through 5.
				Move(_clickedCap, int.Parse(responder.name.Substring(responder.name.Length - 1, 1)));
			};
		}
		// Only positions reachable from positions[0] through the offsets become cells.
		_root = new MG8_Cell(positions, 0);

		foreach (Sprite sprite in GetObjects<Sprite>())
		{
			if (sprite.name.Contains("Cap"))
			{
				_caps.Add(sprite);
				if (sprite.name.Contains("Red"))
				{
					sprite.userInfo.Add("type", Color.red);
				}
				else if (sprite.name.Contains("Green"))
				{
					sprite.userInfo.Add("type", Color.green);
				}
				else if (sprite.name.Contains("Blue"))
				{
					sprite.userInfo.Add("type", Color.blue);
				}
				else if (sprite.name.Contains("Yellow"))
				{
					sprite.userInfo.Add("type", Color.yellow);
				}
				sprite.onMouseClick += (responder) =>
				{
					// Clicks are ignored while the cap still carries a PositionChanger or the
					// puzzle is complete. Clicking the selected cap again while its arrows are
					// shown hides them.
					if(responder.gameObject.GetComponent<PositionChanger>() == null && !m_complete)
					{
					    if(_clickedCap == null || _clickedCap.name != responder.name || !m_isShowedArrow)
					    {
							PlaySound("17/mg_select_chip");
							_clickedCap = responder as Sprite;
							ShowArrows(GetCell(_clickedCap));
						}
						else
						{
							HideArrows();
						}
					}
				};
			}
		}
		// Runs after the caps are collected, since it matches them against the cells built above.
		FillCaps();
		
		MG8_Cell.fillPositions[positions[3]].color = Color.green;
		MG8_Cell.fillPositions[positions[21]].color = Color.red;
		MG8_Cell.fillPositions[positions[17]].color = Color.blue;
		MG8_Cell.fillPositions[positions[15]].color = Color.yellow;
	}

	public void Skip()
	{
		HideArrows();
		for (int i = 0; i < _caps.Count; ++i)
		{
			Color type = (Color) _caps[i].userInfo["type"];
			foreach (MG8_Cell cell in MG8_Cell.fillPositions.Values)
			{
				if (cell.color == type)
				{
					// Sends each chip to the first cell in the dictionary with its color. The Cap
					// fields are not updated here.
					_caps[i].gameObject.AddComponent<PositionChanger>().Change(cell.position, 0, 0.5f);
					break;
				}
			}
		}
	}

	#region Other Methods

	public override void OnSkip()
	{
		// The guard keeps a second skip, or a skip after a win, from scheduling OnComplete again.
		if (m_complete)
			return;
		m_complete = true;
		Skip();
		Invoke("OnComplete", 1.0f);	
	}

	#endregion
}
