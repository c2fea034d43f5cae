/*
 * Runs the sliding-tile minigame on top of MG2_Board. Start gathers the 6x6 stone sprites, and the
 * drag area from the "bound" collider. Each DoUpdate finds the sprite under the cursor and starts
 * a hold on press. Once the cursor moves, it picks a drag axis, slides that row or column, and
 * asks the board to wrap the line when it crosses an edge. Releasing the button or leaving the
 * area calls Unbind, which snaps the line home, lights one lamp per solved column and completes
 * the game once the board is solved.
 */
using UnityEngine;

public class Scene_107_mg_octopus : MinigameScene
{
    public enum Side
    {
        Right,
        Left,
        Up,
        Down,
        None
    }

    private const int WIDTH = 6;
    private const int HEIGHT = 6;

    [SerializeField] private Sprite[] m_lamps;

    private MG2_Board mBoard;
    private MG2_Board.Point mBindCoords;
    /// <summary>
    /// A 1 anywhere in a row or column stops MoveHorizontally or MoveVertically from moving that
    /// line.
    /// </summary>
    private int[,] mBlocks = new int[WIDTH,HEIGHT];
    private bool mIsBeginHold;
    private bool mIsMovingNow;

    private const float mMaxMouseStep = 150f;

    private Rect mBound;

    private MG2_Board.Direction mMoseDirection = MG2_Board.Direction.None;
    private Vector3 mOldMousePose = Vector3.zero;

    private Vector3 mStartMousePos = Vector3.zero;

    public override void Awake()
    {
        base.Awake();

        m_returnLocationID = "107_corridor";
    }

    public override void Start()
    {
        base.Start();
        var sprs = new Sprite[WIDTH, HEIGHT];
        for (var i = 0; i < WIDTH; i++)
        for (var j = 0; j < HEIGHT; j++)
            sprs[i, j] = Scene.CurrentScene.GetObject<Sprite>("sp_Stone" + i + "_" + j);

        mBoard = new MG2_Board(sprs);

        var collider = GameObject.Find("bound").GetComponent<BoxCollider>();
        mBound = new Rect(collider.bounds.min.x, collider.bounds.min.y, collider.bounds.size.x, collider.bounds.size.y);
    }

    /// <summary>
    /// Swaps the two sprites' world positions, then swaps the two references.
    /// </summary>
    private void Swap(ref MG2_Board.Cell cell1, ref MG2_Board.Cell cell2)
    {
        var tmp = cell1.Sp.transform.position;
        cell1.Sp.transform.position = cell2.Sp.transform.position;
        cell2.Sp.transform.position = tmp;

        var cellTmp = cell1;
        cell1 = cell2;
        cell2 = cellTmp;
    }

    /// <summary>
    /// Casts a ray from the cursor along +z against the sprite's MeshCollider, up to 1500 units,
    /// and passes the hit's texture coordinate and alphaFactor to AlphaTest. Returns false if there
    /// is no collider or no hit.
    /// </summary>
    private bool AlphaCast(Sprite castSprite, float alphaFactor = 0.3f)
    {
        var mesh = castSprite.GetComponent<MeshCollider>();
        if (mesh != null)
        {
            RaycastHit raycastHit;
            var ray = new Ray(App.mousePosition, new Vector3(0, 0, 1));
            if (mesh.Raycast(ray, out raycastHit, 1500f))
                return castSprite.AlphaTest(raycastHit.textureCoord, alphaFactor);
        }
        return false;
    }

    /// <summary>
    /// Returns the first sprite hit, scanning column by column, with its slot in p. If the cursor
    /// is outside mBound or nothing is hit, p is (-1, -1) and the result is null.
    /// </summary>
    private Sprite GetCastSp(out MG2_Board.Point p)
    {
        for (var xi = 0; xi < WIDTH; xi++)
        for (var yi = 0; yi < HEIGHT; yi++)
            if (mBound.Contains(App.mousePosition))
                if (mBoard.GetSprite(xi, yi) != null)
                    if (AlphaCast(mBoard.GetSprite(xi, yi)))
                    {
                        p.x = xi;
                        p.y = yi;
                        return mBoard.GetSprite(xi, yi);
                    }

        p.x = -1;
        p.y = -1;
        return null;
    }

    private void BindSprite(Sprite sp)
    {
        mBoard.BindSprite = sp;
    }

    /// <summary>
    /// Snapping runs only if a row or column was actually moved; the board picks the line from
    /// CurrCoord.
    /// </summary>
    private void UnbindSprite()
    {
        if (mIsMovingNow)
        {
            if (mMoseDirection == MG2_Board.Direction.Left || mMoseDirection == MG2_Board.Direction.Right)
                mBoard.SetDefaultHor(mMoseDirection);
            else
                mBoard.SetDefaultVer(mMoseDirection);
        }
        mIsMovingNow = false;
        mBoard.BindSprite = null;
    }

    /// <summary>
    /// Draws the whole row y at each cell's StartPos minus the total drag since the press, not the
    /// drag since the last frame, which is why wrapped cells carry offset StartPos values. Null
    /// slots are skipped.
    /// </summary>
    private void MoveHorizontally(int x, int y)
    {
        for (var a = 0; a < WIDTH; a++)
        {
            if (mBlocks[a, y] == 1)
                return;
        }

        PlaySound("CE/107/mg_move_ver");
        for (var x1 = 0; x1 < WIDTH; x1++)
        {
            if (mBoard.GetSprite(x1, y) != null)
                mBoard.GetSprite(x1, y).transform.localPosition = new Vector3(
                    mBoard.Cells[x1, y].StartPos.x - GetDeltaHorizontally(), mBoard.Cells[x1, y].StartPos.y,
                    mBoard.Cells[x1, y].StartPos.z);
        }
            

        mIsMovingNow = true;
    }

    private void MoveVertically(int x, int y)
    {
        for (var a = 0; a < HEIGHT; a++)
        {
            if (mBlocks[x, a] == 1)
                return;
        }

        PlaySound("CE/107/mg_move_ver");
        for (var y1 = 0; y1 < HEIGHT; y1++)
            mBoard.GetSprite(x, y1).transform.localPosition = new Vector3(mBoard.Cells[x, y1].StartPos.x,
                mBoard.Cells[x, y1].StartPos.y - GetDeltaVertically(), mBoard.Cells[x, y1].StartPos.z);

        mIsMovingNow = true;
    }

    private float GetDeltaHorizontally()
    {
        return mStartMousePos.x - App.mousePosition.x;
    }

    private float GetDeltaVertically()
    {
        return mStartMousePos.y - App.mousePosition.y;
    }

    /// <summary>
    /// Uses the absolute distance from the press on each axis. Under 5 on both axes gives None;
    /// otherwise the larger axis decides. From (100, 100) to (108, 103), deltaX 8 beats 3 and x
    /// grew, so the result is Right. Equal distances give None.
    /// </summary>
    private MG2_Board.Direction GetMouseDirection() 
    {
        var min = Mathf.Min(mStartMousePos.x, App.mousePosition.x);
        var max = Mathf.Max(mStartMousePos.x, App.mousePosition.x);
        var deltaX = max - min;

        min = Mathf.Min(mStartMousePos.y, App.mousePosition.y);
        max = Mathf.Max(mStartMousePos.y, App.mousePosition.y);
        var deltaY = max - min;

        if (deltaY < 5 && deltaX < 5)
            return MG2_Board.Direction.None;

        if (deltaX > deltaY)
        {
            if (mStartMousePos.x > App.mousePosition.x)
                return MG2_Board.Direction.Left;
            return MG2_Board.Direction.Right;
        }
        if (deltaX < deltaY)
        {
            if (mStartMousePos.y > App.mousePosition.y)
                return MG2_Board.Direction.Down;
            return MG2_Board.Direction.Up;
        }

        return MG2_Board.Direction.None;
    }

    /// <summary>
    /// Keeps the chosen axis but flips the sign from frame-to-frame motion, so reversing a right
    /// drag turns it Left; no motion keeps the direction. The first call after binding only records
    /// the position, with Vector3.zero meaning unset.
    /// </summary>
    private void SetMouseDirectionRuntime()
    {
        if (mBoard.BindSprite == null) return;

        if (mOldMousePose == Vector3.zero)
        {
            mOldMousePose = App.mousePosition;
            return;
        }

        if (mMoseDirection == MG2_Board.Direction.Left || mMoseDirection == MG2_Board.Direction.Right)
        {
            if ((App.mousePosition.x - mOldMousePose.x > 0) && (mMoseDirection == MG2_Board.Direction.Left))
                mMoseDirection = MG2_Board.Direction.Right;
            else if ((App.mousePosition.x - mOldMousePose.x < 0) && (mMoseDirection == MG2_Board.Direction.Right))
                mMoseDirection = MG2_Board.Direction.Left;
        }
        else if (mMoseDirection == MG2_Board.Direction.Up || mMoseDirection == MG2_Board.Direction.Down)
        {
            if ((App.mousePosition.y - mOldMousePose.y > 0) && (mMoseDirection == MG2_Board.Direction.Down))
                mMoseDirection = MG2_Board.Direction.Up;
            else if ((App.mousePosition.y - mOldMousePose.y < 0) && (mMoseDirection == MG2_Board.Direction.Up))
                mMoseDirection = MG2_Board.Direction.Down;
        }

        mOldMousePose = App.mousePosition;
    }

    /// <summary>
    /// Runs on release or when the cursor leaves mBound. Lamp i is shown only while Matrix column i
    /// matches the solution, so m_lamps needs SIZE entries.
    /// </summary>
    private void Unbind()
    {
        mIsBeginHold = false;
        UnbindSprite();
        mMoseDirection = MG2_Board.Direction.None;
        mOldMousePose = Vector3.zero;
        for (var i = 0; i < MG2_Board.SIZE; i++)
        { 
            if (mBoard.IsWinColumn(i))
                m_lamps[i].opacity = 1;
	        else {
				m_lamps[i].opacity = 0;
	        }
        }

        if (IsWin()) OnComplete();
    }

    /// <summary>
    /// Logs Matrix, one row per line.
    /// </summary>
    private void ShowDbInfo()
    {
        var matrix = string.Empty;
        for (var i = 0; i < MG2_Board.SIZE; i++)
        {
            var str = string.Empty;
            for (var j = 0; j < MG2_Board.SIZE; j++)
                str += mBoard.Matrix[i, j] + " ";

            matrix += str + "\n";
        }

        Debug.Log(matrix);
    }

    public override void DoUpdate(float dt)
    {
        base.DoUpdate(dt);

        if (m_complete) return;

        MG2_Board.Point p;
        var sp = GetCastSp(out p);
        // sp is recomputed every frame, so a press only counts when it lands over a sprite, and
        // the pressed slot becomes the board's CurrCoord.
        if (Input.GetMouseButtonDown(0) && sp != null)
        {
            mBindCoords = p;
            mBoard.CurrCoord.x = p.x;
            mBoard.CurrCoord.y = p.y;
            mStartMousePos = App.mousePosition;
            mIsBeginHold = true;
        }

        // The axis is fixed once the cursor is 5 units from the press while still over a sprite,
        // and that hovered sprite is bound.
        if (mIsBeginHold && sp != null)
        {
            var dir = GetMouseDirection();
            if (dir != MG2_Board.Direction.None)
            {
                BindSprite(sp);
                mMoseDirection = dir;
                mIsBeginHold = false;
            }
        }

        if (mMoseDirection != MG2_Board.Direction.None)
        {
            // Leaving the drag area ends the drag at once, as a release would.
            if (!mBound.Contains(App.mousePosition))
            {
                Unbind();
                return;
            }
            SetMouseDirectionRuntime();

            if (mMoseDirection == MG2_Board.Direction.Left || mMoseDirection == MG2_Board.Direction.Right)
            {
                MoveHorizontally(mBindCoords.x, mBindCoords.y);

                if (mBoard.IsBoundOut() == MG2_Board.Direction.Right && mMoseDirection == MG2_Board.Direction.Right)
                    mBoard.MoveLastCellHor();
                else if (mBoard.IsBoundOut() == MG2_Board.Direction.Left && mMoseDirection == MG2_Board.Direction.Left)
                    mBoard.MoveFirsCellHor();
            }
            else
            {
                // Vertical wraps are tested before the column is redrawn, so they use last frame's
                // positions; horizontal wraps are tested after the row is redrawn.
                if (mBoard.IsBoundOut() == MG2_Board.Direction.Up && mMoseDirection == MG2_Board.Direction.Up)
                    mBoard.MoveFirstCellVer();
                else if (mBoard.IsBoundOut() == MG2_Board.Direction.Down && mMoseDirection == MG2_Board.Direction.Down)
                    mBoard.MoveLastCellVer();

                MoveVertically(mBindCoords.x, mBindCoords.y);
            }
        }

        // Also runs for clicks that never bound a direction, which still refreshes the lamps and
        // the win check.
        if (Input.GetMouseButtonUp(0)) Unbind();
    }

    private bool IsWin()
    {
        return mBoard.IsWin();
    }
}
