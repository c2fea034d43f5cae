/// <summary>
/// The cheat console. Instance is the last one made; IngamePanel ignores cheat keys while it is
/// visible.
/// </summary>
public class Console : GameElement
{
	static Console s_instance;

	public static Console Instance
	{
		get { return s_instance; }
	}

	public override void Awake()
	{
		base.Awake();
		s_instance = this;
	}
}
