/*
 * Runs a five-disk Tower of Hanoi minigame whose goal is a full third tower. OnDiskMouseDown binds
 * a Drag, and DoUpdate makes the disk follow the cursor. On release, DoUpdate gives the disk to
 * the tower under it, following MG26_Tower's rules, or slides it back. Any slide blocks input
 * through the shared _isMoving flag. Winning or skipping writes the completion flag to GameState,
 * slides the cover away and activates the key. OnSkip first regathers the disks on the first
 * tower, then replays a recorded 31-move solution one disk at a time.
 */
using UnityEngine;
using System.Collections.Generic;

public class MG26_Hanoj : MinigameScene
{
	#region Inspector
	[SerializeField]
	private Sprite m_disk1;
	[SerializeField]
	private Sprite m_disk2;
	[SerializeField]
	private Sprite m_disk3;
	[SerializeField]
	private Sprite m_disk4;
	[SerializeField]
	private Sprite m_disk5;
	[SerializeField]
	private Sprite m_mainDisk;
	[SerializeField]
	private ActiveZone m_zone1;
	[SerializeField]
	private ActiveZone m_zone2;
	[SerializeField]
	private ActiveZone m_zone3;
	[SerializeField]
	private Sprite m_key;
	#endregion

	/// <summary>
	/// Grab state for one drag: the disk, its world position at grab time for the slide back, and
	/// the mouse-to-disk offset that keeps the disk from jumping to the cursor.
	/// </summary>
	class Drag
	{
		public Sprite disk;
		public Vector3 startPos;
		public Vector2 clickDelta;
	}

	struct Move<T>
	{
		public Move(T from_, T to_)
		{
			from = from_;
			to = to_;
		}
		public T from;
		public T to;
	}

	struct MoveSp
	{
		public Sprite sp;
		public Vector3 endPos;
	}

	/// <summary>
	/// Seconds of slide per world unit of distance: a 300-unit trip lasts 0.3 s, and a zero-length
	/// one lasts 0 s.
	/// </summary>
	private const float DISK_RETURN_TIME = 0.001f;

	/// <summary>
	/// True from the start of any MoveSpriteTo slide until its onFinish; grabs and drops are
	/// ignored meanwhile.
	/// </summary>
	private bool _isMoving;

	private Drag _drag;

	/// <summary>
	/// Position in realMoves of the disk the skip animation is moving now.
	/// </summary>
	private int index;

	private Sprite[] _disks = new Sprite[5];

	private ActiveZone[] m_zones = new ActiveZone[3];

	/// <summary>
	/// Five slots per tower, indexed by disk weight minus one, so each disk has a fixed spot on
	/// each tower whatever the stack height; z runs from -101 to -105 along the slots.
	/// </summary>
	private MG26_Tower _tower1 = new MG26_Tower(
		new Vector3[] 
		{ 
			new Vector3(309f, 302f, -101), 
			new Vector3(306, 295, -102), 
			new Vector3(302, 287, -103), 
			new Vector3(299, 274, -104), 
			new Vector3(299, 270, -105) 
		});
	private MG26_Tower _tower2 = new MG26_Tower(
		new Vector3[] 
		{ 
			new Vector3(496f, 581f, -101), 
			new Vector3(495f, 587, -102), 
			new Vector3(493, 600, -103), 
			new Vector3(495, 616, -104), 
			new Vector3(495, 615, -105) 
		});
	private MG26_Tower _tower3 = new MG26_Tower(
		new Vector3[] 
		{ 
			new Vector3(724, 302, -101), 
			new Vector3(729, 298, -102), 
			new Vector3(734, 288, -103), 
			new Vector3(745, 280, -104), 
			new Vector3(747, 278, -105) 
		});

	/// <summary>
	/// Same index order as m_zones: a drop in zone i goes to tower i.
	/// </summary>
	private MG26_Tower[] _towers = new MG26_Tower[3];

	private List<Move<int>> moves = new List<Move<int>>();
	private List<MoveSp> realMoves = new List<MoveSp>();

	void ClearTowers()
	{
		foreach (var _t in _towers)
			_t.Clear();
	}

	/// <summary>
	/// Each line reads the tower's top through GetLastDiskPos, so each TryAddDisk must succeed;
	/// since only rising weights are accepted, disk1 to disk5 are added in that order.
	/// </summary>
	void InitTowers()
	{
		_tower1.TryAddDisk(m_disk1);
		m_disk1.transform.position = _tower1.GetLastDiskPos();

		_tower1.TryAddDisk(m_disk2);
		m_disk2.transform.position = _tower1.GetLastDiskPos();

		_tower1.TryAddDisk(m_disk3);
		m_disk3.transform.position = _tower1.GetLastDiskPos();

		_tower1.TryAddDisk(m_disk4);
		m_disk4.transform.position = _tower1.GetLastDiskPos();

		_tower1.TryAddDisk(m_disk5);
		m_disk5.transform.position = _tower1.GetLastDiskPos();
	}

	public override void Awake()
	{
		m_returnLocationID = "26_under_water";
		base.Awake();
	}

	public override void Start()
	{
		base.Start();

		AddFindToolTask("26_key", m_key);

		// When the flag is set, the finished layout is built directly instead of the puzzle.
		m_complete = (bool)GameState.Get(name + "_complete", false);
		if (!m_complete)
		{
			// The key ignores the mouse while the puzzle is unsolved.
			m_key.ignoreMouse = true;

			m_zones[0] = m_zone1;
			m_zones[1] = m_zone2;
			m_zones[2] = m_zone3;

			_towers[0] = _tower1;
			_towers[1] = _tower2;
			_towers[2] = _tower3;

			m_disk1.onMouseDown += OnDiskMouseDown;
			m_disk2.onMouseDown += OnDiskMouseDown;
			m_disk3.onMouseDown += OnDiskMouseDown;
			m_disk4.onMouseDown += OnDiskMouseDown;
			m_disk5.onMouseDown += OnDiskMouseDown;

			_disks[0] = m_disk1;
			_disks[1] = m_disk2;
			_disks[2] = m_disk3;
			_disks[3] = m_disk4;
			_disks[4] = m_disk5;
			
			InitTowers();
		}
		else
		{
			// Completed state: only disk5 stays, parked at a fixed local spot, and the cover is
			// put at x 1300, turned 90 degrees, near where MoveMainDisk's animation ends.
			Destroy(m_disk1.gameObject);
			Destroy(m_disk2.gameObject);
			Destroy(m_disk3.gameObject);
			Destroy(m_disk4.gameObject);

			m_disk5.transform.SetLocalXY(235, -106);
			m_disk5.cursor = Cursor.Type.Default;
			m_mainDisk.transform.SetX(1300);
			m_mainDisk.transform.RotateAround(new Vector3(0, 0, 1), 90);
			GenericPanel<MinigamePanel>.Hide();
			GenericPanel<InventoryPanel>.Show();
		}

		RecalcTasksFlag();
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);

		// Placed before the early return so the hand cursor is released even when a slide or
		// completion blocks the drop.
		if (_drag != null && Input.GetMouseButtonUp(0))
			App.OverrideCursor(null);

		if (m_complete || _isMoving)
			return;

		if (Input.GetMouseButtonUp(0) && _drag != null)
		{
			// Only the x and y of the disk's position are tested against the zones.
			int dropInAZ = GetCollideAZ(_drag.disk.transform.position);
			object towerRef = null;
			// Read before TryAddDisk, which overwrites tower_ref with the target tower; the old
			// value is needed to pop the source. Null means the disk is on no tower.
			_drag.disk.userInfo.TryGetValue("tower_ref", out towerRef);
			// Accepted only if the drop is in a zone, the disk is the top of its source tower and
			// the target takes its weight. A drop on the disk's own tower fails, because the top's
			// weight equals the disk's, so the disk slides back.
			if (dropInAZ != -1 && (towerRef == null || (towerRef as MG26_Tower).IsLastDisk(_drag.disk)) && _towers[dropInAZ].TryAddDisk(_drag.disk))
			{
				if (towerRef != null)
					(towerRef as MG26_Tower).RemoveLastDisk();

				MoveSpriteTo(_drag.disk, _towers[dropInAZ].GetLastDiskPos());
				if (isWin() && !m_complete)
				{
					m_disk5.cursor = Cursor.Type.Default;
					MoveMainDisk();
					m_complete = true;
					GameState.Set(name + "_complete", true);
				}
			}
			else
			{
				// Rejected drop: slide back to the grab position with acceleration 0.3.
				MoveSpriteTo(_drag.disk, _drag.startPos, 0.3f);
			}

			Unbind();
			PlaySound("26/drop_chip");
		}

		// The disk follows the cursor, keeping the grab offset and the z lifted by Bind.
		if (_drag != null)
		{
			_drag.disk.transform.position = new Vector3(App.mousePosition.x - _drag.clickDelta.x, 
														App.mousePosition.y - _drag.clickDelta.y,
														_drag.disk.transform.position.z);
		}
	}

	private void OnDiskMouseDown(MouseResponder disk)
	{
		if (m_complete || _isMoving)
			return;

		PlaySound("26/take_chip");
		App.OverrideCursor(Cursor.Type.Hand);
		Bind(disk as Sprite);
	}

	private void Bind(Sprite bindSp)
	{
		_drag = new Drag();
		_drag.disk = bindSp;
		_drag.startPos = bindSp.transform.position;
		_drag.clickDelta = new Vector2(App.mousePosition.x - bindSp.transform.position.x, 
										App.mousePosition.y - bindSp.transform.position.y);

		// Shifts z by -10, the direction upper tower slots run, so the dragged disk sits in front
		// of them; the slide to a slot or to startPos restores z.
		_drag.disk.transform.position += new Vector3(0, 0, -10);
	}

	private void Unbind()
	{
		_drag = null;
	}
	
	private int GetCollideAZ(Vector3 pos)
	{
		for (int i = 0; i < m_zones.Length; i++)
		{
			var bounds = m_zones[i].collider.bounds;
			// Strict bounds, so a point on an edge misses; the first matching zone in array order
			// wins, and -1 means none.
			if (pos.x > bounds.min.x && 
				pos.y > bounds.min.y && 
				pos.x < bounds.max.x && 
				pos.y < bounds.max.y)
			{
				return i;
			}
		}

		return -1;
	}

	private PositionChanger MoveSpriteTo(Sprite sp, Vector3 position, float acceleration = 0)
	{
		_isMoving = true;
		// A new PositionChanger is added on each call; duration is distance times
		// DISK_RETURN_TIME.
		var posChanger = sp.gameObject.AddComponent<PositionChanger>().Change(to:        position,
																				wait:       0.0f,
																				time:       (sp.transform.position - position).magnitude * DISK_RETURN_TIME,
																				type:       ChangeType.StartToEnd);
		posChanger.m_Acceleration = acceleration;
		posChanger.onFinish += () => { _isMoving = false; };
		return posChanger;
	}

	private bool isWin()
	{
		if (_tower3.isFull())
			return true;

		return false;
	}

	/// <summary>
	/// Recursive Hanoi: move quantity-1 disks to the spare peg, the largest to the target, then the
	/// quantity-1 back on top. n disks give 2^n-1 moves, so 5 gives 31, and quantity 1 adds just
	/// (from, to).
	/// </summary>
	private void WriteMoves(int quantity, int from, int to, int buf_peg)
	{
		if (quantity != 0)
		{
			WriteMoves(quantity - 1, from, buf_peg, to);
			moves.Add(new Move<int>(from, to));
			WriteMoves(quantity - 1, buf_peg, to, from);
		}
	}  
	
	/// <summary>
	/// Slides the cover to (1300, 384) and turns it 90 degrees over 1 s, swaps the minigame panel
	/// for the inventory and activates the key.
	/// </summary>
	private void MoveMainDisk()
	{
		PlaySound("26/cover_move");
        m_mainDisk.gameObject.AddComponent<PositionChanger>().Change(to:        new Vector3(1300, 384, -100),
                                                                                wait:       0,
                                                                                time:       1,
                                                                                type:       ChangeType.StartToEnd);
        m_mainDisk.gameObject.AddComponent<RotationChanger>().Change(axis:       new Vector3(0, 0, -1),
                                                                                toDegrees:  90,
                                                                                wait:       0,
                                                                                time:       1,
                                                                                type:       ChangeType.StartToEnd);
        GenericPanel<MinigamePanel>.Hide();
        GenericPanel<InventoryPanel>.Show();
		m_key.Activate();
	}

	private void PlaySkipAnimation()
	{
		// Expects all five disks on tower 0, which OnSkip arranges.
		WriteMoves(5, 0, 2, 1);
		
		// Each move is applied to the tower stacks at once to learn its end slot; only the
		// sprites' motion is left to MoveDisks.
		foreach (var move in moves)
		{
			MoveSp _move;
			_move = new MoveSp();
			var sp = _towers[move.from].PopDisk();
			_towers[move.to].TryAddDisk(sp);
			_move.endPos = _towers[move.to].GetLastDiskPos();
			_move.sp = sp;
			realMoves.Add(_move);
		}
		
		MoveDisks();
	}
	
	public override void OnSkip()
	{
		if (m_complete)
			return;
		
		m_complete = true;
		GameState.Set(name + "_complete", true);
		// Disks off the first tower are faded out, regathered there and faded back in before the
		// solution plays, since the recorded moves start from that layout.
		if (!_tower1.isFull())
		{
			OpacityChanger opa = null;
			foreach (var sp in _disks)
			{
				opa = sp.gameObject.AddComponent<OpacityChanger>().Change(0, 0, 0.5f, ChangeType.StartToEnd);
			}
			// All fades start together with the same 0.5 s length, so only the last changer's
			// onFinish is used.
			opa.onFinish += () => 
			{
				ClearTowers();
				InitTowers();
				
				OpacityChanger _opa = null;
				foreach (var _sp in _disks)
				{
					_opa = _sp.gameObject.AddComponent<OpacityChanger>().Change(1, 0, 0.5f, ChangeType.StartToEnd);
				}
				_opa.onFinish += () => 
				{
					PlaySkipAnimation();
				};
			};
		}
		else
		{
			PlaySkipAnimation();
		}
	}
	
	private void MoveDisks()
	{
		// After the last move, wait 1 s on a TimeBomb, then reveal the key.
		if (index >= realMoves.Count)
		{
			gameObject.AddComponent<TimeBomb>().Initialize(1).OnTime += () => 
			{
				MoveMainDisk();
			};
		}
		else
		{
			
			// Pushes the moving disk 120 units toward negative z so it passes in front of the
			// others; endPos sets its final z.
			realMoves[index].sp.transform.position += new Vector3(0, 0, -120);
			// Each finish advances index and starts the next move, chaining all 31 slides.
			MoveSpriteTo(realMoves[index].sp, realMoves[index].endPos, 0.3f).onFinish += () => 
			{
				index++;
				MoveDisks();
			};
		}
	}
	
	public override void OnDestroy()
	{
		// Releases any hand cursor left by a drag in progress.
		App.OverrideCursor(null);
		base.OnDestroy();
	}

	public override void OnToolFound(Task task)
	{
		Profiles.current.journal.GoalsRemove("goals_page_22_0");
		Profiles.current.journal.GoalsAdd("goals_page_22_1");

		// Scene_26_under_water reads this flag in Start to hide the minigame portal and show the
		// found-key screen.
		GameState.Set("26_key_found_now", true);
		m_key.FadeOut(1);
		// Returns after 0.5 s, while the 1 s key fade is still running.
		AddTimer(0.5f, delegate(Timer t)
		{
			ReturnToParentLocation();
		});
	}
}
