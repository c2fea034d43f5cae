/*
 * On Start, keeps a weak reference in m_parent to the GameElement on its parent transform, if
 * there is one.
 */
using UnityEngine;

public class JournalPage : GameElement 
{
	private void Start()
	{
		Transform parentTransform = transform.parent;
		if (parentTransform != null)
		{
			GameElement parentElement = parentTransform.GetComponent<GameElement>();
			if (parentElement != null)
			{
				m_parent = new System.WeakReference(parentElement);
			}
		}
	}
}
