/// <summary>
/// The mouse cursors the game shows.
/// </summary>
public static class Cursor
{
	public enum Type
	{
		None = 0,
		Default = 1,
		Hand = 2,
		HandAnimated = 3,
		Zoom = 4,
		MoveUp = 5,
		MoveDown = 6,
		MoveLeft = 7,
		MoveRight = 8,
		MoveLeftUp = 9,
		MoveRightUp = 10,
		MoveRightDown = 11
	}
}
