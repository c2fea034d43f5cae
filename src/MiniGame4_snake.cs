/*
 * A grid puzzle in which the player drags the head ball of a chain of balls across a board, and
 * the rest of the chain follows. Start waits for the fish tool to be applied, then Init builds a
 * two-ball chain and hooks mouse handlers onto the head ball's ActiveZone. On each frame, DoUpdate
 * turns the mouse movement since the previous frame into a direction and a step, and passes them
 * to the chain. Unbind ends a drag and, if the board reports a win, starts UnwindToEnd; the reset
 * button starts UnwindToStart. Both unwinds tween every ball one slot per step, with snapshots in
 * _interpolatePositions and a step time in _timeStepVar that shrinks as they go. OnSkip puts a
 * chain on a fixed solved path and then plays the end unwind.
 */
using UnityEngine;
using System.Collections.Generic;

public class MiniGame4_snake : MinigameScene
{
    /************************************************************************/
    /* STATIC                                                               */
    /************************************************************************/
    #region Static
    public static MG4_board Board = null;
    /// <summary>
    /// UnwindToStart treats the head sitting on the point one row above this, (4,6), as the chain
    /// already being at its start; it is also the last point of OnSkip's solved path.
    /// </summary>
    public static readonly Point START_POIN = new Point(4, 7);

    /// <summary>
    /// None (4) means no movement; SetMouseDirection yields it for drags shorter than one unit on
    /// both axes and for exact diagonals.
    /// </summary>
    public enum Direction
    {
        Left = 0,
        Right = 1,
        Up = 2,
        Down = 3,
        None = 4
    }
    #endregion

    /************************************************************************/
    /* MACROS                                                               */
    /************************************************************************/
    #region Macros
    private const float CLICK_RANGE = 108.00001f;
    /// <summary>
    /// Length in seconds of the first unwind step; UnwindToStartStep sets _timeStepVar back to this
    /// when it rebuilds the chain.
    /// </summary>
    private const float TIME_STEP = 0.15f;
    /// <summary>
    /// Subtracted from _timeStepVar after each unwind step while it is above 0.03, so steps get
    /// shorter: 0.15, 0.147, 0.144, and after about 40 steps they reach the 0.03 floor.
    /// </summary>
    private const float TIME_ACCELERATION = 0.003f;
    #endregion

    private MG4_board _board = new MG4_board();

    /// <summary>
    /// The direction for the current drag frame; SetMouseDirection writes it and DoUpdate may
    /// replace it.
    /// </summary>
    private Direction mMouseDirection = Direction.None;

    /// <summary>
    /// The axis with the larger extent between startPos and the mouse picks the direction, and that
    /// extent, truncated, is the step. Example: start (10,10), mouse (40,15): sizeX 30 beats sizeY
    /// 5, so the direction is Right and the method returns 30. Down is chosen when the mouse y has
    /// dropped below the start y.
    /// </summary>
    private int SetMouseDirection(Vector2 startPos)
    {
        float minX = Mathf.Min(startPos.x, App.mousePosition.x);
        float maxX = Mathf.Max(startPos.x, App.mousePosition.x);
        float sizeX = maxX - minX;
        float minY = Mathf.Min(startPos.y, App.mousePosition.y);
        float maxY = Mathf.Max(startPos.y, App.mousePosition.y);
        float sizeY = maxY - minY;
        if (sizeY < 1.0f && sizeX < 1.0f)
        {
            mMouseDirection = Direction.None;
            return 0;
        }
        if (sizeX > sizeY)
        {
            if (startPos.x > App.mousePosition.x)
                mMouseDirection = Direction.Left;
            else
                mMouseDirection = Direction.Right;
            return (int)sizeX;
        }
        else
            if (sizeX < sizeY)
            {
                if (startPos.y > App.mousePosition.y)
                    mMouseDirection = Direction.Down;
                else
                    mMouseDirection = Direction.Up;
                return (int)sizeY;
            }
        mMouseDirection = Direction.None;
        return 0;
    }

    /// <summary>
    /// Holds the dragged ball and the mouse position from the previous frame; DoUpdate measures
    /// movement from mouseBindPos and then moves it to the current mouse position.
    /// </summary>
    private class Drag
    {
        public MG4_ball ball;
        public Vector2 mouseBindPos;

        public Drag(MG4_ball aBall)
        {
            Init(aBall);
        }

        private void Init(MG4_ball aBall)
        {
            ball = aBall;
        }
    }
    private Drag _drag;
    private MG4_chain _chain;
    private List<Vector3> _interpolatePositions = new List<Vector3>();

    /// <summary>
    /// Ends a drag: restores the cursor, stops the loop sound, redraws the chain and clears the
    /// drag state. A win is checked only here, so a solved board is detected when the mouse button
    /// is released or the pointer leaves the head.
    /// </summary>
    private void Unbind()
    {
        App.OverrideCursor(null);
        StopSound("04/MG/pull_chain_loop");
        _chain.Update();
        _chain.Render();
        mMouseDirection = Direction.None;
        _drag = null;
        if (_board.IsWin())
            UnwindToEnd();
    }

    /// <summary>
    /// Builds a fresh two-ball chain from the Ball1 and Ball2 sprites. Start calls it once the tool
    /// is applied, and UnwindToStartStep calls it again after deleting the collapsed chain.
    /// </summary>
    private void Init()
    {
        Board = _board;
        _board.RefreshMatrix();
        _chain = new MG4_chain();
        MG4_board.Init();

        MG4_ball ball = new MG4_ball(GetObject<Sprite>("Ball1"));
        // On a rebuild the Ball1 sprite may already carry a ShininessChanger; the check keeps a
        // second one from being stacked on it.
        if (ball.Sp.gameObject.GetComponent<ShininessChanger>() == null)
        {
            ball.Sp.gameObject.AddComponent<ShininessChanger>().Change(1f, 1.5f, 0f, 1f, ChangeType.PingPongCycled);
        }
        _chain.AddBall(ball);
        _chain.AddBall(new MG4_ball(GetObject<Sprite>("Ball2")));
        _chain.UpdateThreads();
        _chain.Render();
    }

    public override void Awake()
    {
        base.Awake();
        m_returnLocationID = "04_house_street";

        ShowTipOnClick("az_apply_fish", new [] { "04_fish_mg" });

        // The gate animation is held here and plays only from ActivateGame.
        _compOpenGate.Stop();
    }

    public override void Start()
    {
        base.Start();

        GenericPanel<InventoryPanel>.Show();
        GenericPanel<MinigamePanel>.Hide();
        // Play stays blocked until the fish-tool task callback below runs.
        readyToPlay = false;
        AddApplyToolTask("03_lock_part", "az_apply_fish", delegate(Task task)
        {
            readyToPlay = true;
            // When the task is not complete, the gate-opening sequence plays; otherwise the fish
            // and head objects are removed without any animation.
            if (!task.complete)
            {
                PlaySound("04/MG/insert_fish", false);
                PlaySound("04/MG/solution_covered", false);
                ActivateGame();
                Profiles.current.journal.GoalsRemove("goals_page_4_0");
            }
            else
            {
                DestroyImmediate(GetObject<Sprite>("sp_LayerFishRight"));
                Destroy(GetObject<Sprite>("sp_LayerHead"));
                Destroy(GetObject<CompositionSequence>("anim").gameObject);
                Destroy(GetObject<ActiveZone>("az_apply_fish").gameObject);
            }

            GenericPanel<InventoryPanel>.Hide();
            Init();

            // A Vector3Changer on the ball means an unwind tween is still running, so the grab is
            // ignored. The Hand cursor set here is what DoUpdate checks before it moves anything.
            _chain.Head.Sp.GetObject<ActiveZone>().onMouseDown += delegate(MouseResponder responder)
            {
                //cancel interpolation
                if (responder.transform.parent.gameObject.GetComponent<Vector3Changer>() != null)
                    return;
                App.OverrideCursor(Cursor.Type.Hand);
                _drag = new Drag(_chain.Head);
                _drag.mouseBindPos = App.mousePosition;
                _chain.SetDirections(true);
                PlaySound("04/MG/take_ball", false);
            };
            // Moving the pointer off the head ends the drag the same way releasing the button
            // does.
            _chain.Head.Sp.GetObject<ActiveZone>().onMouseLeave += delegate(MouseResponder responder)
            {
                //cancel interpolation
                if (responder.transform.parent.gameObject.GetComponent<Vector3Changer>() != null)
                    return;
                App.OverrideCursor(null);
                Unbind();
            };
            _chain.Head.Sp.GetObject<ActiveZone>().onMouseEnter += delegate(MouseResponder responder)
            {
                if (App.currentCursor == Cursor.Type.Default)
                    App.OverrideCursor(Cursor.Type.HandAnimated);
            };

            Button resetButton = GetObject<Button>();
            resetButton.MouseClickSound = "04/MG/reset_button";
            // The reset button rewinds the chain to its start.
            resetButton.onMouseDown += delegate(MouseResponder responder)
            {
                UnwindToStart();
            };
            _chain.Head.Sp.GetObject<ActiveZone>().onMouseUp += delegate(MouseResponder responder)
            {
                App.OverrideCursor(Cursor.Type.HandAnimated);
            };
            GenericPanel<MinigamePanel>.Show();
        }, false);

        // The journal goal is added only while the fish sprite still exists; the callback's
        // branches destroy it.
        if (GetObject<Sprite>("sp_LayerFishRight") != null)
            Profiles.current.journal.GoalsAdd("goals_page_4_0");
    }

    /// <summary>
    /// The last non-None direction. DoUpdate keeps the chain moving this way when the new direction
    /// is blocked and is not a reversal.
    /// </summary>
    private Direction mLastActiveDirection = Direction.None;

    /// <summary>
    /// True only for the Left/Right and Up/Down pairs; None is never opposite to anything.
    /// </summary>
    bool IsOppositeDir(Direction dir1, Direction dir2)
    {
        if (dir1 == Direction.Left && dir2 == Direction.Right || dir1 == Direction.Right && dir2 == Direction.Left)
        {
            return true;
        }
        if (dir1 == Direction.Up && dir2 == Direction.Down || dir1 == Direction.Down && dir2 == Direction.Up)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Snapshots each ball's position. Unwind steps tween ball i to snapshot i+1 (toward the start)
    /// or to snapshot i-1 (toward the end).
    /// </summary>
    void FillInterpolatePositions()
    {
        _interpolatePositions.Clear();
        for (int i = 0; i < _chain.Balls.Count; ++i)
        {
            _interpolatePositions.Add(_chain.Balls[i].Position);
        }
    }

    /// <summary>
    /// Each ball except the last tweens to its successor's snapshot, which shifts the chain one
    /// slot toward the tail. This needs at least two balls. The next step is chained from ball 0's
    /// tween, since all tweens in a step share the same duration.
    /// </summary>
    void UnwindToStartStep(float time)
    {
        Vector3Changer lastChanger = null;
        for (int i = 0; i < _chain.Balls.Count - 1; ++i)
        {
            Vector3Changer changer = _chain.Balls[i].Sp.gameObject.AddComponent<Vector3Changer>().Change(_chain.Balls[i], "Position", _interpolatePositions[i + 1], 0f, time, ChangeType.StartToEnd);
            if (i == 0)
                lastChanger = changer;
        }
        // These are the positions from before this step's tweens run. When the last ball and ball
        // 1 coincide, the chain has folded back, so it is deleted and rebuilt, the speed is reset,
        // and the redraw Ticker and loop sound are stopped.
        if (_chain.Balls[_chain.Balls.Count - 1].Position == _chain.Balls[1].Position)
        {
            _timeStepVar = TIME_STEP;
            _chain.Delete();
            _chain = null;
            Init();
            Destroy(Scene.CurrentScene.GetComponent<Ticker>());
            StopSound("04/MG/pull_chain_loop");
            return;
        }

        lastChanger.onFinish += () =>
        {
            _chain.UpdateThreads();
            _chain.CenteredPositionsAndRender_unwindVersion();
            FillInterpolatePositions();
            // The floor keeps step times from going below about 0.03 seconds.
            if (_timeStepVar > 0.03f)
                _timeStepVar -= TIME_ACCELERATION;
            UnwindToStartStep(_timeStepVar);
        };
    }

    /// <summary>
    /// Counts finished end-unwind steps; OnComplete is scheduled one second after it reaches the
    /// ball count.
    /// </summary>
    private int countStep;

    /// <summary>
    /// The mirror of UnwindToStartStep: balls from the last down to index 1 tween to their
    /// predecessor's snapshot, and ball 0 stays still. With 3 balls, the loop visits i = 2 and then
    /// i = 1.
    /// </summary>
    void UnwindToEndStep(float time)
    {
        m_complete = true;
        Vector3Changer lastChanger = null;
        for (int i = _chain.Balls.Count; i-- != 1; )
        {
            Vector3Changer changer = _chain.Balls[i].Sp.gameObject.AddComponent<Vector3Changer>().Change(_chain.Balls[i], "Position", _interpolatePositions[i - 1], 0f, time, ChangeType.StartToEnd);
            if (i == _chain.Balls.Count - 1)
                lastChanger = changer;
        }

        // The next step is chained from the last ball's tween, which is the first one created in
        // the loop.
        lastChanger.onFinish += () =>
        {
            countStep++;
            // Since the ball count is read on each finish, the number of steps matches the chain's
            // current length.
            if (countStep >= _chain.Balls.Count)
            {
                Invoke("OnComplete", 1.0f);
                return ;
            }
            _chain.UpdateThreads();
            _chain.CenteredPositionsAndRender_unwindVersion();
            FillInterpolatePositions();
            if (_timeStepVar > 0.03f)
                _timeStepVar -= TIME_ACCELERATION;
            UnwindToEndStep(_timeStepVar);
        };
    }

    /// <summary>
    /// The current step duration, shared by both unwinds and shortened as they run.
    /// </summary>
    private float _timeStepVar = TIME_STEP;
    /// <summary>
    /// The reset handler. It does nothing if the head already sits above the start point or a tween
    /// is already running on the head. It may add a ball first, takes a snapshot, starts the step
    /// chain and the loop sound, and adds a Ticker that redraws threads while the tweens move the
    /// balls.
    /// </summary>
    private void UnwindToStart()
    {
        if (_chain.Head.GetCoordByCenter() == new Point(START_POIN.x, START_POIN.y - 1))
            return ;
        if (_chain.Head.Sp.gameObject.GetComponent<Vector3Changer>())
            return ;
        if ((_chain.Tail.Position.y > MG4_board.GetNearestPos(new Point(START_POIN.x, START_POIN.y)).y))
            _chain.CreateNewBall(false);
        FillInterpolatePositions();
        if (_timeStepVar > TIME_STEP)
            _timeStepVar -= TIME_ACCELERATION;
        UnwindToStartStep(_timeStepVar);
        PlaySound("04/MG/pull_chain_loop", true);
        Scene.CurrentScene.gameObject.AddComponent<Ticker>().Initialize(99f, 100).onTick += delegate()
        {
            // _chain is null for a moment during the rebuild in UnwindToStartStep.
            if (_chain != null)
            {
                _chain.UpdateThreads();
                _chain.Render();
            }
        };
    }

    /// <summary>
    /// The win sequence: it hides the return portal and turns off the reset button so a reset
    /// cannot start during the unwind, adds a ball, and steps the chain toward its head while a
    /// Ticker redraws it. Unbind calls it on a win and OnSkip calls it after building the solved
    /// path.
    /// </summary>
    private void UnwindToEnd()
    {
        if (m_returnPortal != null)
            m_returnPortal.Hide();
        PlaySound("04/MG/pull_chain_fast", false);
        GetObject<Button>().ignoreMouse = true;
        _chain.CreateNewBall(true);
        FillInterpolatePositions();
        if (_timeStepVar > TIME_STEP)
            _timeStepVar -= TIME_ACCELERATION;
        UnwindToEndStep(_timeStepVar);
        Scene.CurrentScene.gameObject.AddComponent<Ticker>().Initialize(10f, 100).onTick += delegate()
        {
            if (_chain != null)
            {
                _chain.UpdateThreads();
                _chain.Render();
            }
        };
    }

    /// <summary>
    /// True only when switching between the horizontal and vertical axes; None on either side gives
    /// false.
    /// </summary>
    static bool IsChangeAxis(Direction oldDir, Direction newDir)
    {
        if (((oldDir == Direction.Left || oldDir == Direction.Right) && (newDir == Direction.Up || newDir == Direction.Down))
         || ((oldDir == Direction.Up || oldDir == Direction.Down) && (newDir == Direction.Left || newDir == Direction.Right)))
            return true;
        return false;
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
        // Releasing the left button anywhere ends a drag, not only over the head.
        if (Input.GetMouseButtonUp(0) && _drag != null)
                Unbind();
        if (App.currentCursor == Cursor.Type.Hand)
        {
            if (_drag != null)
            {
                // Before reading the new direction, the previous frame's direction is kept as the
                // last active one.
                if (mMouseDirection != Direction.None)
                    mLastActiveDirection = mMouseDirection;
                int step = SetMouseDirection(_drag.mouseBindPos);
                // For a blocked direction, a reversal or a drag with no history drops this frame's
                // movement. Otherwise the chain keeps going in the last direction. Example: moving
                // Right with Up blocked, a 5-unit upward drag moves the chain 5 units Right.
                if (!_drag.ball.Chain_.IsAllowDirection(mMouseDirection))
                {
                    if (IsOppositeDir(mMouseDirection, mLastActiveDirection) || mLastActiveDirection == Direction.None)
                    {
                        step = 0;
                        mMouseDirection = Direction.None;
                    }
                    else
                        mMouseDirection = mLastActiveDirection;
                }
                _drag.ball.Dir = mMouseDirection;
                _drag.ball.Chain_.Move(step);
                if (step != 0)
                    ContinueSound("04/MG/pull_chain_loop");
                // While the chain moves, its directions are recomputed on an axis change; once it
                // stops, the history is cleared so the next drag starts fresh.
                if (!_drag.ball.Chain_.IsStoped)
                {
                    if (IsChangeAxis(mLastActiveDirection, mMouseDirection))
                        _chain.SetDirections(true);
                }
                else
                {
                    mLastActiveDirection = Direction.None;
                    _drag.ball.Chain_.SetDirections(true);
                }
                // Rebinding makes the next frame's step relative to this frame's mouse position
                // instead of the grab point.
                _drag.mouseBindPos = App.mousePosition;
            }
        }
    }


    public CompositionSequence _compOpenGate;
    public override void OnLeave()
    {
        base.OnLeave();
    }

    public override void OnResignTop()
    {
        base.OnResignTop();
    }

    /// <summary>
    /// Makes the sprite visible and fades its opacity from 0 to 1 over duration; it returns the
    /// changer so callers can hook onFinish.
    /// </summary>
    public static OpacityChanger ShowSprite(Sprite sp, float duration)
    {
        sp.visible = true;
        return sp.gameObject.AddComponent<OpacityChanger>().Change(0f, 1f, 0f, duration, ChangeType.StartToEnd);
    }

    /// <summary>
    /// Shows the gate elements and plays the gate, with its sound delayed 0.3 seconds by a
    /// TimeBomb, and removes the fish apply zone and fish sprite at once.
    /// </summary>
    public void ActivateGame()
    {
        _compOpenGate.GetObject<CompositionElement>("Layer_Fish_Right_Head_3").visible = true;
        _compOpenGate.GetObject<CompositionSequence>("animation_1").GetObject<CompositionElement>("mask_2").visible = true;
        _compOpenGate.Play();
        gameObject.AddComponent<TimeBomb>().Initialize(0.3f).OnTime += delegate()
        {
            PlaySound("04/MG/mg_door_open", false);
        };
        DestroyImmediate(GetObject<ActiveZone>("az_apply_fish").gameObject);
        DestroyImmediate(GetObject<Sprite>("sp_LayerFishRight").gameObject, true);
    }
    
    protected override void ReturnToParentLocation()
    {
        // Clears the Hand cursor override so it does not carry over after leaving the puzzle.
        App.OverrideCursor(null);
        base.ReturnToParentLocation();
    }

    public override void OnSkip()
    {
        // m_complete is also set by UnwindToEndStep, so a skip does nothing once the end sequence
        // has begun.
        if (m_complete)
            return ;
        m_complete = true;

        // The solved path as board points, 35 of them, running from (4,1) to START_POIN.
        Point[] winSequence = new Point[]
        {
            new Point(4, 1),
            new Point(4, 2),
            new Point(3, 2),
            new Point(3, 3),
            new Point(2, 3),
            new Point(2, 2),
            new Point(1, 2),
            new Point(1, 3),
            new Point(1, 4),
            new Point(2, 4),
            new Point(2, 5),
            new Point(3, 5),
            new Point(3, 4),
            new Point(4, 4),
            new Point(5, 4),
            new Point(5, 3),
            new Point(5, 2),
            new Point(6, 2),
            new Point(6, 3),
            new Point(7, 3),
            new Point(7, 2),
            new Point(8, 2),
            new Point(9, 2),
            new Point(9, 3),
            new Point(9, 4),
            new Point(9, 5),
            new Point(8, 5),
            new Point(8, 4),
            new Point(7, 4),
            new Point(6, 4),
            new Point(6, 5),
            new Point(5, 5),
            new Point(4, 5),
            new Point(4, 6),
            new Point(4, 7)
        };
        OpacityChanger oc = null;
        // Every ball except the tail fades to zero opacity; the code that follows waits on ball
        // 0's fade.
        for (int i = 0; i < _chain.Balls.Count - 1; ++i)
        {
            if (i == 0)
                oc = _chain.Balls[i].Sp.gameObject.AddComponent<OpacityChanger>().Change(0f, 0f, 0.3f, ChangeType.StartToEnd);
            else
                _chain.Balls[i].Sp.gameObject.AddComponent<OpacityChanger>().Change(0f, 0f, 0.3f, ChangeType.StartToEnd);
        }

        oc.onFinish += delegate()
        {
            List<MG4_ball> oldBalls = new List<MG4_ball>();
            for (int i = 0; i < _chain.Balls.Count - 1; ++i)
            {
                MG4_ball ball = _chain.Balls[i];
                oldBalls.Add(ball);
                DestroyImmediate(ball.Sp.gameObject);
            }
            foreach (MG4_ball ball in oldBalls)
            {
                _chain.Balls.Remove(ball);
            }

            int n = 0;
            // The tail's opacity is set to zero before cloning, so every clone starts invisible.
            _chain.Tail.Sp.opacity = 0f;
            foreach (Point pos in winSequence)
            {
                Sprite newBall = _chain.Tail.Sp.Clone();
                newBall.transform.localPosition = MG4_board.GetNearestPos(pos);
                // Each new ball gets its own copy of the tail's child sprite, renamed "Sprite" and
                // parented under the new ball.
                Sprite thread = _chain.Tail.Sp.GetObject<Sprite>().Clone();
                thread.name = "Sprite";
                thread.transform.parent = newBall.transform;
                _chain.AddBall(new MG4_ball(newBall));
                n++;
            }
            // Balls[0] is the old tail that was kept through the fade-out; removing it leaves only
            // the 35 path balls.
            MG4_ball bal = _chain.Balls[0];
            _chain.Balls.RemoveAt(0);
            DestroyImmediate(bal.Sp.gameObject);
            // Every ball but the last fades back in; the last one, at START_POIN, stays invisible,
            // and UnwindToEnd runs once ball 0 has faded in.
            for (int i = 0; i < _chain.Balls.Count - 1; ++i)
            {
                if (i == 0)
                    oc = _chain.Balls[i].Sp.gameObject.AddComponent<OpacityChanger>().Change(0f, 1f, 0f, 0.3f, ChangeType.StartToEnd);
                else
                    _chain.Balls[i].Sp.gameObject.AddComponent<OpacityChanger>().Change(0f, 1f, 0f, 0.3f, ChangeType.StartToEnd);
            }
                _chain.UpdateThreads();
                _chain.Render();
            oc.onFinish += () => { UnwindToEnd(); };

        };
    }
}
