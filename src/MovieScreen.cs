/*
 * Plays a video sprite as a screen and ends it through a duration timer or a skip button. It hides
 * the mouse cursor after half a second without movement and shows timed subtitles read from a text
 * asset. Awake wires up both finish paths and starts the video, and FinishMovie runs the finish
 * callback once however many paths fire. LoadSubtitles fills a dictionary ordered by subtitle
 * index. A stored enumerator then steps through it as DoUpdate adds up elapsed time, and each
 * block's text appears on a TextMesh between its start and end times.
 */
using System;
using System.IO;
using System.Collections.Generic;


using UnityEngine;

public class MovieScreen : Screen
{
	[SerializeField]
	protected Sprite m_video;

	private SortedDictionary<int, MovieSubtitle> m_subtitles;
	/// <summary>
	/// Kept across updates so that each subtitle shown advances it by one. LoadSubtitles must run
	/// first.
	/// </summary>
	private SortedDictionary<int, MovieSubtitle>.Enumerator m_subtitlesEnumerator;
	private MovieSubtitle m_currentSubtitle = null;
	private MovieSubtitle m_nextSubtitle = null;
	private TextMesh m_subtitleTextObject;
	protected Font m_subtitleFont;
	protected Vector3 m_subtitleTextPos = new Vector3(G.ScreenWidth / 2, 50f, -250f);
	private float m_subtitleFontSize = 20f;
	/// <summary>
	/// Seconds of DoUpdate time since the screen was created, not read from the video, so subtitle
	/// timing follows the update clock.
	/// </summary>
	private float m_currentTime = 0;
	protected bool m_autohideCursor = true;
	
	private bool m_finishing = false;
	protected Action m_onFinish;
	private Timer m_cursorHideTimer;
	protected float m_duration;
	protected Button m_skipButton;
	void OnAwake()
	{
		m_subtitleFont = Resources.Load("gui/font/maiandra") as Font;
		// Replaces the field's initial 20. The value is read when the subtitle text object is
		// created.
		m_subtitleFontSize = 9f;
		m_skipButton = Button.Create("button_skip", null, Resources.Load("gui/common/button_skip") as Texture, transform);
		m_skipButton.transform.localPosition = new Vector3(975f, 736f, -400f);
	}
	public override void Awake()
	{   
		base.Awake();
		// m_duration must be set before Awake runs for the timer to be added. Zero or less means
		// the movie never finishes on its own.
		if (m_duration > 0)
		{
			AddTimer(m_duration, (Timer timer) => { FinishMovie(); } );
		}
		OnAwake();
		if (m_skipButton != null)
		{
			m_skipButton.onMouseClick += FinishMovie;
			// Shows the cursor while the pointer is over the skip button. The hide timer also
			// refuses to hide it there.
			m_skipButton.onMouseEnter += (MouseResponder a) =>
			{
				if (m_autohideCursor)
				{
					App.OverrideCursor(null);
				}
			};
		}
		if (m_autohideCursor)
		{
			App.OverrideCursor(Cursor.Type.None);
		}
		if (m_video != null)
		{
            m_video.ignoreMouse = true;
            m_video.StopVideo();
			m_video.PlayVideo(false);
		}
		else
		{
			LOG.Log("MovieScreen::Awake : video sprite not assigned.");
		}

	}
	/// <summary>
	/// m_finishing makes this run only once. The duration timer and the skip button can both call
	/// it, and later calls return at once. The flag also stops the cursor-hide timer from hiding
	/// the cursor.
	/// </summary>
	protected void FinishMovie(MouseResponder trigger = null)
	{
		if (m_finishing)
		{
			return;
		}
		if (m_video != null)
		{
			m_video.PauseVideo();
		}
		m_finishing = true;
		if (m_onFinish != null)
		{
			m_onFinish();
		}
	}
	
	public override void MouseMoved(Vector2 mp)
	{
		base.MouseMoved(mp);
		AutohideCursor();
	}
	
	public override void MouseEntered(Vector2 mp)
	{
		base.MouseEntered(mp);
		AutohideCursor();	
	}
	
	/// <summary>
	/// Each mouse move shows the cursor and the skip button, then arms or re-arms a 0.5-second
	/// timer. When the mouse stays still that long, the cursor is hidden unless the movie is
	/// finishing or the pointer is over the skip button. Unity's object test treats a destroyed
	/// timer like null, so a new timer is added in that case.
	/// </summary>
	void AutohideCursor()
	{
		if (m_autohideCursor)
		{
			App.OverrideCursor(null);
			m_skipButton.Show();
			if (!m_cursorHideTimer)
			{
				m_cursorHideTimer = gameObject.AddComponent<Timer>();
				m_cursorHideTimer.Init(0.5f, (Timer timer) =>
				{
					if (m_finishing || (m_skipButton != null && m_skipButton.mouseOver))
					{
						return;
					}
					m_cursorHideTimer = null;
					App.OverrideCursor(Cursor.Type.None);                
				}, false);
			}
			else
			{
				// Pushes the pending hide back to a full half second.
				m_cursorHideTimer.timeToFire = 0.5f;
			}
		}
	}
	
	protected void LoadSubtitles(string fileName)
	{
		// Reloading clears the previous set so that entries from an earlier file do not remain.
		if (m_subtitles == null)
		{
			m_subtitles = new SortedDictionary<int, MovieSubtitle>();
		}
		else
		{
			m_subtitles.Clear();
		}
    	// The asset is looked up under the localization root directory.
    	if (ParseSubtitles(Resources.Load(Localization.rootDirectory + "/" + fileName) as TextAsset))
		{
    	    CreateSubtitleTextObject();
    	    m_subtitlesEnumerator = m_subtitles.GetEnumerator();		    
		}
    	else
    	{
    	    Debug.Log("cannot parse subtitles : " + fileName);
    	    // On failure the enumerator is disposed; with no subtitles read, no first subtitle is
    	    // taken below.
    	    m_subtitlesEnumerator.Dispose();
    	}
    	// ParseSubtitles uses m_currentSubtitle as the block being filled, so both pointers are
    	// reset here before playback.
    	m_currentSubtitle = null;       
    	m_nextSubtitle = null;
    	if (m_subtitles.Count > 0 && m_subtitlesEnumerator.MoveNext())
    	{
    	    m_nextSubtitle = m_subtitlesEnumerator.Current.Value;
    	}
	}				

	bool ParseSubtitles(TextAsset subtitles)
	{
		if (subtitles == null)
		{
			return false;
		}
    	MemoryStream stream = new MemoryStream(subtitles.bytes);
    	StreamReader textStream = new StreamReader(stream);        
    	string lineString = string.Empty;
    	bool expectIndex = true;
    	while ((lineString = textStream.ReadLine()) != null)
    	{
    	    if (expectIndex && lineString.Length > 0)
    	    {
    	        // Blocks are an index line, a time line, text lines, then a blank line; blank lines
    	        // before an index are skipped, and a non-numeric index line throws.
    	        int i = int.Parse(lineString);
    	        expectIndex = false;        
    	        MovieSubtitle subtitle = new MovieSubtitle();
    	        m_currentSubtitle = subtitle;                
    	        lineString = textStream.ReadLine();
    	        if (lineString != null)
    	        {
    	            ParseSubtitleTime(lineString, out subtitle.startTime, out subtitle.endTime);
    	        }
    	        // Entries are keyed by index, so playback order follows the index numbers, not the
    	        // start times. A repeated index makes Add throw ArgumentException.
    	        m_subtitles.Add(i, subtitle);
    	    }
        	else if (lineString == string.Empty || lineString.Length == 0)
        	{
        	    // A blank line ends the block, so the next non-empty line is read as an index.
        	    expectIndex = true;
        	}
        	else
        	{
        	    // Text lines join with newlines. For example, the lines Hello and World become
        	    // Hello\nWorld.
        	    if (m_currentSubtitle.text.Length > 0)
        	    {
        	        m_currentSubtitle.text += "\n";
        	    }
        	    m_currentSubtitle.text += lineString;
        	}     
    	} 
    	textStream.Close();
    	stream.Close();
		return true;
	}

	/// <summary>
	/// Reads fixed character offsets from a line such as 00:01:02,500 --&gt; 00:01:05,250. Hours
	/// sit at offset 0, minutes at 3, seconds at 6 and milliseconds at 9, and the end time starts
	/// at 17. That example gives a start of 60 + 2 + 0.5 = 62.5 seconds and an end of 65.25
	/// seconds. A shorter or differently spaced line makes Substring or int.Parse throw.
	/// </summary>
	void ParseSubtitleTime(string time, out float start, out float end)
	{
    	start = -1;        
    	end = -1;
    	//parse movie start 
    	int hours = int.Parse(time.Substring(0, 2));
    	int minutes = int.Parse(time.Substring(3, 2));
    	int seconds = int.Parse(time.Substring(6, 2));
    	int milis = int.Parse(time.Substring(9, 3));        
    	start = hours * 3600f + minutes * 60f + seconds + milis / 1000.0f;                
    	//parse movie end
    	hours = int.Parse(time.Substring(17, 2));
    	minutes = int.Parse(time.Substring(20, 2));
    	seconds = int.Parse(time.Substring(23, 2));
    	milis = int.Parse(time.Substring(26, 3));        
    	end = hours * 3600f + minutes * 60f + seconds + milis / 1000.0f;
	}				

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);
		UpdateSubtitles(timeDelta);
	}
	void UpdateSubtitles(float timeDelta)
	{
    	m_currentTime += timeDelta;
    	// Hiding runs before showing, so one block can end and the next begin in the same update.
    	// At most one new block starts per update.
    	if (m_currentSubtitle != null && m_currentTime >= m_currentSubtitle.endTime)
    	{
    	    m_subtitleTextObject.renderer.enabled = false;
    	    m_currentSubtitle = null;
    	}
    	if (m_nextSubtitle != null && m_currentTime >= m_nextSubtitle.startTime)
    	{
    	    m_subtitleTextObject.renderer.enabled = true;
    	    m_subtitleTextObject.text = m_nextSubtitle.text;
    	    m_subtitleTextObject.AlignWords(App.ScreenWidth-100);
    	    m_currentSubtitle = m_nextSubtitle;
    	    // Becomes null once the enumerator runs out, which stops further subtitles.
    	    m_nextSubtitle = (m_subtitlesEnumerator.MoveNext()) ? m_subtitlesEnumerator.Current.Value : null;
    	}
	}
	void CreateSubtitleTextObject()
	{
    	// The text object is created once and reused on later loads.
    	if (m_subtitleTextObject == null)
    	{
    	    GameObject gameObject = new GameObject();
    	    gameObject.name = "Subtitle text";
    	    m_subtitleTextObject = gameObject.AddComponent<TextMesh>();
    	    m_subtitleTextObject.transform.parent = transform;
    	    // Set after parenting, so this is a world position.
    	    m_subtitleTextObject.transform.position = m_subtitleTextPos;
    	    MeshRenderer meshRenderer = gameObject.AddComponent<MeshRenderer>();
    	    meshRenderer.castShadows = false;
    	    meshRenderer.receiveShadows = false;
    	    if (m_subtitleFont != null)
    	    {
    	        m_subtitleTextObject.font = m_subtitleFont;
    	    }
    	    // The renderer is given the font's own material so that the TextMesh glyphs draw.
    	    meshRenderer.material = m_subtitleTextObject.font.material;
    	    m_subtitleTextObject.characterSize = m_subtitleFontSize;
    	    m_subtitleTextObject.anchor = TextAnchor.MiddleCenter;
    	    m_subtitleTextObject.alignment = TextAlignment.Center;                
    	}    
	}
	public override void  FadeOut()
	{	
		base.FadeOut();
		if (m_subtitleTextObject != null)
		{			
            // The subtitle text fades along with the screen, over a quarter second.
            m_subtitleTextObject.FadeOutOldWay(0.25f);
		}
	}					
}
