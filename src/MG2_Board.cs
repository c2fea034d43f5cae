/*
 * Keeps the state of a sliding-tile puzzle. Matrix holds a 4x4 grid of tile numbers, and a 6x6
 * grid of sprite Cells draws it, with the outer ring of Cells holding wrap-around copies, so
 * sprite index i maps to Matrix index i - 1. While the caller drags a row or column, IsBoundOut
 * reports when the line has slid past an edge, and a Move...Cell method rotates Matrix and Cells
 * together by one. On release, SetDefaultHor or SetDefaultVer keeps or reverses the last rotation
 * and returns every sprite to OriginalPos. CurrCoord must hold the dragged sprite's slot before
 * any of these calls.
 */
using UnityEngine;

public class MG2_Board
{
    public struct Point
    {
        public int x;
        public int y;

        public Point(int aX, int aY)
        {
            x = aX;
            y = aY;
        }
    }

    public enum Direction
    {
        Left,
        Right,
        Up,
        Down,
        None
    }

    public class Cell
    {
        public Vector3 StartPos;
        public Sprite Sp;
        public int x;
        public int y;

        public Cell(Sprite sp, int aX, int aY)
        {
            Sp = sp;
            x = aX;
            y = aY;
            if (sp != null)
                StartPos = sp.transform.localPosition;
        }

        public void SetCoord(int aX, int aY)
        {
            x = aX;
            y = aY;
        }
    }

    /// <summary>
    /// SIZE is the logical grid edge; WIDTH and HEIGHT add one ring slot on each side.
    /// </summary>
    public const int SIZE = 4;
    private const int WIDTH = 6;
    private const int HEIGHT = 6;
    private const float m_compensation = 0f;

    /// <summary>
    /// Wrap counters start at 1. Each wrap raises one counter of its pair and lowers the other, and
    /// the counter sets how many tile widths away a wrapped cell is placed.
    /// </summary>
    private int mDownWraps = 1;

    private float mDownEdge;

    private int mLeftWraps = 1;

    private float mLeftEdge;

    private int mRightWraps = 1;

    private float mRightEdge;

    private int mUpWraps = 1;

    private float mUpEdge;
    public Sprite BindSprite;

    public Cell[,] Cells = new Cell[WIDTH, HEIGHT];

    public Point CurrCoord;

    public int[,] Matrix = {
        {1, 14, 9, 15},
        {10, 3, 2, 16},
        {6, 8, 7, 13},
        {4, 5, 12, 11}
    };

    /// <summary>
    /// Home local position of each sprite slot, fixed at construction.
    /// </summary>
    private Vector3[,] OriginalPos = new Vector3[WIDTH, HEIGHT];

    /// <summary>
    /// Solved layout: column c holds 4c + 1 to 4c + 4 from top to bottom.
    /// </summary>
    public int[,] WinMatrix = {
        {1, 5, 9, 13},
        {2, 6, 10, 14},
        {3, 7, 11, 15},
        {4, 8, 12, 16}
    };

    /// <summary>
    /// A null sprite leaves its slot null. The sprites at [5,1], [0,1], [1,0] and [1,5] must exist,
    /// because the four edge values are read from them.
    /// </summary>
    public MG2_Board(Sprite[,] sprites)
    {
        for (int i = 0; i < WIDTH; i++)
        for (int j = 0; j < HEIGHT; j++)
        {
            if (sprites[i, j] != null)
            {
                Cells[i, j] = new Cell(sprites[i, j], i, j);
                OriginalPos[i, j] = sprites[i, j].transform.localPosition;
            }
        }

        mRightEdge = sprites[5, 1].transform.localPosition.x;
        mLeftEdge = sprites[0, 1].transform.localPosition.x;
        mUpEdge = sprites[1, 0].transform.localPosition.y;
        mDownEdge = sprites[1, 5].transform.localPosition.y;
    }

    public static bool HasWrapped = false;

    /// <summary>
    /// Scans column by column and returns x as the Matrix column and y as the row of the first
    /// match. With no match it returns (0, 0).
    /// </summary>
    public Point GetPointOfMatrix(int value)
    {
        for (int i = 0; i < SIZE; i++)
        for (int j = 0; j < SIZE; j++)
            if (Matrix[j, i] == value)
                return new Point(i, j);

        return new Point();
    }

    public bool IsWin()
    {
        for (int i = 0; i < SIZE; i++)
        for (int j = 0; j < SIZE; j++)
            if (Matrix[i, j] != WinMatrix[i, j])
                return false;
        return true;
    }

    public bool IsWinColumn(int index)
    {
        for (int i = 0; i < SIZE; i++)
            if (Matrix[i, index] != WinMatrix[i, index])
                return false;

        return true;
    }

    public Sprite GetSprite(int x, int y)
    {
        if (Cells[x, y] == null) return null;
        return Cells[x, y].Sp;
    }

    /// <summary>
    /// If Cells[1] lies more than half a tile width from home, the row is rotated opposite to dir,
    /// which undoes the rotation a wrap in dir makes. Example with tiles 100 apart: a rightward
    /// wrap fires at a 16 unit drag. A release at 30 leaves Cells[1] 70 from home, so the wrap is
    /// undone. A release at 80 leaves it 20 away, so the wrap is kept.
    /// </summary>
    public void SetDefaultHor(Direction dir)
    {
        mRightWraps = 1;
        mLeftWraps = 1;
        if (Mathf.Abs(Cells[1, CurrCoord.y].Sp.transform.localPosition.x - OriginalPos[1, CurrCoord.y].x) >
            Cells[1, 1].Sp.width / 2f)
            if (dir == Direction.Right)
            {
                MoveMatrixHor(CurrCoord.y - 1, false);
                var tmp = Cells[0, CurrCoord.y];
                for (var i = 0; i < 5; i++) Cells[i, CurrCoord.y] = Cells[i + 1, CurrCoord.y];

                Cells[5, CurrCoord.y] = tmp;
            }
            else if (dir == Direction.Left)
            {
                MoveMatrixHor(CurrCoord.y - 1, true);
                var tmp = Cells[5, CurrCoord.y];
                for (var i = 5; i > 0; i--) Cells[i, CurrCoord.y] = Cells[i - 1, CurrCoord.y];

                Cells[0, CurrCoord.y] = tmp;
            }

        // All six sprites of the row must exist. Cells more than 200 units off jump straight home,
        // and nearer ones are moved back by a LocalPositionChanger. Coordinates and StartPos are
        // reset so the next drag starts from home.
        for (var i = 0; i < WIDTH; i++)
        {
            if (Mathf.Abs(Cells[i, CurrCoord.y].Sp.transform.localPosition.x - OriginalPos[i, CurrCoord.y].x) > 200)
                Cells[i, CurrCoord.y].Sp.transform.localPosition = OriginalPos[i, CurrCoord.y];
            else
                Cells[i, CurrCoord.y].Sp.gameObject.AddComponent<LocalPositionChanger>().Change(
                    Cells[i, CurrCoord.y].Sp.transform.localPosition, OriginalPos[i, CurrCoord.y], 0, 0.1f,
                    ChangeType.StartToEnd);
            Cells[i, CurrCoord.y].SetCoord(i, CurrCoord.y);
            Cells[i, CurrCoord.y].StartPos = OriginalPos[i, CurrCoord.y];
        }
    }

    /// <summary>
    /// Same as SetDefaultHor for column CurrCoord.x, measured against half the tile height. Up
    /// rotates the Matrix column forward and Down rotates it backward, the opposite of the wraps
    /// for those directions.
    /// </summary>
    public void SetDefaultVer(Direction dir)
    {
        mDownWraps = 1;
        mUpWraps = 1;
        if (Mathf.Abs(Cells[CurrCoord.x, 1].Sp.transform.localPosition.y - OriginalPos[CurrCoord.x, 1].y) >
            Cells[1, 1].Sp.height / 2f)
            if (dir == Direction.Up)
            {
                MoveMatrixVer(CurrCoord.x - 1, true);
                var tmp = Cells[CurrCoord.x, 5];
                for (var i = 5; i > 0; i--) Cells[CurrCoord.x, i] = Cells[CurrCoord.x, i - 1];

                Cells[CurrCoord.x, 0] = tmp;
            }
            else if (dir == Direction.Down)
            {
                MoveMatrixVer(CurrCoord.x - 1, false);
                var tmp = Cells[CurrCoord.x, 0];
                for (var i = 0; i < 5; i++) Cells[CurrCoord.x, i] = Cells[CurrCoord.x, i + 1];

                Cells[CurrCoord.x, 5] = tmp;
            }

        for (var i = 0; i < HEIGHT; i++)
        {
            if (Mathf.Abs(Cells[CurrCoord.x, i].Sp.transform.localPosition.y - OriginalPos[CurrCoord.x, i].y) > 200)
                Cells[CurrCoord.x, i].Sp.transform.localPosition = OriginalPos[CurrCoord.x, i];
            else
                Cells[CurrCoord.x, i].Sp.gameObject.AddComponent<LocalPositionChanger>().Change(
                    Cells[CurrCoord.x, i].Sp.transform.localPosition, OriginalPos[CurrCoord.x, i], 0, 0.1f,
                    ChangeType.StartToEnd);
            Cells[CurrCoord.x, i].SetCoord(CurrCoord.x, i);
            Cells[CurrCoord.x, i].StartPos = OriginalPos[CurrCoord.x, i];
        }
    }

    /// <summary>
    /// Tests horizontal drift before vertical, allowing 15 units of slack past the ring's home
    /// edge. The caller also compares the result with its own drag direction.
    /// </summary>
    public Direction IsBoundOut()
    {
        if (Cells[0, CurrCoord.y].Sp.transform.localPosition.x - mLeftEdge > 15)
            return Direction.Right;
        if (mRightEdge - Cells[5, CurrCoord.y].Sp.transform.localPosition.x > 15)
            return Direction.Left;
        if (Cells[CurrCoord.x, 5].Sp.transform.localPosition.y - mDownEdge > 15)
            return Direction.Up;
        if (mUpEdge - Cells[CurrCoord.x, 0].Sp.transform.localPosition.y > 15)
            return Direction.Down;

        return Direction.None;
    }

    /// <summary>
    /// Rotates Matrix row y, which must be 0..3. Forward moves the last entry to the front, so {1,
    /// 14, 9, 15} becomes {15, 1, 14, 9}; backward does the reverse.
    /// </summary>
    private void MoveMatrixHor(int y, bool isForward)
    {
        if (isForward)
        {
            var tmp = Matrix[y, 3];
            for (var x = 3; x > 0; x--) Matrix[y, x] = Matrix[y, x - 1];

            Matrix[y, 0] = tmp;
        }
        else
        {
            var tmp = Matrix[y, 0];
            for (var x = 0; x < 3; x++) Matrix[y, x] = Matrix[y, x + 1];

            Matrix[y, 3] = tmp;
        }
    }

    /// <summary>
    /// Rotates Matrix column x. Forward moves the bottom entry to the top, so {1, 10, 6, 4} becomes
    /// {4, 1, 10, 6}.
    /// </summary>
    private void MoveMatrixVer(int x, bool isForward)
    {
        if (isForward)
        {
            var tmp = Matrix[3, x];
            for (var y = 3; y > 0; y--) Matrix[y, x] = Matrix[y - 1, x];

            Matrix[0, x] = tmp;
        }
        else
        {
            var tmp = Matrix[0, x];
            for (var y = 0; y < 3; y++) Matrix[y, x] = Matrix[y + 1, x];

            Matrix[3, x] = tmp;
        }
    }

    /// <summary>
    /// Wrap for a rightward drag. The left ring sprite takes the texture of Cells[4] and shifts
    /// into slot 1, and the old right ring cell becomes slot 0 with StartPos mRightWraps widths
    /// left of home. The caller draws sprites at StartPos offset by the whole drag, so the first
    /// wrap puts this cell one width left, and the second wrap fires once the drag passes one width
    /// plus 15.
    /// </summary>
    public void MoveLastCellHor()
    {
        MoveMatrixHor(CurrCoord.y - 1, true);

        var tmp = Cells[5, CurrCoord.y];
        var lastTexture = Cells[4, CurrCoord.y].Sp.texture;
        Cells[0, CurrCoord.y].Sp.texture = lastTexture;
        for (var i = 5; i > 0; i--) Cells[i, CurrCoord.y] = Cells[i - 1, CurrCoord.y];
        Cells[0, CurrCoord.y] = tmp;
        Cells[0, CurrCoord.y].StartPos = new Vector3(OriginalPos[0, CurrCoord.y].x - Cells[1, 1].Sp.width * mRightWraps,
            OriginalPos[0, CurrCoord.y].y, OriginalPos[0, CurrCoord.y].z);
        // The wrap counters track how many wraps happened in each direction during this drag
        // and are reset to 1 on release.
        mRightWraps++;
        mLeftWraps--;
        HasWrapped = true;
    }

    /// <summary>
    /// Mirror of MoveLastCellHor for a leftward drag. The right ring sprite shows the texture of
    /// Cells[1], and the old left ring cell becomes slot 5, placed mLeftWraps widths right of home.
    /// </summary>
    public void MoveFirsCellHor()
    {
        MoveMatrixHor(CurrCoord.y - 1, false);

        var tmp = Cells[0, CurrCoord.y];
        var lastTexture = Cells[1, CurrCoord.y].Sp.texture;
        Cells[5, CurrCoord.y].Sp.texture = lastTexture;
        for (var i = 0; i < 5; i++) Cells[i, CurrCoord.y] = Cells[i + 1, CurrCoord.y];
        Cells[5, CurrCoord.y] = tmp;
        Cells[5, CurrCoord.y].StartPos = new Vector3(OriginalPos[5, CurrCoord.y].x + Cells[1, 1].Sp.width * mLeftWraps,
            OriginalPos[0, CurrCoord.y].y, OriginalPos[0, CurrCoord.y].z);

        mLeftWraps++;
        mRightWraps--;
        HasWrapped = true;
    }

    /// <summary>
    /// Wrap for a downward drag. The top ring sprite shows the texture of Cells[x, 4], and the old
    /// bottom ring cell becomes slot 0, placed mUpWraps widths above home.
    /// </summary>
    public void MoveLastCellVer()
    {
        MoveMatrixVer(CurrCoord.x - 1, true);

        var tmp = Cells[CurrCoord.x, 5];
        var lastTexture = Cells[CurrCoord.x, 4].Sp.texture;
        Cells[CurrCoord.x, 0].Sp.texture = lastTexture;
        for (var i = 5; i > 0; i--) Cells[CurrCoord.x, i] = Cells[CurrCoord.x, i - 1];
        Cells[CurrCoord.x, 0] = tmp;
        Cells[CurrCoord.x, 0].StartPos = new Vector3(OriginalPos[CurrCoord.x, 0].x,
            OriginalPos[CurrCoord.x, 0].y + Cells[1, 1].Sp.width * mUpWraps, OriginalPos[CurrCoord.x, 0].z);

        mUpWraps++;
        mDownWraps--;
        HasWrapped = true;
    }

    /// <summary>
    /// Wrap for an upward drag. The old top ring cell becomes slot 5, placed mDownWraps widths
    /// below home, and the bottom ring sprite shows the texture of Cells[x, 1].
    /// </summary>
    public void MoveFirstCellVer()
    {
        MoveMatrixVer(CurrCoord.x - 1, false);

        var tmp = Cells[CurrCoord.x, 0];
        var lastTexture = Cells[CurrCoord.x, 1].Sp.texture;
        Cells[CurrCoord.x, 5].Sp.texture = lastTexture;
        for (var i = 0; i < 5; i++) Cells[CurrCoord.x, i] = Cells[CurrCoord.x, i + 1];
        Cells[CurrCoord.x, 5] = tmp;
        Cells[CurrCoord.x, 5].StartPos = new Vector3(OriginalPos[CurrCoord.x, 0].x,
            OriginalPos[CurrCoord.x, 5].y - Cells[1, 1].Sp.width * mDownWraps, OriginalPos[CurrCoord.x, 0].z);

        mDownWraps++;
        mUpWraps--;
        HasWrapped = true;
    }
}
