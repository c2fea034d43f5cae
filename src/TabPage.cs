/*
 * Pairs a tab's button with the container it shows; both are set in the inspector and read-only
 * here.
 */
using UnityEngine;

public class TabPage : MonoBehaviourEx
{
	[SerializeField] private Button        m_button = null;
	[SerializeField] private GameContainer m_page = null;

	#region Public properties
	public GameContainer page 
	{ 
		get { return m_page; } 
	}
	
	public Button button 
	{ 
		get { return m_button; } 
	}
	#endregion
}
