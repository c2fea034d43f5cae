/*
 * Models one ball of a chain that slides across a grid board in one-unit steps. Positions are kept
 * in local units, with a cell 90 units wide. Grid coordinates come from the offset to
 * MG4_board.Bounds_, cut into 90-unit cells, with the row flipped by MG4_board.RevertCoordY so
 * that row 0 of the board matrix is the top. On each step Move shifts mPosition; only the head
 * checks the board for blocked cells, and when it enters a new cell the chain shifts every ball's
 * Coords. Render then copies Position and the thread's midpoint and angle onto the sprites, and
 * MG4_board.Init must run first since every conversion reads Bounds_.
 */
using UnityEngine;

public class MG4_ball
{
    //диаметр 90
    //ширина одной клетки 90
    public const float BALL_DIAMETER = 90;
    public const float BALL_RADIUS = BALL_DIAMETER / 2;

    /// <summary>
    /// Logical position that Move, the snapping methods and RecalcDirByNextBall change; the sprite
    /// only follows it when Render runs.
    /// </summary>
    private Vector3 mPosition = new Vector3();

    private MiniGame4_snake.Direction mDir = MiniGame4_snake.Direction.None;

    /// <summary>
    /// Angle in radians of the thread toward the ball ahead, turned into degrees about the z axis
    /// in Render.
    /// </summary>
    public float ThreadAngle;
    public Vector3 ThreadPos = new Vector3();
    public Sprite Sp;
    /// <summary>
    /// Grid cell as column and matrix row, kept in step by the chain's UpdateCoords and used by
    /// CenteredPositionByCoord to snap.
    /// </summary>
    public Point Coords;
    public MG4_chain Chain_;
    Sprite mThread;

    /// <summary>
    /// Position is snapped to the centre of the cell under the sprite, and Coords is read from the
    /// same sprite transform. mThread may stay null, and Render skips the thread then.
    /// </summary>
    public MG4_ball(Sprite sp)
    {
        Sp = sp;
        mPosition = sp.transform.localPosition;
        CenteredPosition();
        Coords = GetCoordByCenter();
        mThread = Sp.GetObject<Sprite>("Sprite", false);
    }
    public Vector3 Position
    {
        get { return mPosition; }
        set { mPosition = value; }
    }

    public MiniGame4_snake.Direction Dir
    {
        get { return mDir; }
        set { mDir = value; }
    }

    public string Name
    { get { return Sp.name; } }

    /// <summary>
    /// Inclusive tolerance test: with the default 0.1, 10.05 matches 10 but 10.2 does not.
    /// </summary>
    public static bool IsSame(float val1, float val2, float eps = 0.1f)
    {
        if (val1 >= val2 - eps && val1 <= val2 + eps)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Reads the sprite transform, which Render sets from Position, not mPosition, so between
    /// renders it lags behind moves.
    /// </summary>
    public Vector2 PositionOnField
    {
        get { return new Vector2(Sp.transform.localPosition.x - MG4_board.Bounds_.xMin,
                                 Sp.transform.localPosition.y - MG4_board.Bounds_.yMin); }
    }
    /// <summary>
    /// Places this ball's thread at the midpoint toward the other ball, at depth 901, one behind
    /// balls at 900. Example: this ball at (0,0) and the other at (90,0) give ThreadPos (45,0,901)
    /// and angle 0.
    /// </summary>
    public void UpdateThreadByOtherBall(MG4_ball ball)
    {
        Vector2 dir = new Vector2(ball.Position.x - Position.x,
                                  ball.Position.y - Position.y);
        Vector2 centerPos = new Vector2(Position.x + dir.x / 2,
                                        Position.y + dir.y / 2);
        ThreadPos = new Vector3(centerPos.x, centerPos.y, 901);
        ThreadAngle = Mathf.Atan2(dir.y, dir.x);
    }
    /// <summary>
    /// Rounds halves up for non-negative values, so 134.5 gives 135; for negative values the
    /// fraction is never at least 0.5, so -2.7 gives -2.
    /// </summary>
    public static int Roundf(float val)
    {
        if (val - (int)val >= 0.5f)
        { return (int)val + 1; }
        return (int)val;
    }
    /// <summary>
    /// Example: an offset of (135, 50) rounds to 135 and 50, divides to 1.5 and 0.55, and truncates
    /// to column 1 and field row 0, which RevertCoordY turns into matrix row 7.
    /// </summary>
    public Point GetCoordByCenter()
    {

        return new Point((int)(Roundf(PositionOnField.x) / BALL_DIAMETER),
                        MG4_board.RevertCoordY((int)(Roundf(PositionOnField.y) / BALL_DIAMETER)));
    }
    static Vector2 GetPositionOnField(Vector2 pos)
    {
        return new Vector2(pos.x - MG4_board.Bounds_.xMin,
                                 pos.y - MG4_board.Bounds_.yMin);
    }
    /// <summary>
    /// Returns the cell that the leading edge of a ball centred at pos falls into, so the cell
    /// ahead is reported as soon as that edge reaches it. Moving right with a field x of 135, 135
    /// plus 45 is 180, which gives column 2 while the centre is still in column 1. A ball sticking
    /// out of Bounds_ on any side gives (-1,-1).
    /// </summary>
    public static Point GetCoordByDir(Vector2 pos, MiniGame4_snake.Direction dir)
    {
        if (pos.x + BALL_RADIUS > MG4_board.Bounds_.xMax || pos.x - BALL_RADIUS < MG4_board.Bounds_.xMin ||
            pos.y + BALL_RADIUS > MG4_board.Bounds_.yMax || pos.y - BALL_RADIUS < MG4_board.Bounds_.yMin)
        {
            Debug.Log("RETURN -1");
            return new Point(-1,-1);    
        }
        if (dir == MiniGame4_snake.Direction.Right)
        {
            return new Point((int)((GetPositionOnField(pos).x + BALL_RADIUS) / BALL_DIAMETER),
                        MG4_board.RevertCoordY((int)(GetPositionOnField(pos).y / BALL_DIAMETER)));            
        }
        else if (dir == MiniGame4_snake.Direction.Left)
        {
            return new Point((int)((GetPositionOnField(pos).x - BALL_RADIUS) / BALL_DIAMETER),
                        MG4_board.RevertCoordY((int)(GetPositionOnField(pos).y / BALL_DIAMETER)));
        }
        else if(dir == MiniGame4_snake.Direction.Up)
        {
            return new Point((int)(GetPositionOnField(pos).x / BALL_DIAMETER),
                MG4_board.RevertCoordY((int)((GetPositionOnField(pos).y + BALL_RADIUS) / BALL_DIAMETER)));
        }
        else if(dir == MiniGame4_snake.Direction.Down)
        {
            return new Point((int)(GetPositionOnField(pos).x / BALL_DIAMETER),
            MG4_board.RevertCoordY((int)((GetPositionOnField(pos).y - BALL_RADIUS) / BALL_DIAMETER)));
        }
        // With no direction the plain centre is used, without Roundf.
        return new Point((int)(GetPositionOnField(pos).x / BALL_DIAMETER),
                    MG4_board.RevertCoordY((int)(GetPositionOnField(pos).y / BALL_DIAMETER)));
    }
    /// <summary>
    /// Snaps to the centre of the cell under the sprite transform and leaves Coords unchanged.
    /// </summary>
    public void CenteredPosition()
    {
        mPosition = MG4_board.GetNearestPos(GetCoordByCenter());
    }
    /// <summary>
    /// Snaps to the centre of Coords, dropping any partial step inside the cell.
    /// </summary>
    public void CenteredPositionByCoord()
    {
        Position = MG4_board.GetNearestPos(Coords);
    }
    /// <summary>
    /// Turns this ball toward the given position of the ball ahead. A gap of more than 1 unit on x
    /// is checked first, then on y, and a direction is only set when the other axis matches within
    /// 0.1; otherwise Dir keeps its value. Example: a ball at (100,50) with the next ball at
    /// (190,50) gets Right.
    /// </summary>
    public void SetDirection(Vector2 nextBallPos)
    {
        if (Position.x - 1 > nextBallPos.x)
        {
            if (IsSame(Position.y, nextBallPos.y))
            {
                Dir = MiniGame4_snake.Direction.Left;
            }
        }
        else if (Position.x + 1 < nextBallPos.x)
        {
            if (IsSame(Position.y, nextBallPos.y))
            {
                Dir = MiniGame4_snake.Direction.Right;
            }
        }
        else if (Position.y + 1 < nextBallPos.y)
        {
            if (IsSame(Position.x, nextBallPos.x))
            {
                Dir = MiniGame4_snake.Direction.Up;
            }
        }
        else if (Position.y - 1 > nextBallPos.y)
        {
            if (IsSame(Position.x, nextBallPos.x))
            {
                Dir = MiniGame4_snake.Direction.Down;
            }
        }
    }
    /// <summary>
    /// Steps one unit along Dir and returns that step, or zero when the head is blocked.
    /// </summary>
    public Vector2 Move(MiniGame4_snake.Direction dir)
    {
        dir = Dir;
        Vector2 change = new Vector2(0, 0);
        if (dir == MiniGame4_snake.Direction.Left)
        {
            change += new Vector2(-1, 0);
        }
        else if (dir == MiniGame4_snake.Direction.Right)
        {
            change += new Vector2(1, 0);
        }
        else if (dir == MiniGame4_snake.Direction.Up)
        {
            change += new Vector2(0, 1);
        }
        else if (dir == MiniGame4_snake.Direction.Down)
        {
            change += new Vector2(0, -1);
        }
        // The cell is checked for the position after the step, with the leading edge included.
        Point nextCoord = GetCoordByDir(new Vector2(Position.x, Position.y) + change, dir);
        // Only the head checks for obstacles; a cell off the board (-1,-1) or any non-zero cell,
        // including cells already marked by the chain, stops the whole chain without moving.
        if (this == Chain_.Head && (nextCoord.x < 0 || MiniGame4_snake.Board.Matrix[nextCoord.y, nextCoord.x] != 0))
        {
            Chain_.IsStoped = true;
            return new Vector2(0, 0);
        }
        // Runs when the head's sprite has crossed into another cell. UpdateCoords must run before
        // Coords is set, so that each follower takes the cell of the ball ahead while the head
        // still holds its old cell.
        if (this == Chain_.Head && Coords != GetCoordByCenter())
        {
            Chain_.UpdateCoords();
            Coords = GetCoordByCenter();
        }
        mPosition += new Vector3(change.x, change.y, 0);
        return change;
    }
    /// <summary>
    /// Copies the logical state onto the sprites; until this runs, GetCoordByCenter sees the old
    /// transform.
    /// </summary>
    public void Render()
    {
        Sp.transform.localPosition = Position;
        if (mThread != null)
        {
            mThread.transform.position = ThreadPos;
            mThread.transform.localRotation = Quaternion.AngleAxis(ThreadAngle * Mathf.Rad2Deg, new Vector3(0, 0, 1));
        }
    }
    public void Update()
    {
        CenteredPositionByCoord();
    }
    /// <summary>
    /// Lets a follower turn at the exact spot where the ball ahead turned. When this ball moves
    /// horizontally and the next ball vertically, or the reverse, it waits until it is within 0.1
    /// of the next ball's x (or y), then snaps that axis to it and takes the next ball's direction.
    /// Equal or opposite directions leave it unchanged.
    /// </summary>
    public void RecalcDirByNextBall(MG4_ball nextBall)
    {
        if (Dir == MiniGame4_snake.Direction.Left && nextBall.Dir == MiniGame4_snake.Direction.Down)
        {
            if(IsSame(Position.x, nextBall.Position.x))
            {
                mPosition.x = nextBall.Position.x;
                Dir = MiniGame4_snake.Direction.Down;
            }
        }
        else if (Dir == MiniGame4_snake.Direction.Left && nextBall.Dir == MiniGame4_snake.Direction.Up)
        {
            if (IsSame(Position.x, nextBall.Position.x))
            {
                mPosition.x = nextBall.Position.x;
                Dir = MiniGame4_snake.Direction.Up;
            }
        }
        else if (Dir == MiniGame4_snake.Direction.Right && nextBall.Dir == MiniGame4_snake.Direction.Down)
        {
            if (IsSame(Position.x, nextBall.Position.x))
            {
                mPosition.x = nextBall.Position.x;
                Dir = MiniGame4_snake.Direction.Down;
            }
        }
        else if (Dir == MiniGame4_snake.Direction.Right && nextBall.Dir == MiniGame4_snake.Direction.Up)
        {
            if (IsSame(Position.x, nextBall.Position.x))
            {
                mPosition.x = nextBall.Position.x;
                Dir = MiniGame4_snake.Direction.Up;
            }
        }
        else if (Dir == MiniGame4_snake.Direction.Down && nextBall.Dir == MiniGame4_snake.Direction.Right)
        {
            if(IsSame(Position.y , nextBall.Position.y))
            {
                mPosition.y = nextBall.Position.y;
                Dir = MiniGame4_snake.Direction.Right;
            }
        }
        else if (Dir == MiniGame4_snake.Direction.Down && nextBall.Dir == MiniGame4_snake.Direction.Left)
        {
            if (IsSame(Position.y, nextBall.Position.y))
            {
                mPosition.y = nextBall.Position.y;
                Dir = MiniGame4_snake.Direction.Left;
            }
        }
        else if (Dir == MiniGame4_snake.Direction.Up && nextBall.Dir == MiniGame4_snake.Direction.Left)
        {
            if (IsSame(Position.y, nextBall.Position.y))
            {
                mPosition.y = nextBall.Position.y;
                Dir = MiniGame4_snake.Direction.Left;
            }
        }
        else if (Dir == MiniGame4_snake.Direction.Up && nextBall.Dir == MiniGame4_snake.Direction.Right)
        {
            if (IsSame(Position.y, nextBall.Position.y))
            {
                mPosition.y = nextBall.Position.y;
                Dir = MiniGame4_snake.Direction.Right;
            }
        }
    }
}
