/*
 * Runs a cube-turning puzzle in which each MGExCube is dragged with the mouse and finishes as a
 * quarter turn, and the puzzle is won when every cube's local Euler angles match its own win
 * angles. The scene binds a cube on mouse down. Each frame it turns mouse movement into a capped
 * step passed to RotateImmediately, and it cancels the drag on mouse up or mouse leave through
 * Reset. Once a drag passes FRONTIER degrees, the cube animates the rest of the turn, and its
 * onFinishRotate callback triggers the win check. Around the puzzle, tasks place the cubes, open a
 * stone with a crowbar and reveal a note, and game state keeps completion across visits.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A cube turns only about its parent's up or right axis. m_currDirection, m_startRotation and
/// m_currAngle hold the drag in progress, and they are cleared by Reset or by handing over to the
/// animated turn.
/// </summary>
public class MGExCube : MouseResponder
{
    public enum Direction
    {
        None = 0,
        Left,
        Right,
        Up,
        Down,
    }

    /// <summary>
    /// Degrees a drag must exceed before the cube commits to the quarter turn; below it, releasing
    /// the mouse undoes the drag.
    /// </summary>
    private const float FRONTIER = 20.0f;
    /// <summary>
    /// Seconds for each animated rotation step.
    /// </summary>
    private const float ANIM_TIME = 0.3f;

    public System.Action onFinishRotate;
    public System.Action<MGExCube> onFinishSkip;

    /// <summary>
    /// None means no drag is in progress; otherwise this is the direction of the current drag, used
    /// to reject moves on the other axis.
    /// </summary>
    private Direction m_currDirection;
    private Quaternion m_startRotation;
    /// <summary>
    /// Signed degrees dragged since the drag began: Left and Up add, Right and Down subtract.
    /// </summary>
    private float m_currAngle;
    [SerializeField]
    private Vector3 m_winEuler = Vector3.zero;

    /// <summary>
    /// True only when one direction is horizontal and the other vertical; None paired with anything
    /// gives false, so a fresh drag is never blocked.
    /// </summary>
    private bool IsOppositeAxis(Direction dir1, Direction dir2)
    {
        if ( ((dir1 == Direction.Left || dir1 == Direction.Right) && (dir2 == Direction.Up || dir2 == Direction.Down)) ||
             ((dir2 == Direction.Left || dir2 == Direction.Right) && (dir1 == Direction.Up || dir1 == Direction.Down)) )
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Left and Right turn about the up axis and Up and Down about the right axis, with opposite
    /// signs; None gives a zero axis.
    /// </summary>
    private Vector3 GetAxis(Direction dir)
    {
        switch(dir)
        {
            case Direction.Left:
                return Vector3.up;
            case Direction.Right:
                return -Vector3.up;
            case Direction.Up:
                return Vector3.right;
            case Direction.Down:
                return -Vector3.right;
            default:
                return Vector3.zero;
        }
    }

    /// <summary>
    /// Animates the turn only when no RotationChanger3D is attached, so a request made during an
    /// animation is dropped; the finish callback is what lets the scene check for a win.
    /// </summary>
    public void Rotate(Direction dir, float degree)
    {
        if(gameObject.GetComponent<RotationChanger3D>() == null)
        {
            AudioSystem.PlaySound("CE/103/mg_rotate_cube");
            gameObject.AddComponent<RotationChanger3D>()
                .Change(degree, GetAxis(dir), 0.0f, ANIM_TIME, TransformSpace.Parent)
                .onFinish +=
                    delegate {
                        if(onFinishRotate != null)
                        {
                            onFinishRotate();
                        }
                    };
        }
    }

    /// <summary>
    /// Applies one drag step at once. Steps are refused while an animation runs or when they cross
    /// to the other axis, so a drag stays on one axis until it is reset or committed.
    /// </summary>
    public void RotateImmediately(Direction dir, float degree)
    {
        if( gameObject.GetComponent<RotationChanger3D>() != null ||
            IsOppositeAxis(m_currDirection, dir) )
        {
            return;
        }

        // The first step of a drag records the rotation to return to if Reset cancels it.
        if(m_currDirection == Direction.None)
        {
            m_currAngle = 0.0f;
            m_startRotation = transform.localRotation;
        }   

        if(dir == Direction.Left || dir == Direction.Up)
        {
            m_currAngle += degree;
        }
        else
        {
            m_currAngle -= degree;
        }

        // Multiplying the new turn on the left applies it about the parent-space axis, matching
        // TransformSpace.Parent in the animated turn.
        gameObject.transform.localRotation =
            Quaternion.AngleAxis(degree, GetAxis(dir)) * gameObject.transform.localRotation;

        // Past FRONTIER the rest of the quarter turn is animated, e.g. 22 degrees dragged leaves
        // 90 - 22 = 68. Passing dir, the step that crossed FRONTIER, keeps the sense of the drag.
        if(Mathf.Abs(m_currAngle) > FRONTIER)
        {
            Rotate(dir, 90.0f - Mathf.Abs(m_currAngle));
            // Clearing the direction hands the cube to the animation, so a later Reset no longer
            // restores the start rotation.
            m_currDirection = Direction.None;
        }
        else
        {
            m_currDirection = dir;
        }
    }

    /// <summary>
    /// Cancels an uncommitted drag by restoring the start rotation; after a committed turn the
    /// direction is already None and the rotation is kept.
    /// </summary>
    public void Reset()
    {
        if(m_currDirection != Direction.None)
        {
            transform.localRotation = m_startRotation;
        } 
        m_currAngle = 0.0f;
        m_currDirection = Direction.None;
    }

    public bool IsWinState()
    {
        return MathHelper.IsSame(transform.localEulerAngles, m_winEuler, 5.0f);
    }

    /// <summary>
    /// Turns the cube to m_winEuler in three chained animations, x then y then z, each started from
    /// the finish callback of the one before. Each step rereads localEulerAngles because the
    /// earlier turns change them. The sign n picks the turn direction: with a target x of 90 and a
    /// current x of 0, angle is 90 and n is 1. A component already within 0.001 gets a zero-length
    /// animation, and onFinishSkip fires after the z step.
    /// </summary>
    public void RotateToWinState()
    {
        float angle = Mathf.Abs(m_winEuler.x - transform.localEulerAngles.x);
        float n = m_winEuler.x > transform.localEulerAngles.x? 1 : -1;
        float time = MathHelper.IsSame(m_winEuler.x, transform.localEulerAngles.x, 0.001f)? 0.0f : ANIM_TIME;
        gameObject.AddComponent<RotationChanger3D>()
            .Change(angle, new Vector3(n, 0.0f, 0.0f), 0.0f, time, TransformSpace.Parent)
            .onFinish +=
                delegate {
                    angle = Mathf.Abs(m_winEuler.y - transform.localEulerAngles.y);
                    n = m_winEuler.y > transform.localEulerAngles.y? 1 : -1;
                    time = MathHelper.IsSame(m_winEuler.y, transform.localEulerAngles.y, 0.001f)? 0.0f : ANIM_TIME;
                    gameObject.AddComponent<RotationChanger3D>()
                        .Change(angle, new Vector3(0.0f, n, 0.0f), 0.0f, time, TransformSpace.Parent)
                        .onFinish +=
                            delegate {
                                angle = Mathf.Abs(m_winEuler.z - transform.localEulerAngles.z);
                                n = m_winEuler.z > transform.localEulerAngles.z? 1 : -1;
                                time = MathHelper.IsSame(m_winEuler.z, transform.localEulerAngles.z, 0.001f)? 0.0f : ANIM_TIME;
                                gameObject.AddComponent<RotationChanger3D>()
                                        .Change(angle, new Vector3(0.0f, 0.0f, n), 0.0f, time, TransformSpace.Parent)
                                        .onFinish +=
                                            delegate {
                                                if(onFinishSkip != null)
                                                {
                                                    onFinishSkip(this);
                                                }
                                            };
                            };
                };
    }
}

/// <summary>
/// Owns the cube list and the single bound cube; m_startMousePos moves to the current mouse
/// position after every applied step, so each frame measures only new movement.
/// </summary>
public class Scene_103_mg_cubes : MinigameScene
{
	[SerializeField] private ActiveZone m_zoneApplyCubes;
	[SerializeField] private ActiveZone m_zoneApplyCrowbar;

    [SerializeField] private CompositionSequence m_animOpenStone;

	[SerializeField] private MeshRenderer m_addingCube1;
	[SerializeField] private MeshRenderer m_addingCube2;
	[SerializeField] private MeshRenderer m_addingCube3;
	[SerializeField] private MeshRenderer m_addingCube4;
	[SerializeField] private Sprite m_safeOpened;
	[SerializeField] private Sprite m_layerKey;
	[SerializeField] private Sprite m_layerNote;
	[SerializeField] private Sprite m_layerNoteBig;
	[SerializeField] private ActiveZone m_zoneReadNote;

    private GameObject m_bindCube;
	private Vector3 m_startMousePos;

    private List<MGExCube> m_cubes;

    /// <summary>
    /// Hides the four placed cubes and the note zone and stops the stone animation, so the scene
    /// starts untouched before the tasks in Start restore earlier progress.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

		m_returnLocationID = "103_before_lightroom";
        
		ShowTipOnClick(m_zoneApplyCrowbar, "103_need_crowbar");
		m_addingCube1.enabled = false;
		m_addingCube2.enabled = false;
		m_addingCube3.enabled = false;
		m_addingCube4.enabled = false;
		m_animOpenStone.Stop();
		m_zoneReadNote.Hide();

		ShowTipOnClick(m_zoneApplyCubes, "103_mg");
    }

    public override void Start()
    {
        base.Start();

		AddAttractionStar(m_zoneReadNote);

		AddFindToolTask("103_skull_key", m_layerKey,
		                delegate(Task t) {
			Profiles.current.journal.GoalsRemove("goals_107_1");
		});

		GenericPanel<InventoryPanel>.Show();
		GenericPanel<MinigamePanel>.Hide();

		// Cube input waits until the cubes are applied, and the minigame panel is shown only while
		// the puzzle is unsolved.
		readyToPlay = false;
		AddApplyToolTask("102_cube", m_zoneApplyCubes, delegate(Task task) {
			readyToPlay = true;
			
			m_addingCube1.enabled = true;
			m_addingCube2.enabled = true;
			m_addingCube3.enabled = true;
			m_addingCube4.enabled = true;

			if( !GameState.Has(name + "_complete") )
			{
				GenericPanel<InventoryPanel>.Hide();
				GenericPanel<MinigamePanel>.Show();
			}
			

			m_zoneApplyCubes.Hide();
		});

		// The branch on task.complete separates the first use, with sound, animation and a found
		// tool, from a later visit, which only sets the end state by adding the page and removing
		// the animation object.
		AddApplyToolTask("105_crowbar", m_zoneApplyCrowbar,
			      delegate(Task task) {
				        m_zoneReadNote.Activate();
			            GameState.Set("103_stone_open", true);
	          m_zoneApplyCrowbar.Hide();

				if(!task.complete)
				{
					PlaySound("CE/103/stone_remove");
                    // The story page is added four seconds after the stone sound starts.
                    AddTimer(4.0f, delegate {
					    Profiles.current.journal.AddPage("story_page_103");
                    });
					Tools.Add("103_brick");
					m_animOpenStone.Play();
					m_animOpenStone.onFinish = delegate(CompositionSequence anim) {
						ToolFoundScreen.Show(Tools.Get("103_brick"),
											 delegate(ToolFoundScreen tfs) { InventoryPanel.Reload(); });
					};
					InventoryPanel.instance.DropActiveTool(true);
                }
				else
				{
				    Profiles.current.journal.AddPage("story_page_103");
					GameObject.Destroy(m_animOpenStone.gameObject);
				}
          });

		// On first read the note is shown large, then added to goals and flown to the diary, with
		// a tip one second later; on later visits only the page is added.
		AddTriggerTask(m_zoneReadNote,
		        delegate(Task task) {
                    m_zoneReadNote.Hide();
					GameObject.Destroy(m_layerNote.gameObject);
                    if(!task.complete)
                    {
                        ShowPostCard(m_layerNoteBig,
									 delegate {
											Profiles.current.journal.GoalsAdd("goals_103_0");
	                                        FlyToDiary(m_layerNoteBig, "story_page_103_Note");
											AddTimer(1.0f,
											         delegate(Timer t) {
						                         		ShowTip("103_note");
											});
				                          });
                    }
					else
					{
						Profiles.current.journal.AddPage("story_page_103_Note");
					}
				});


        // Every cube gets the same handlers: mouse down binds it unless the puzzle is complete,
        // leaving it cancels the drag, and each finished animated turn checks all cubes for the
        // win.
        m_cubes = GetObjects<MGExCube>(true);
        foreach (MGExCube cube in m_cubes) {
            cube.GetComponent<MouseResponder>().onMouseDown +=
                delegate(MouseResponder responder) {
                    if(m_complete) {
                        return;
                    }
                    App.OverrideCursor(Cursor.Type.Hand);
                    Bind(responder);
                };
            cube.GetComponent<MouseResponder>().onMouseLeave +=
                delegate(MouseResponder responder) {
					if(m_complete) {
                        return;
                    }
                    ResetCubeState();
                };
            cube.onFinishRotate =
                delegate {
                    if(IsWin())
                    {
                        Debug.Log("win");
                        m_complete = true;
                        WinAction();
                    }
                };
        }
        // Completion is read from game state after the handlers are set up; a solved puzzle shows
        // the opened safe at once and turns off the cubes' hover cursor.
        m_complete = (bool)GameState.Get(name +"_complete", false);
        if(!m_complete)
        {
            m_layerKey.Hide();
        }
        else
        {
            m_safeOpened.opacity = 1.0f;
            CubesCursorOverOff();
        }

		RecalcTasksFlag();
    }

    /// <summary>
    /// Shared by a winning turn and by skip: stores completion, reveals the key and the opened
    /// safe, and swaps the minigame panel for the inventory.
    /// </summary>
    private void WinAction()
    {
        CubesCursorOverOff();
        GameState.Set(name + "_complete", true);
        if(m_layerKey != null)
        {
            m_layerKey.Show();
        }
        m_safeOpened.FadeIn(1.0f);
        PlaySound("CE/103/mg_open_cover");

        GenericPanel<InventoryPanel>.Show();
        GenericPanel<MinigamePanel>.Hide();
    }

    public override void DoUpdate (float dt)
    {
        base.DoUpdate (dt);

        if(m_complete)
        {
            return;
        }

        // Mouse up ends the drag before the direction is read, so GetMouseDirection then finds no
        // bound cube and returns None.
        if(Input.GetMouseButtonUp(0))
        {
            ResetCubeState();
        }

        MGExCube.Direction mouseDir = GetMouseDirection();
        if(mouseDir != MGExCube.Direction.None)
        {
            // m_bindCube is not null here, because GetMouseDirection returns None when no cube is
            // bound.
            MGExCube bind = m_bindCube.GetComponent<MGExCube>();
            if(m_startMousePos != App.mousePosition)
            {
                // Mouse distance since the last step becomes degrees, capped at 5 per frame; a
                // 12-unit move turns the cube only 5 degrees, and the rest is dropped because the
                // start position then moves to the mouse.
                float magnitude = (m_startMousePos - App.mousePosition).magnitude;
                if(magnitude > 5.0f)
                {
                    magnitude = 5.0f;
                }
                bind.RotateImmediately(mouseDir, magnitude);    
                m_startMousePos = App.mousePosition;
            }
        }
    }

    private void ResetCubeState()
    {
        App.OverrideCursor();
        if(m_bindCube != null)
        {
            m_bindCube.GetComponent<MGExCube>().Reset();
        }
        Unbind();
    }
    
    

    private void Bind(MouseResponder cube)
    {
        m_bindCube = cube.gameObject;
        m_startMousePos = App.mousePosition;
    }

    private void Unbind()
    {
        m_bindCube = null;
    }

    /// <summary>
    /// The larger component of start minus current picks the axis; from start (100, 100) to (103,
    /// 101) the delta is (-3, -1), so the result is Right. Equal components, including no movement,
    /// give None.
    /// </summary>
    private MGExCube.Direction GetMouseDirection()
    {
        if(m_bindCube == null)
        {
            return MGExCube.Direction.None;
        }

        Vector2 mouseDelta = m_startMousePos - App.mousePosition;

        if(Mathf.Abs(mouseDelta.x) > Mathf.Abs(mouseDelta.y))
        {
            if(mouseDelta.x < 0)
            {
                return MGExCube.Direction.Right;
            }
            else
            {
                return MGExCube.Direction.Left;
            }
        }
        else if(Mathf.Abs(mouseDelta.y) > Mathf.Abs(mouseDelta.x))
        {
            if(mouseDelta.y < 0)
            {
                return MGExCube.Direction.Up;
            }
            else
            {
                return MGExCube.Direction.Down;
            }
        }
        return MGExCube.Direction.None;
    }

    /// <summary>
    /// With no cubes the loop never runs and the result is true.
    /// </summary>
    private bool IsWin()
    {
        foreach (MGExCube cube in m_cubes) {
            if(!cube.IsWinState())
            {
                return false;
            }
        }
        return true;
    }

	/// <summary>
	/// Marks the puzzle complete at once so mouse input stops, drives every cube to its win angles,
	/// and retries any cube whose chained turns did not land in its win state. A one-second timer
	/// then checks the win; once it holds, the timer runs WinAction and destroys itself.
	/// </summary>
	public override void OnSkip ()
	{
        if(m_complete)
        {
            return;
        }

        m_complete = true;
        for(int i = 0; i < m_cubes.Count; i++)
        {
            m_cubes[i].RotateToWinState();
            m_cubes[i].onFinishSkip = delegate(MGExCube cube) {
                if(!cube.IsWinState())
                {
                    cube.RotateToWinState();
                }
            };
        }   

        AddTimer(1.0f,
                 delegate (Timer t) {
                    if(IsWin())
                    {
                        WinAction();
                        GameObject.Destroy(t);
                    }
                }, true);
	}

    /// <summary>
    /// Returns the cubes' hover cursor to the default once they no longer respond.
    /// </summary>
    void CubesCursorOverOff()
    {
        foreach (MGExCube cube in m_cubes) {
            cube.cursor = Cursor.Type.Default;
        }
    }

    public override void FadeOut ()
    {
        base.FadeOut ();

        // m_cubes is only filled in Start, so a fade before then skips the cubes.
        if(m_cubes != null)
        {
            foreach (MGExCube cube in m_cubes) {
                cube.FadeOutOldWay(0.25f);
            }
        }
    }

	/// <summary>
	/// Takes the key after the puzzle: records the find, adds the tool and, 0.3 seconds later,
	/// shows the found-tool screen, which leads back to the parent location.
	/// </summary>
	public override void OnToolFound(Task task)
	{
        GameState.SetIfNot("103_key_found_now", true);
		m_layerKey.FadeOut(1.0f);
		Tools.Add("103_skull_key");
		AddTimer(0.3f,
				 delegate {
					ToolFoundScreen.Show(Tools.Get("103_skull_key"),
                                delegate {
									ReturnToParentLocation();
                                });
				 });
	}
}
