/*
 * Manages a set of TabPage children, showing one page at a time and tracking its index, -1 when
 * none is selected. Start collects the pages, hides each, wires its button to ShowTab and
 * activates the first instantly. ShowTab cross-fades through ShowTabImp, while ActivateTab swaps
 * pages without animation; both skip the already selected index and report the new page through
 * onSelecting.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TabControll : MonoBehaviourEx
{
    #region fields
    protected List<TabPage> m_pages;
	[SerializeField]
	protected int m_selectedTabIndex = -1;
	#endregion
	
	#region public members
	public Action<TabPage> onSelecting = null;

	public int SelectedIndex 
	{
		get { return m_selectedTabIndex; }
	}

	public TabPage SelectedTab
	{
		get { return m_selectedTabIndex != -1 ? m_pages[m_selectedTabIndex] : null; }
	}
	
	public int TabCount
	{
		get { return m_pages.Count; }
	}
	#endregion
	
	#region unity messages
	private void Start()
	{
		// The list exists only after Start, so AddTabPage and the other methods assume it has run.
		m_pages = this.GetObjects<TabPage>(false);
		
		foreach (TabPage page in m_pages)
		{
			InitTabPage(page);
		}

		if (m_pages.Count > 0) 
		{
			ActivateTab(m_pages[0]);
		}
	}
	#endregion

    #region methods
    private void InitTabPage(TabPage tabPage)
	{
		tabPage.page.Hide ();
		tabPage.button.onMouseClick += (MouseResponder responder) => 
		{
			ShowTab(tabPage);
		};
	}
	
	public void AddTabPage(TabPage tabPage)
	{
		InitTabPage(tabPage);
		m_pages.Add(tabPage);
	}
	
	public TabPage GetTabPage(int index)
	{
		return m_pages[index];
	}

	public TabPage GetTabPage(TabPage tabPage)
	{
		return m_pages[m_pages.IndexOf(tabPage)];
	}
	
	public TabPage GetTabPage(string tabPageName)
	{
		return m_pages.Find((TabPage tab) => {return tab.name == tabPageName;});
	}
	
	/// <summary>
	/// The selection keeps to its page; removing the selected page leaves none selected.
	/// </summary>
	public void RemoveAt(int index)
	{
		m_pages.RemoveAt(index);
		// With four pages and page 2 selected, removing page 0 moves the selection to index 1;
		// removing page 3 leaves it at 2.
		if (index < m_selectedTabIndex)
			m_selectedTabIndex--;
		else if (index == m_selectedTabIndex)
			m_selectedTabIndex = -1;
	}
	
	public void Remove(TabPage tabPage)
	{
		int index = m_pages.IndexOf(tabPage);
		if (index != -1)
			RemoveAt(index);
	}
	
	public void Remove(string tabPageName)
	{
		Remove(m_pages.Find((TabPage tab) => {return tab.name == tabPageName;}));
	}

	public int IndexOf(TabPage page)
	{
		return m_pages.IndexOf(page);
	}
	
	public void ShowTab(int index)
	{
		if (m_selectedTabIndex == index) 
		{
			return;
		}

		// ShowTabImp runs before the index is updated, since it reads the old index to fade that
		// page out.
		ShowTabImp(index);
		m_selectedTabIndex = index;

		if (onSelecting != null)
			onSelecting(m_pages[index]);
	}
	
	public void ShowTab(TabPage tabPage)
	{
		ShowTab(m_pages.IndexOf(tabPage));
    }
    
	public void ShowTab(string tabPageName)
	{
		// FindIndex gives -1 when no tab has that name.
		ShowTab(m_pages.FindIndex((TabPage tab) => {return tab.name == tabPageName;}));
	}

    /// <summary>
	/// Activates the tab - show it without animation
    /// </summary>
	public void ActivateTab(int index)
	{
		if (m_selectedTabIndex == index) 
		{
			return;
		}
		
		if (m_selectedTabIndex != -1)
        {
		    m_pages[m_selectedTabIndex].page.Hide();
        }
		
		// Opacity is set to full since no fade runs here to raise it.
		m_pages[index].page.opacity = 1f;
		m_pages[index].page.Show();
		m_selectedTabIndex = index;

		if (onSelecting != null)
			onSelecting(m_pages[index]);	
	}
	
	public void ActivateTab(TabPage tabPage)
	{
		ActivateTab(m_pages.IndexOf(tabPage));
	}
	
	public void ActivateTab(string tabPageName)
	{
		ActivateTab(m_pages.FindIndex((TabPage tab) => {return tab.name == tabPageName;}));
	}

    protected virtual void ShowTabImp(int index)
	{
		if (m_selectedTabIndex != -1)
        {
			m_pages[m_selectedTabIndex].page.FadeOut(1f);
			// The outgoing page stops taking mouse input while it fades.
			m_pages[m_selectedTabIndex].page.ignoreMouse = true;
		}
		
		m_pages[index].page.Show ();
		m_pages[index].page.FadeIn (1f);
	}

	#endregion
}
