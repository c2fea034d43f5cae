using UnityEngine;

/// <summary>
/// A level or an overlay on top of one. It pushes itself on the App's screen stack when it starts,
/// and plays its sounds through the AudioHost on its own object, so they end with it.
/// </summary>
public class Screen : GameElement
{
	protected ScreenStack m_screenStack;
	protected GameElement m_inputBlocker;
	protected AudioItem m_internoise;

	private AudioHost m_audioHost;

	public override void Awake()
	{
		base.Awake();
		m_audioHost = gameObject.AddComponent<AudioHost>();

		// A transparent plane in front of everything, shown to swallow the mouse while the screen
		// must not be played (e.g. while the next level loads).
		GameObject blocker = new GameObject("__input_blocker");
		blocker.transform.parent = transform;
		ColorPlane plane = blocker.AddComponent<ColorPlane>();
		plane.hotSpot = new Vector2(App.ScreenWidth / 2, App.ScreenHeight / 2);
		plane.Init(new Vector2(App.ScreenWidth, App.ScreenHeight));
		blocker.transform.position = new Vector3(App.ScreenWidth / 2, App.ScreenHeight / 2, -9900f);
		plane.opacity = 0;
		plane.Hide();
		m_inputBlocker = plane;
	}

	public virtual void Start()
	{
		App.screenStack.Push(this);
		NotificationCenter.Post("ScreenStarted", this);
	}

	/// <summary>
	/// Set by the stack that holds this screen.
	/// </summary>
	public ScreenStack stack
	{
		get { return m_screenStack; }
		set { m_screenStack = value; }
	}

	public virtual void FadeIn()
	{
		FadeIn(1f);
	}

	public virtual void FadeOut()
	{
		FadeOut(opacity);
	}

	/// <summary>
	/// Another screen has been pushed over this one.
	/// </summary>
	public virtual void OnResignTop()
	{
	}

	/// <summary>
	/// The screen over this one has been popped.
	/// </summary>
	public virtual void OnBecameTop()
	{
	}

	/// <summary>
	/// This screen has been taken off the stack.
	/// </summary>
	public virtual void OnLeave()
	{
	}

	/// <summary>
	/// Whether the screen below stops updating while this one is on top.
	/// </summary>
	public virtual bool freezesStackOnPush
	{
		get { return true; }
	}

	public AudioHost audioHost
	{
		get { return m_audioHost; }
	}

	public AudioItem PlaySound(string name, bool loop = false)
	{
		return m_audioHost.PlaySound(name, loop);
	}

	public void PlaySoundMultiShot(string name)
	{
		m_audioHost.PlaySoundMultiShot(name);
	}

	public void StopSound(string name)
	{
		m_audioHost.StopSound(name);
	}

	public void ContinueSound(string name)
	{
		m_audioHost.ContinueSound(name);
	}

	public void PlayVoice(string name)
	{
		m_audioHost.PlayVoice(name);
	}

	public void PlayInternoise(string name)
	{
		m_internoise = m_audioHost.PlayInternoise(name);
	}
}
