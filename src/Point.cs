/// <summary>
/// A cell of an int grid (the snake minigame's board): column x, row y.
/// </summary>
public struct Point
{
	public int x;
	public int y;

	public Point(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	public static bool operator ==(Point a, Point b)
	{
		return a.x == b.x && a.y == b.y;
	}

	public static bool operator !=(Point a, Point b)
	{
		return !(a == b);
	}

	public override bool Equals(object obj)
	{
		return obj is Point && this == (Point)obj;
	}

	public override int GetHashCode()
	{
		return x * 31 + y;
	}
}
