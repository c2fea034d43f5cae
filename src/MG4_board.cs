/*
 * Holds the level grid and the conversions between board cells and scene positions. Matrix is the
 * live grid that the chain marks with 1 as balls pass, and ConstMatrix is the unchanged layout it
 * is reset from. The static Bounds_, set by Init, fixes where column 0 and the bottom row sit.
 * Winning means every empty cell except END_POINT has been filled.
 */
using UnityEngine;

public class MG4_board
{
    //sizes in map sells
    public const int WIDTH = 11;
    public const int HEIGHT = 8;
    public const int BALL_DEPTH = 900;

    /// <summary>
    /// Set only by Init; every cell conversion in the ball and board code reads it.
    /// </summary>
    public static Rect Bounds_;

    //0 - empty
    //8 - wall
    //9 - outer wall
    public int[,] ConstMatrix = { { 9,9,9,9,9,9,9,9,9,9,9},
                                  { 9,8,8,8,0,8,8,8,8,8,9},
                                  { 9,0,0,0,0,0,0,0,0,0,9},
                                  { 9,0,0,0,8,0,0,0,8,0,9},
                                  { 9,0,0,0,0,0,0,0,0,0,9},
                                  { 9,8,0,0,0,0,0,8,0,0,9},
                                  { 9,8,8,8,0,8,8,8,8,8,9},
                                  { 9,9,9,9,0,9,9,9,9,9,9}};

    /// <summary>
    /// Indexed [row, column], with row 0 at the top as RevertCoordY maps it.
    /// </summary>
    public int[,] Matrix = {
                                  { 9,9,9,9,9,9,9,9,9,9,9},
                                  { 9,8,8,8,0,8,8,8,8,8,9},
                                  { 9,0,0,0,0,0,0,0,0,0,9},
                                  { 9,0,0,0,8,0,0,0,8,0,9},
                                  { 9,0,0,0,0,0,0,0,0,0,9},
                                  { 9,8,0,0,0,0,0,8,0,0,9},
                                  { 9,8,8,8,0,8,8,8,8,8,9},
                                  { 9,9,9,9,0,9,9,9,9,9,9}};

    /// <summary>
    /// Column 4, row 1: the only empty cell in row 1, which IsWin leaves out.
    /// </summary>
    public static readonly Point END_POINT = new Point(4, 1);

    public static void Init()
    {
        BoxCollider col = GameObject.Find("bounds").GetComponent<BoxCollider>();
        // Takes x and y of the collider's world bounds; z is dropped.
        Bounds_ = new Rect(col.bounds.min.x, col.bounds.min.y, col.bounds.size.x, col.bounds.size.y);
    }
    /// <summary>
    /// Flips a row between field order (0 at the bottom) and matrix order (0 at the top): with
    /// HEIGHT 8, 0 becomes 7 and 7 becomes 0.
    /// </summary>
    public static int RevertCoordY(int val)
    {
        return Mathf.Abs(val - HEIGHT + 1);
    }
    /// <summary>
    /// Centre of a cell, truncated to whole units, at ball depth 900. Example: (4,1) flips to field
    /// row 6 and gives (xMin + 405, yMin + 585).
    /// </summary>
    public static Vector3 GetNearestPos(Point coord)
    {
        return new Vector3((int)(coord.x * MG4_ball.BALL_DIAMETER + Bounds_.xMin + MG4_ball.BALL_RADIUS),
                           (int)(RevertCoordY(coord.y) * MG4_ball.BALL_DIAMETER + Bounds_.yMin + MG4_ball.BALL_RADIUS),
                           BALL_DEPTH);
    }
    public bool IsWin()
    {
        for (int y = 0; y < HEIGHT; y++)
        {
            for (int x = 0; x < WIDTH; x++)
            {
                if (Matrix[y, x] == 0 && new Point(x, y) != END_POINT)
                {
                    return false;
                }
            }
        }
        return true;
    }
    public void RefreshMatrix()
    {
        // A fresh copy, so the marks the chain writes never reach ConstMatrix.
        Matrix = (int[,])ConstMatrix.Clone();
    }
    /// <summary>
    /// Counts the empty cells of the layout, which is 35 for the grid above.
    /// </summary>
    public int GetMaxChainSize()
    {
        int res = 0;
        for (int y = 0; y < HEIGHT; y++)
        {
            for (int x = 0; x < WIDTH; x++)
            {
                if (ConstMatrix[y, x] == 0)
                {
                    res++;
                }
            }
        }
        return res;
    }
}
