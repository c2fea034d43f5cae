/// <summary>
/// Values of ProfileOptions.gameType (-1 while none is chosen). Normal, the easier mode, offers
/// the tutorial and recharges the hint and the minigame skip at full speed; Expert recharges them
/// at half speed and shows no sparkles.
/// </summary>
public static class GameType
{
	public const int Normal = 0;
	public const int ADVENTURE = Normal;
	public const int Expert = 1;
}
