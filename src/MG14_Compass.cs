/*
 * Runs a drag puzzle. Three compasses and the magnets are applied from inventory, and each
 * application counts as one of four parts. Once all four are in, the magnet sprites become
 * draggable. DoUpdate moves the grabbed magnet with the mouse, keeping the grab offset, and only
 * to spots that lie inside the frame and that every compass element accepts. Each frame, IsWin
 * asks every compass element for its win state and sets its lamp; on the first frame all agree,
 * the win actions run and OnComplete is scheduled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Object = UnityEngine.Object;

public class MG14_Compass: MinigameScene {
	public static List<MG14_Magnet> magnets = new List<MG14_Magnet>();
    [SerializeField] private Sprite m_leftCompass;
    [SerializeField] private Sprite m_rightCompass;
	[SerializeField] private Sprite m_upCompass;
	
    [SerializeField] private Sprite m_bigMagnet;
    [SerializeField] private Sprite m_normalMagnet;
    [SerializeField] private Sprite m_smallMagnet;
    
    [SerializeField] private ActiveZone m_zoneApplyLeft;
    [SerializeField] private ActiveZone m_zoneApplyRight;
	[SerializeField] private ActiveZone m_zoneApplyUp;
	[SerializeField] private ActiveZone m_zoneApplyMagnets;
	[SerializeField] private ActiveZone m_tipZone;

	/// <summary>
	/// Grab state for the dragged magnet. clickDelta is the mouse position minus the magnet's local
	/// position at press time, so the magnet does not jump to the cursor.
	/// </summary>
	private class Drag {
		public Sprite magnet;
		public Vector2 clickDelta;
	}
	private Drag _drag;

	[SerializeField]private BoxCollider _frame;
	private List<MG14_CompasEl> _compases = new List<MG14_CompasEl>();
	/// <summary>
	/// Half width and height of a magnet, so IsAllowCoord keeps the whole magnet inside the frame
	/// and not just its centre.
	/// </summary>
	private Vector2 _halfMagSize = new Vector2(45, 55);

    private bool m_isInsertMagnets = false;

    /// <summary>
    /// Stays true until ActivateGameIfNeeded counts four parts; while it is true, pressing a magnet
    /// starts no drag.
    /// </summary>
    private bool m_isBlockGame = true;

    private int m_insertedParts;
    private int m_insertedCompasses = 0;

    public override void Awake () {
        m_returnLocationID = "16_lighthouse_entrance";
        base.Awake();

        Profiles.current.journal.GoalsAdd("goals_page_16_0");
    }

    public override void Start() {
        base.Start();
        InventoryPanel.Show();
        MinigamePanel.Hide();
        
        ShowTips();

        // Each compass callback handles both new and already complete tasks. The complete branch
        // only sets full opacity, skipping sound, fade, state flag and tip change. Both branches
        // hide the zone and count the part.
        AddApplyToolTask("01_compass", m_zoneApplyLeft, delegate(Task task) {
        	m_insertedCompasses += 1;
			if (!task.complete) {
                PlaySound("16/mg_insert_compass");
	            m_leftCompass.FadeIn();
	            GameState.SetIfNot("15_compass1_insert", true);
			    OverrideTips();
			} else {
			    m_leftCompass.opacity = 1;
			}
			m_zoneApplyLeft.Hide();
            ActivateGameIfNeeded();
		});
	    AddApplyToolTask("10_compass", m_zoneApplyRight, delegate(Task task) {
            m_insertedCompasses += 1;
            if (!task.complete)
            {
	            PlaySound("16/mg_insert_compass");
	            m_rightCompass.FadeIn();
	            GameState.SetIfNot("15_compass2_insert", true);
			    OverrideTips();
			}
			else
			{
			    m_rightCompass.opacity = 1;
			}
			m_zoneApplyRight.Hide();
		    ActivateGameIfNeeded();
		});
	    AddApplyToolTask("14_compass", m_zoneApplyUp, delegate(Task task) {
            m_insertedCompasses += 1;
            if (!task.complete) {
                PlaySound("16/mg_insert_compass");
				m_upCompass.FadeIn();
	            GameState.SetIfNot("15_compass3_insert", true);
			    OverrideTips();
			} else {
			    m_upCompass.opacity = 1;
			}
			m_zoneApplyUp.Hide();
            ActivateGameIfNeeded();
		});
        // Sets m_isInsertMagnets, which the tip selectors check, and counts as a part but not as a
        // compass.
        AddApplyToolTask("15_magnets", m_zoneApplyMagnets, delegate (Task task) {
            if (!task.complete) {
				PlaySound("16/mg_insert_compass");
				m_bigMagnet.FadeIn();
                m_smallMagnet.FadeIn();
                OverrideTips();
            } else {
                m_bigMagnet.opacity = 1;
                m_smallMagnet.opacity = 1;
            }
            m_bigMagnet.gameObject.GetComponent<MG14_Magnet>().isAcive = true;
            m_smallMagnet.gameObject.GetComponent<MG14_Magnet>().isAcive = true;
            m_isInsertMagnets = true;
            m_zoneApplyMagnets.Hide();
            ActivateGameIfNeeded();
        });
	    // Refreshes tips once all tasks are registered, since complete-branch callbacks do not
	    // call OverrideTips themselves.
	    OverrideTips();

		magnets = GetObjects<MG14_Magnet>();
		_compases = GetObjects<MG14_CompasEl>();

		foreach (var m in GetObjects<MG14_Magnet>()) {
			m.sp.onMouseDown += delegate(MouseResponder responder) {
				if(!m_isBlockGame) {
					Bind(responder as Sprite);
				}
			};
		}
    }
	
    public override void DoUpdate(float timeDelta) {
        base.DoUpdate(timeDelta);
        if (m_complete) { return; }

        // Release is handled before movement, so on the frame the button goes up the magnet stays
        // where it was.
        if (Input.GetMouseButtonUp(0) && _drag != null) { Unbind(); }
		if(_drag != null) {
			// Example: a press with the mouse at (500,300) and the magnet at (480,320) gives
			// clickDelta (20,-20); the mouse at (510,300) then yields (490,320). The magnet's own
			// z is kept.
			Vector3 pos = new Vector3(
				App.mousePosition.x - _drag.clickDelta.x,
				App.mousePosition.y - _drag.clickDelta.y,
				_drag.magnet.transform.localPosition.z
			);
			// A refused spot leaves the magnet in place, and the move sound plays only on frames
			// where it actually moves.
			if(IsAllowCoord(pos) && _drag.magnet.transform.localPosition != pos) {
				PlaySound("16/mg_move_magnet");
				_drag.magnet.transform.localPosition = pos;
			}
		}
		// m_complete is set inside this block, so the win actions run once; later frames return at
		// the top.
		if(IsWin() && !m_complete) {
		    PlaySound("16/mg_win");
            Invoke("OnComplete", 2.5f);
			m_complete = true;
            App.OverrideCursor(null);
            m_smallMagnet.ignoreMouse = true;
            m_normalMagnet.ignoreMouse = true;
            m_bigMagnet.ignoreMouse = true;
            Blink();
		}
    }

    /// <summary>
    /// Under two compasses the plural tip is chosen, at two the singular one, and at three without
    /// magnets one or two magnet tips depending on 16_scheme_read. Once the magnets are in, no
    /// branch matches and tips stay as they were.
    /// </summary>
    private void ShowTips() {
        if (m_insertedCompasses < 2)
        {
            ShowTipOnClickZones("15_missing_compasses_mg");
        }
        else if (m_insertedCompasses < 3)
        {
            ShowTipOnClickZones("15_missing_compass_mg");
        }
        else if (m_insertedCompasses == 3 && GameState.Has("16_scheme_read") && !m_isInsertMagnets)
        {
            ShowTipOnClickZones("15_missing_magnets_mg_1", "15_missing_magnets_mg_2");
        }
        else if (m_insertedCompasses == 3 && !GameState.Has("16_scheme_read") && !m_isInsertMagnets)
        {
            ShowTipOnClickZones("15_missing_magnets_mg_2");
        }
    }

    private void OverrideTips() {
        if (m_insertedCompasses < 2) {
            OverrideTipOnClickZones("15_missing_compasses_mg");
		} else if (m_insertedCompasses < 3) {
            OverrideTipOnClickZones("15_missing_compass_mg");
        } else if (m_insertedCompasses == 3 && GameState.Has("16_scheme_read") && !m_isInsertMagnets) {
            OverrideTipOnClickZones("15_missing_magnets_mg_1", "15_missing_magnets_mg_2");
        } else if (m_insertedCompasses == 3 && !GameState.Has("16_scheme_read") && !m_isInsertMagnets) {
            OverrideTipOnClickZones("15_missing_magnets_mg_2");
        }
    }

    private void ShowTipOnClickZones(params string[] tips) {
        ShowTipOnClick(m_zoneApplyLeft, tips);
        ShowTipOnClick(m_zoneApplyRight, tips);
        ShowTipOnClick(m_zoneApplyUp, tips);
        ShowTipOnClick(m_zoneApplyMagnets, tips);
		ShowTipOnClick(m_tipZone, tips);
    }

    private void OverrideTipOnClickZones(params string[] tips) {
        OverrideTip(m_zoneApplyLeft, tips);
        OverrideTip(m_zoneApplyRight, tips);
        OverrideTip(m_zoneApplyUp, tips);
        OverrideTip(m_zoneApplyMagnets, tips);
        OverrideTip(m_tipZone, tips);
    }

    /// <summary>
    /// Called by all four apply tasks. The == check makes the goal removal, panel swap and
    /// unblocking happen only on the fourth call.
    /// </summary>
    private void ActivateGameIfNeeded() {
        m_insertedParts += 1;
	    if (m_insertedParts == 4) {
            Profiles.current.journal.GoalsRemove("goals_page_16_0");
		    InventoryPanel.Hide();
            MinigamePanel.Show();
            m_isBlockGame = false;
            m_tipZone.Hide();
	    }
	    if (m_insertedCompasses == 3) {
		    GameState.SetIfNot("15_compasses_inserted", true);
	    }
    }

	/// <summary>
	/// Runs every frame, even while the game is blocked. It visits every element instead of
	/// stopping at the first failure, so each lamp matches its own compass.
	/// </summary>
	private bool IsWin() {
		if(m_complete) { return true; }
		bool isWin = true;
		foreach(var comp in _compases) {
			if(!comp.IsWinState()) {
				isWin = false;
				comp.LampOff();
				continue;
			}
			comp.LampOn();
		}
		return isWin;
	}

	private bool IsAllowCoord(Vector3 pos) {
		// Example: with a frame min x of 0, a centre x of 40 puts the left edge at -5 and is
		// refused; 45 is the lowest accepted x.
		if(pos.x - _halfMagSize.x < _frame.bounds.min.x
		|| pos.x + _halfMagSize.x > _frame.bounds.max.x
		|| pos.y - _halfMagSize.y < _frame.bounds.min.y
		|| pos.y + _halfMagSize.y > _frame.bounds.max.y) {
			return false;
		}

		// Relies on _drag being set, which holds because DoUpdate calls this only while dragging.
		// Any compass element can veto the spot, given the magnet's size.
		for(int i = 0; i < _compases.Count; ++i) {
			if(!_compases[i].IsAllowPos(pos, _drag.magnet.gameObject.GetComponent<MG14_Magnet>().size)) {
				return false;
			}
		}
		return true;
	}

	private void Bind(Sprite bindSp) {
		if (m_complete) { return; }
		App.OverrideCursor(Cursor.Type.Hand);
		_drag = new Drag {
			magnet = bindSp,
			clickDelta = new Vector2(
				App.mousePosition.x - bindSp.transform.localPosition.x,
				App.mousePosition.y - bindSp.transform.localPosition.y
			)
		};
	}

	private void Unbind() {
		App.OverrideCursor();
		_drag = null;
	}

	private void Blink() {
		foreach(var comp in _compases) {
			comp.Blink();
		}
	}

    /// <summary>
    /// Slides the three magnets to fixed local positions over one second and blocks mouse input. It
    /// does not set m_complete, so the win check in DoUpdate keeps running.
    /// </summary>
    public override void OnSkip() {
        if (m_complete) { return; }
        App.OverrideCursor();
        m_smallMagnet.ignoreMouse = true;
        m_normalMagnet.ignoreMouse = true;
        m_bigMagnet.ignoreMouse = true;
        m_smallMagnet.gameObject.AddComponent<LocalPositionChanger>().Change(new Vector3(435, 481, -102), 0.0f, 1.0f, ChangeType.StartToEnd);
        m_normalMagnet.gameObject.AddComponent<LocalPositionChanger>().Change(new Vector3(696, 275, -102), 0.0f, 1.0f, ChangeType.StartToEnd);
        m_bigMagnet.gameObject.AddComponent<LocalPositionChanger>().Change(new Vector3(428, 374, -102), 0.0f, 1.0f, ChangeType.StartToEnd);
    }
}
