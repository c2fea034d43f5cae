using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The screens shown one over another; only the top one is played. Destroyed screens (those of a
/// level that has been replaced) drop out by themselves.
/// </summary>
public class ScreenStack
{
	private const float c_removeDelay = 0.5f;

	private List<Screen> m_screens = new List<Screen>();

	public Screen Top()
	{
		m_screens.RemoveAll(s => s == null);
		return m_screens.Count > 0 ? m_screens[m_screens.Count - 1] : null;
	}

	/// <summary>
	/// The screen below resigns the top, and stops updating when the new one freezes the stack.
	/// </summary>
	public void Push(Screen screen)
	{
		Screen below = Top();
		m_screens.Add(screen);
		screen.stack = this;
		if (below != null)
		{
			if (screen.freezesStackOnPush)
			{
				below.Freeze();
			}
			below.OnResignTop();
		}
		screen.FadeIn();
	}

	/// <summary>
	/// Takes the screen off, fades it out and removes it; the one below becomes the top again.
	/// </summary>
	public void Pop(Screen screen)
	{
		bool wasTop = Top() == screen;
		if (!m_screens.Remove(screen))
		{
			return;
		}
		screen.stack = null;
		screen.FadeOut();
		screen.OnLeave();
		screen.AddTimer(c_removeDelay, (t) => { Object.Destroy(screen.gameObject); });

		Screen top = Top();
		if (wasTop && top != null)
		{
			top.UnFreeze();
			top.OnBecameTop();
		}
	}

	/// <summary>
	/// Closes the screens over the one of that name and says whether it is on the stack.
	/// </summary>
	public bool PopTo(string name)
	{
		Screen screen = m_screens.Find(s => s != null && s.name == name);
		if (screen == null)
		{
			return false;
		}
		while (Top() != screen)
		{
			Pop(Top());
		}
		return true;
	}

	/// <summary>
	/// Forgets every screen, e.g. before a new level replaces them.
	/// </summary>
	public void Clear()
	{
		List<Screen> screens = new List<Screen>(m_screens);
		m_screens.Clear();
		foreach (Screen screen in screens)
		{
			if (screen != null)
			{
				screen.stack = null;
				screen.OnLeave();
			}
		}
	}
}
