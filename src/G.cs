/// <summary>
/// Screen sizes: the game's 1024x768 space and the 640x480 area in its middle that zoom scenes
/// show.
/// </summary>
public static class G
{
	public const int ScreenWidth = 1024;
	public const int ScreenHeight = 768;

	public static readonly int EffectiveScreenWidth = 640;
	public static readonly int EffectiveScreenHeight = 480;

	public static readonly float MinScreenX = (ScreenWidth - EffectiveScreenWidth) / 2;
	public static readonly float MinScreenY = (ScreenHeight - EffectiveScreenHeight) / 2;
	public static readonly float MaxScreenX = MinScreenX + EffectiveScreenWidth;
	public static readonly float MaxScreenY = MinScreenY + EffectiveScreenHeight;
}
