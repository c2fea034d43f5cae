/*
 * Drives a bonus gallery screen. Awake wires the four tab buttons, the menu button and the music
 * panel handlers. It then either unlocks the tabs and shows the music tab, or shows the lock
 * sprites and the extra prompt instead. Tab handlers only write the two state fields and rebuild
 * the window caption, and DoUpdate reconciles them every frame: it hides the old tab and shows the
 * new one, or otherwise calls the current tab's per-frame update. Only the music tab has content
 * logic: four sound panels, each with play, stop and note controls found by child path.
 */
using UnityEngine;

/// <summary>
/// Bonus gallery screen with four content tabs, locked until the save state holds
/// "COLLECTORS_GAME_HAS_COMPLETE", which the bonus chapter's endings set. Tab switches only record
/// the new state; DoUpdate does the hide/show on the next frame.
/// </summary>
public class Extras : Screen
{
	public Button m_menuButton;
	
	public Button m_musicButton;
	public Button m_wallButton;
	public Button m_scrsrvButton;
	public Button m_conceptButton;

	public Button m_extraPlayButton;
	public LocalizedText m_extraText;
	
	public LocalizedText m_winText;
	
	/// <summary>
	/// Index of the visible tab, 0 to 3. It also indexes winTextIDs, so both orders must stay in
	/// step.
	/// </summary>
	private int m_ContentState = 0; // 0 -  music and notes
									// 1 - wallpapers
									// 2 - scrsrv
									// 3 - concept art
									
	private int m_ContentStateOld = 0;
	
	/// <summary>
	/// Caption text IDs per tab, indexed by m_ContentState. Awake reads this array for the first
	/// caption, while the click handlers repeat the same IDs literally.
	/// </summary>
	private string[] winTextIDs = 
	{
		"extra_music",
		"extra_wall",
		"extra_scrsrv",
		"extra_concept",
	};
	
	public override void Awake()
	{
		base.Awake();
		
		// Each tab handler saves the current tab as the old one before overwriting it. Clicking
		// the tab already shown leaves both fields equal, so DoUpdate does no hide or show and
		// only the caption is rebuilt.
		m_musicButton.onMouseClick += delegate( MouseResponder a )
		{				
			m_ContentStateOld = m_ContentState;
			m_ContentState = 0; 
			
			m_winText.TextId = "extra_music";
			m_winText.Build();
		};
		
		
		m_wallButton.onMouseClick += delegate( MouseResponder a )
		{				
			m_ContentStateOld = m_ContentState;
			m_ContentState = 1; 
			m_winText.TextId = "extra_wall";
			m_winText.Build();
		};
	
		m_scrsrvButton.onMouseClick += delegate( MouseResponder a )
		{				
			m_ContentStateOld = m_ContentState;
			m_ContentState = 2; 
			m_winText.TextId = "extra_scrsrv";
			m_winText.Build();
		};
		
		m_conceptButton.onMouseClick += delegate( MouseResponder a )
		{				
			m_ContentStateOld = m_ContentState;
			m_ContentState = 3; 
			m_winText.TextId = "extra_concept";
			m_winText.Build();
		};
		
		m_menuButton.onMouseClick += delegate( MouseResponder a )
		{ 	
			App.LoadScreen( "main_menu" );
    	};

		
		// Called before the lock check, so the music panel handlers are registered whether or not
		// the gallery is unlocked.
		SetupMusicAndNotes();
		 
		if ( GameState.Has ( "COLLECTORS_GAME_HAS_COMPLETE" ) )
		{
			m_extraText.visible = false;
			 
			m_extraPlayButton.Disable(); // Hide ALL text and button ( i,e, ArrowFoward) and locksprites
			m_extraPlayButton.visible = false;
			// Hides sprites lock1 to lock4, one per tab.
			for ( int i = 1; i < 5; i++ )
				this.GetObject<Sprite>("lock" + i, false).visible = false;
			

			m_musicButton.Enable();
			m_musicButton.visible = true;
			m_wallButton.Enable();
			m_wallButton.visible = true;
			m_scrsrvButton.Enable();
			m_scrsrvButton.visible = true;
			m_conceptButton.Enable();
			m_conceptButton.visible = true;
			
			// m_ContentState is still 0 here, so the caption starts as "extra_music", matching the
			// music tab activated next.
			m_winText.TextId = winTextIDs[ m_ContentState ];
			m_winText.Build();
			
			// Only the unlocked branch activates the music tab; the locked branch leaves
			// musicAndNotes as the scene has it.
			ShowMusicAndNotes();
		}
		else
		{
			m_extraText.visible = true;
			m_extraPlayButton.Enable();
			m_extraPlayButton.visible = true;
			for ( int i = 1; i < 5; i++ )
				this.GetObject<Sprite>("lock" + i, false).visible = true;
				
			// With the tab buttons disabled and hidden, no handler can change m_ContentState, so
			// DoUpdate stays on state 0 and only calls UpdateMusicAndNotes.
			m_musicButton.Disable();
			m_musicButton.visible = false;
			m_wallButton.Disable();
			m_wallButton.visible = false;
			m_scrsrvButton.Disable();
			m_scrsrvButton.visible = false;
			m_conceptButton.Disable();
			m_conceptButton.visible = false;
		}
	}
	
	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);
		
		// Example: on the music tab, clicking wallpapers leaves old 0 and new 1. This frame calls
		// HideMusicAndNotes, syncs old to 1 and calls ShowWallpapers, and later frames take the
		// else branch and call UpdateWallpapers.
		if ( m_ContentState != m_ContentStateOld )
		{
			// Hide old screen
			switch ( m_ContentStateOld )
			{
			case 0:
					HideMusicAndNotes();
					break;
			case 1:
					HideWallpapers();
					break;
			case 2:
					HideSCRSRV();
					break;
			case 3:
					HideConceptArt();
					break;
			}
			
			
			// The hide switch must read the old value before this line overwrites it. A state
			// outside 0 to 3 matches no case, so nothing is hidden or shown.
			m_ContentStateOld = m_ContentState; 
		
			// show new screen
			switch ( m_ContentState )
			{
			case 0:
					ShowMusicAndNotes();
					break;
			case 1:
					ShowWallpapers();
					break;
			case 2:
					ShowSCRSRV();
					break;
			case 3:
					ShowConceptArt();
					break;
			}
		}
		else 
		{
			switch ( m_ContentState )
			{
			case 0:
					UpdateMusicAndNotes();
					break;
			case 1:
					UpdateWallpapers();
					break;
			case 2:
					UpdateSCRSRV();
					break;
			case 3:
					UpdateConceptArt();
					break;
			}
		}
	}
	
	
	// ###########################################################################
	// ## EXTRAS : MUSIC AND NOTES
	// ###########################################################################
	void SetupMusicAndNotes () 
	{
		// The handlers capture musicAndNotes and search the path again on every click, so the child
		// hierarchy must keep these names.
		Transform musicAndNotes = transform.FindChild( "musicAndNotes" );

		// Each of the four panels gets the same five handlers. Play starts that panel's track and
		// hides its own play button. Stop calls AudioSystem.StopMusic and shows only that panel's
		// play button again, leaving the other panels' buttons as they were. If a path is missing,
		// FindChild returns null and the chained GetComponent call throws, which ends this method
		// and Awake.
		musicAndNotes.FindChild( "SoundPanel1/buttonPlay" ).GetComponent<Button>().onMouseClick += delegate ( MouseResponder a )
		{				
			AudioSystem.PlayMusic("mayak_killer_1");
			musicAndNotes.FindChild( "SoundPanel1/buttonPlay" ).GetComponent<Button>().visible = false;
		};
		
		
		musicAndNotes.FindChild( "SoundPanel1/buttonStopMusic" ).GetComponent<Button>().onMouseClick += delegate ( MouseResponder a )
		{				
			AudioSystem.StopMusic();
			musicAndNotes.FindChild( "SoundPanel1/buttonPlay" ).GetComponent<Button>().visible = true;
		};
	
		// Clicking the note sprite hides it, and the panel's buttonShowNotes shows it again.
		musicAndNotes.FindChild( "SoundPanel1/note" ).GetComponent<Sprite>().onMouseClick += delegate ( MouseResponder a )
		{				
			musicAndNotes.FindChild( "SoundPanel1/note" ).GetComponent<Sprite>().visible = false;
			
		};
		
		musicAndNotes.FindChild( "SoundPanel1/note/buttonSaveNote" ).GetComponent<Button>().onMouseClick += delegate ( MouseResponder a )
		{				
		};
		
		musicAndNotes.FindChild( "SoundPanel1/buttonShowNotes" ).GetComponent<Button>().onMouseClick += delegate ( MouseResponder a )
		{				
			musicAndNotes.FindChild( "SoundPanel1/note" ).GetComponent<Sprite>().visible = true;
		};



		// Panel 2 repeats panel 1's wiring with its own children and track, as do panels 3 and 4
		// below.
		musicAndNotes.FindChild( "SoundPanel2/buttonPlay" ).GetComponent<Button>().onMouseClick += delegate ( MouseResponder a )
		{				
			AudioSystem.PlayMusic("mayak_killer_2");
			musicAndNotes.FindChild( "SoundPanel2/buttonPlay" ).GetComponent<Button>().visible = false;
		};
		
		
		musicAndNotes.FindChild( "SoundPanel2/buttonStopMusic" ).GetComponent<Button>().onMouseClick += delegate ( MouseResponder a )
		{				
			AudioSystem.StopMusic();
			musicAndNotes.FindChild( "SoundPanel2/buttonPlay" ).GetComponent<Button>().visible = true;
		};
	
		musicAndNotes.FindChild( "SoundPanel2/note" ).GetComponent<Sprite>().onMouseClick += delegate ( MouseResponder a )
		{				
			musicAndNotes.FindChild( "SoundPanel2/note" ).GetComponent<Sprite>().visible = false;
			
		};
		
		musicAndNotes.FindChild( "SoundPanel2/note/buttonSaveNote" ).GetComponent<Button>().onMouseClick += delegate ( MouseResponder a )
		{				
		};
		
		musicAndNotes.FindChild( "SoundPanel2/buttonShowNotes" ).GetComponent<Button>().onMouseClick += delegate ( MouseResponder a )
		{				
			musicAndNotes.FindChild( "SoundPanel2/note" ).GetComponent<Sprite>().visible = true;
		};
		
		
		
		musicAndNotes.FindChild( "SoundPanel3/buttonPlay" ).GetComponent<Button>().onMouseClick += delegate ( MouseResponder a )
		{				
			AudioSystem.PlayMusic("mayak_killer_3");
			musicAndNotes.FindChild( "SoundPanel3/buttonPlay" ).GetComponent<Button>().visible = false;
		};
		
		
		musicAndNotes.FindChild( "SoundPanel3/buttonStopMusic" ).GetComponent<Button>().onMouseClick += delegate ( MouseResponder a )
		{				
			AudioSystem.StopMusic();
			musicAndNotes.FindChild( "SoundPanel3/buttonPlay" ).GetComponent<Button>().visible = true;
		};
	
		musicAndNotes.FindChild( "SoundPanel3/note" ).GetComponent<Sprite>().onMouseClick += delegate ( MouseResponder a )
		{				
			musicAndNotes.FindChild( "SoundPanel3/note" ).GetComponent<Sprite>().visible = false;
			
		};
		
		
		musicAndNotes.FindChild( "SoundPanel3/note/buttonSaveNote" ).GetComponent<Button>().onMouseClick += delegate ( MouseResponder a )
		{				
		};
		
		
		musicAndNotes.FindChild( "SoundPanel3/buttonShowNotes" ).GetComponent<Button>().onMouseClick += delegate ( MouseResponder a )
		{				
			musicAndNotes.FindChild( "SoundPanel3/note" ).GetComponent<Sprite>().visible = true;
		};

		

		musicAndNotes.FindChild( "SoundPanel4/buttonPlay" ).GetComponent<Button>().onMouseClick += delegate ( MouseResponder a )
		{				
			AudioSystem.PlayMusic("mayak_killer_4");
			musicAndNotes.FindChild( "SoundPanel4/buttonPlay" ).GetComponent<Button>().visible = false;
		};
		
		
		musicAndNotes.FindChild( "SoundPanel4/buttonStopMusic" ).GetComponent<Button>().onMouseClick += delegate ( MouseResponder a )
		{				
			AudioSystem.StopMusic();
			musicAndNotes.FindChild( "SoundPanel4/buttonPlay" ).GetComponent<Button>().visible = true;
		};
	
		musicAndNotes.FindChild( "SoundPanel4/note" ).GetComponent<Sprite>().onMouseClick += delegate ( MouseResponder a )
		{				
			musicAndNotes.FindChild( "SoundPanel4/note" ).GetComponent<Sprite>().visible = false;
			
		};
		
		
		musicAndNotes.FindChild( "SoundPanel4/note/buttonSaveNote" ).GetComponent<Button>().onMouseClick += delegate ( MouseResponder a )
		{				
		};
		
		
		musicAndNotes.FindChild( "SoundPanel4/buttonShowNotes" ).GetComponent<Button>().onMouseClick += delegate ( MouseResponder a )
		{				
			musicAndNotes.FindChild( "SoundPanel4/note" ).GetComponent<Sprite>().visible = true;
		};
	}
	
	void ShowMusicAndNotes () 
	{
		// The child is looked up again on each call. The null check lets this run without it,
		// unlike SetupMusicAndNotes.
		Transform musicAndNotes = transform.FindChild( "musicAndNotes" );
		if ( musicAndNotes != null )
		{
			musicAndNotes.gameObject.active = true;
		}
	}
	
	void UpdateMusicAndNotes ()
	{
	}
	
	void HideMusicAndNotes () 
	{
		// Mirrors ShowMusicAndNotes and is called by DoUpdate when leaving state 0.
		Transform musicAndNotes = transform.FindChild( "musicAndNotes" );
		if ( musicAndNotes != null )
		{
			musicAndNotes.gameObject.active = false;
		}
	}
	

	// ###########################################################################
	// ## EXTRAS : WALLPAPERS
	// ###########################################################################

	
	void ShowWallpapers () 
	{
	}
	
	/// <summary>
	/// The three hooks for state 1 have empty bodies, so selecting this tab hides the previous tab
	/// and shows nothing here.
	/// </summary>
	void UpdateWallpapers ()
	{
	}
	
	void HideWallpapers () 
	{
	}
	

	
	
	
	// ###########################################################################
	// ## EXTRAS : SCRSRV
	// ###########################################################################

	
	void ShowSCRSRV () 
	{
	}
	
	/// <summary>
	/// The hooks for state 2 are empty in the same way, so this tab only hides the previous one.
	/// </summary>
	void UpdateSCRSRV ()
	{
	}
	
	void HideSCRSRV () 
	{
	}
	
	
	
	
	// ###########################################################################
	// ## EXTRAS : CONCEPT ART
	// ###########################################################################
	
	void ShowConceptArt () 
	{
	}
	
	/// <summary>
	/// The hooks for state 3 are empty in the same way, so this tab only hides the previous one.
	/// </summary>
	void UpdateConceptArt ()
	{
	}
	
	void HideConceptArt () 
	{
	}
	
	
}
