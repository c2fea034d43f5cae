/// <summary>
/// The bridge location. Only the member that other scenes call is here; the location's own script
/// is not part of this project.
/// </summary>
public class Scene_25_bridge : QuestScene
{
	/// <summary>
	/// Tells the player that the diver can go down; called when the winch wire is mended.
	/// </summary>
	public static void TipReadyToDive()
	{
		Scene.CurrentScene.ShowTip("25_ready_to_dive");
	}
}
