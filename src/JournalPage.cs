using UnityEngine;

/// <summary>
/// Journal page that keeps a weak reference to the game element of its parent, if it has one.
/// </summary>
public class JournalPage : GameElement 
{
	private void Start()
	{
		Transform parent_ = transform.parent;
		if (parent_ != null)
		{
			GameElement parent_btn = parent_.GetComponent<GameElement>();
			if (parent_btn != null)
			{
				m_parent = new System.WeakReference(parent_btn);
			}
		}
	}
}
