/// <summary>
/// Other names for the GameType values.
/// </summary>
public static class Options
{
	public static class GameTypes
	{
		public const int Casual = GameType.Normal;
	}

	public static class Type
	{
		public const int Expert = GameType.Expert;
	}
}
