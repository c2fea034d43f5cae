using UnityEngine;

/// <summary>
/// A location where a puzzle is played. MinigamePanel (skip and help) takes the inventory's place
/// while it is on; the child "portal_back" leads back to m_returnLocationID.
/// </summary>
public class MinigameScene : Scene
{
	/// <summary>
	/// The location that the back portal, OnComplete and OnSkip return to.
	/// </summary>
	protected string m_returnLocationID;
	protected ActiveZone m_returnPortal;
	protected bool m_victorious;

	/// <summary>
	/// Whether what the puzzle needs is in place, kept in the profile so that the parent location's
	/// hints know it.
	/// </summary>
	public bool readyToPlay
	{
		get { return GetReadyToPlayState(name); }
		set { GameState.Set(name + "_ready_to_play", value); }
	}

	public static bool GetReadyToPlayState(string levelID)
	{
		return (bool)GameState.Get(levelID + "_ready_to_play", false);
	}

	public override void Awake()
	{
		base.Awake();

		m_returnPortal = GetObject<ActiveZone>("portal_back");
		if (m_returnPortal != null)
		{
			m_returnPortal.cursor = Cursor.Type.MoveDown;
			m_returnPortal.onMouseClick += OnReturnPortalClick;
		}
	}

	public override void Start()
	{
		base.Start();

		MinigamePanel.Show();
		InventoryPanel.Hide();
	}

	private void OnReturnPortalClick(MouseResponder portal)
	{
		// As with every portal, a click while a tool is held only drops the tool.
		if (InventoryPanel.instance != null && InventoryPanel.instance.DropActiveTool(true)) return;
		ReturnToParentLocation();
	}

	/// <summary>
	/// The puzzle is won; subclasses play their ending and then call OnComplete.
	/// </summary>
	protected virtual void Victory()
	{
		m_victorious = true;
	}

	protected virtual void ReturnToParentLocation()
	{
		App.LoadLevel(m_returnLocationID);
	}

	/// <summary>
	/// Records the puzzle as solved ("&lt;scene&gt;_complete", read by the parent location) and
	/// goes back there.
	/// </summary>
	public virtual void OnComplete()
	{
		m_complete = true;
		GameState.Set(name + "_complete", true);
		ReturnToParentLocation();
	}

	/// <summary>
	/// The skip button (MinigamePanel) counts the puzzle as solved.
	/// </summary>
	public override void OnSkip()
	{
		OnComplete();
	}
}
