/// <summary>
/// Another name for the Tool.State values.
/// </summary>
public static class ToolState
{
	public const int TAKEN = Tool.State.TAKEN;
}
