/*
 * Keeps the balls of one snake in order, head at index 0 and tail last, and moves them together.
 * Move advances every ball one unit at a time, marks the cells behind the head as filled, adds a
 * ball at the start cell once the tail has cleared it, and stops as soon as the head sets
 * IsStoped. After each unit step the threads between neighbours are redrawn, and each follower may
 * turn where the ball ahead turned. The snapping methods put every ball back on a cell centre
 * before rendering.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MG4_chain
{
    /// <summary>
    /// Set true by the head's Move when it is blocked, and cleared at the start of Move.
    /// </summary>
    public bool IsStoped = true;
    public List<MG4_ball> Balls = new List<MG4_ball>();
    /// <summary>
    /// Tail and Head both need at least one ball.
    /// </summary>
    public MG4_ball Tail
    {
        get { return Balls[Balls.Count - 1]; }
    }
    public MG4_ball Head
    {
        get { return Balls[0]; }
    }
    /// <summary>
    /// Each ball needs Chain_ set, since its Move compares itself against Chain_.Head.
    /// </summary>
    public void AddBall(MG4_ball ball)
    {
        ball.Chain_ = this;
        Balls.Add(ball);
    }
    public void AddHead(MG4_ball ball)
    {
        ball.Chain_ = this;
        Balls.Insert(0, ball);
    }
    public void Render()
    {
        foreach (MG4_ball ball in Balls)
        {
            ball.Render();
        }
    }
    /// <summary>
    /// Runs from the tail forward, comparing each ball with the one ahead; the head keeps its own
    /// direction.
    /// </summary>
    public void RecalcDirections()
    {
        for (int i = Balls.Count - 1; i != 0; i--)
        {
            Balls[i].RecalcDirByNextBall(Balls[i - 1]);
        }
    }
    /// <summary>
    /// Lists the directions that would move the head b2 toward b1. Example: with the head at x 100
    /// and the second ball at x 190, 190 &gt; 100 gives Right.
    /// </summary>
    private static List<MiniGame4_snake.Direction> GetUnallowDirection(Vector3 b1Position, Vector3 b2Position, int range = 0)
    {
        List<MiniGame4_snake.Direction> res = new List<MiniGame4_snake.Direction>();
        if ((int)(b1Position.x) > (int)b2Position.x + range)
        {
            res.Add(MiniGame4_snake.Direction.Right);
        }
        if ((int)(b1Position.x) < (int)b2Position.x - range)
        {
            res.Add(MiniGame4_snake.Direction.Left);
        }
        if ((int)(b1Position.y) > (int)b2Position.y + range)
        {
            res.Add(MiniGame4_snake.Direction.Up);
        }
        if ((int)(b1Position.y) < (int)b2Position.y - range)
        {
            res.Add(MiniGame4_snake.Direction.Down);
        }
        return res;
    }
    /// <summary>
    /// Needs at least two balls, and refuses a head move onto the ball behind it.
    /// </summary>
    public bool IsAllowDirection(MiniGame4_snake.Direction dir)
    {
        if (GetUnallowDirection(Balls[1].Position, Balls[0].Position, 0).Contains(dir))
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Every ball except the head gets a thread toward the ball ahead.
    /// </summary>
    public void UpdateThreads()
    {
        if (Balls.Count < 2)
        {
            return;
        }
        for (int i = Balls.Count - 1; i != 0; i--)
        {
            Balls[i].UpdateThreadByOtherBall(Balls[i - 1]);
        }
    }
    public void Update()
    {
        for (int i = 0; i < Balls.Count; i++)
        {
            Balls[i].Update();
        }
        UpdateThreads();
    }
    /// <summary>
    /// Goes from the tail forward so that each ball copies the cell of the ball ahead before that
    /// cell is overwritten. The tail's old cell is dropped, and the head is left for the caller to
    /// set.
    /// </summary>
    public void UpdateCoords()
    {
        for (int i = Balls.Count - 1; i != 0; i--)
        {
            Balls[i].Coords = Balls[i - 1].Coords;
        }
    }
    private void CenteredPositions()
    {
        foreach (MG4_ball ball in Balls)
        {
            ball.CenteredPositionByCoord();
        }
        UpdateThreads();
    }
    public void CenteredPositionsAndRender()
    {
        CenteredPositions();
        Render();
    }
    /// <summary>
    /// Snaps by the cell under each sprite transform instead of by Coords, and leaves Coords as
    /// they are.
    /// </summary>
    public void CenteredPositionsAndRender_unwindVersion()
    {
        foreach (MG4_ball ball in Balls)
        {
            ball.CenteredPosition();
        }
        UpdateThreads();
        Render();
    }
    /// <summary>
    /// Without withUpdate the balls are not snapped first, and the head's Dir is never changed
    /// here.
    /// </summary>
    public void SetDirections(bool withUpdate = true)
    {
        if (withUpdate)
        {
            CenteredPositions();
        }
        for (int i = 1; i < Balls.Count; i++)
        {
            Balls[i].SetDirection(Balls[i - 1].Position);
        }
    }
    /// <summary>
    /// Clones the tail's sprite and its thread sprite, naming the clone "Ball" plus the new count,
    /// for example "Ball3" when two balls exist. With onEnd the ball becomes the head in the cell
    /// one row index above END_POINT; otherwise it becomes the tail at the start cell.
    /// </summary>
    public void CreateNewBall(bool onEnd = false)
    {
        //create clone(clear) of sprite
        GameObject spObj = Tail.Sp.Clone().gameObject;
        spObj.transform.parent = Tail.Sp.gameObject.transform.parent;
        spObj.name = "Ball" + (Balls.Count + 1);
        //create clone(clear) of sprite in thread
        Sprite spTh = Tail.Sp.GetObject<Sprite>(string.Empty, false).Clone();
        // The MG4_ball constructor looks up its thread under this name.
        spTh.name = "Sprite";
        spTh.transform.parent = spObj.transform;
        MG4_ball newBall = new MG4_ball(spObj.GetComponent<Sprite>());
        if (onEnd)
        {
            AddHead(newBall);
            newBall.Position = MG4_board.GetNearestPos(new Point(MG4_board.END_POINT.x, MG4_board.END_POINT.y - 1));
            newBall.Coords = new Point(MG4_board.END_POINT.x, MG4_board.END_POINT.y - 1);
        }
        else
        {
            AddBall(newBall);
            newBall.Position = MG4_board.GetNearestPos(MiniGame4_snake.START_POIN);
            newBall.Coords = MiniGame4_snake.START_POIN;
        }
        UpdateThreads();
        Render();
        SetDirections(false);
    }
    public void Delete()
    {
        for (int i = 0; i < Balls.Count; i++)
        {
            // The balls named Ball1 and Ball2 keep their scene objects.
            if (Balls[i].Name != "Ball1" && Balls[i].Name != "Ball2")
            {
                UnityEngine.Object.Destroy(Balls[i].Sp.gameObject);
            }
        }
    }
    public void Move(int distance)
    {
        if (distance == 0)
        {
            return;
        }
        // Keeps one call below half a cell: any distance of 45 or more becomes 44.
        if (distance >= MG4_ball.BALL_RADIUS)
        {
            distance = (int)(MG4_ball.BALL_RADIUS - 1);
        }

        IsStoped = false;

        for (int i = 0; i < distance; i++)
        {
            for (int u = 0; u < Balls.Count; u++)
            {
                MG4_ball b = Balls[u];
                b.Move(b.Dir);
                if (b != Head)
                {
                    // Marks the cell under each follower as filled, so the head treats it as
                    // blocked and IsWin counts it.
                    MiniGame4_snake.Board.Matrix[b.GetCoordByCenter().y, b.GetCoordByCenter().x] = 1;
                }
                // Once the tail is above the centre of the cell one row index before the start
                // cell, a new tail is added at the start cell.
                if(Tail.Position.y > MG4_board.GetNearestPos(new Point(MiniGame4_snake.START_POIN.x, MiniGame4_snake.START_POIN.y - 1)).y)
                {
                    CreateNewBall();
                }
                // Because the head is moved first, a blocked head also stops the rest of the balls
                // in this step.
                if (IsStoped)
                {
                    Render();
                    return;
                }
            }

            UpdateThreads();
            RecalcDirections();
        }
        Render();
    }
}
