/// <summary>
/// A quest location: a full-screen scene of links, zooms, tools and tasks, all of which Scene
/// provides.
/// </summary>
public class QuestScene : Scene
{
}
