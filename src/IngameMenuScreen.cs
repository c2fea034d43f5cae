/*
 * Pause menu over gameplay. Start freezes IngamePanel and clears the cursor override, Close
 * restores the saved override and pops the screen, and OnLeave unfreezes the panel. Options and
 * Help load further screens on top, while exiting to the main menu first asks through a yes/no
 * dialog.
 */
using UnityEngine;

public class IngameMenuScreen : Screen
{
	public ColorPlane m_fade;
	public Button	  m_btnContinue;
	public Button	  m_btnOptions;
	public Button	  m_btnHelp;
	public Button	  m_btnMainMenu;
	
	/// <summary>
	/// Nullable because the override saved in Start may itself be null.
	/// </summary>
	Cursor.Type? m_prevCursorOverride;
	
	public override void Awake()
	{
	    base.Awake();
		
		m_btnContinue.onMouseClick  += Close;
		m_btnMainMenu.onMouseClick  += OnExitToMainMenu;
		m_btnOptions.onMouseClick   += OnOptionsButton;
		m_btnHelp.onMouseClick      += OnHelpButton;
	}

    public override void Start()
    {
        base.Start();

        z = -7000;
		
		m_prevCursorOverride = App.overridenCursor;
		App.OverrideCursor(null);
		
		if( IngamePanel.instance != null )
			IngamePanel.instance.Freeze();
    }

    public void Close( MouseResponder closeZone  )
	{
		if( m_screenStack != null )
		{
			// Disabling every control first keeps further clicks from reaching the menu while it
			// leaves.
			DisableAll();
			m_screenStack.Pop( this );
			App.OverrideCursor(m_prevCursorOverride);
		}
	}
	
	public override void OnLeave()
	{
		if( IngamePanel.instance != null )
			IngamePanel.instance.UnFreeze();
		
		base.OnLeave();
	}

	public override void OnResignTop()
	{
		FadeOut();
		base.OnResignTop();
	}
	
	public override void OnBecameTop()
	{
		FadeIn();
		base.OnBecameTop();
	}

	void DisableAll()
	{
		m_btnContinue.Disable();
		m_btnOptions .Disable();
		m_btnHelp    .Disable();
		m_btnMainMenu.Disable();
		m_fade		 .ignoreMouse = true;
	}

	void OnExitToMainMenu( MouseResponder button )
	{
        RequestDialog<bool>.DoShow("yesno_dialog", delegate(RequestDialog<bool> dialog)
		{
			// Only a yes answer loads the main menu; no leaves the menu open.
			if( dialog.result )
				App.LoadLevel( "main_menu" );
        }, Localization.GetString("want_to_exit_to_mainmenu"));
	}

	void OnOptionsButton(MouseResponder button)
	{
		App.LoadScreen("options");
	}
	
	void OnHelpButton(MouseResponder button)
	{
		App.LoadScreen("help");
	}

	public override void DoUpdate( float timeDelta )
	{
		base.DoUpdate( timeDelta );
		
		// esc
		if( Input.GetKeyDown(KeyCode.Escape) )
		{
			ScreenStack stack = m_screenStack;
			// Escape only closes the menu while it is top, so it stays open while an options or
			// help screen sits above it.
			if( stack != null && stack.Top() == this )
			{
				Close( null );
			}
		}
	}

	// static
    public static void DoShow()
	{
		App.LoadScreen("ingame_menu");
	}
}
