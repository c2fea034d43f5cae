/*
 * Keeps a journal made of an ordered list of story page resource names with a page cursor, a list
 * of goal text ids, and a separate list of goal ids that were crossed out. ShowPage builds the
 * visible page under a parent object. For the story tab it instantiates the current story prefab.
 * For the goals tab it lays out each live goal as localized text in columns, with a dot beside
 * each. HidePage destroys that page. AddPage, GoalsAdd and GoalsRemove change the lists, while
 * Next, Prev and GoToPage move the cursor. Save writes everything as comma-joined attributes of
 * one Journal element, and Load rebuilds it.
 */
using System.Collections.Generic;
using System.Xml;
using System;
using UnityEngine;

public class Journal
{
	public enum TabType { Goals = 0, Story = 1 }
	
	private TabType m_CurrentTab;
	/// <summary>
	/// Index into m_Pages of the story page ShowPage draws; Next, Prev, GoToPage and RemovePage
	/// keep it within 0..Count-1 whenever the list is not empty.
	/// </summary>
	private int m_CurrentPage;
	/// <summary>
	/// The one page built by the last ShowPage call. A destroyed Unity object compares equal to
	/// null, so after DestroyImmediate the null checks treat it as gone even though the field is
	/// not cleared.
	/// </summary>
	private GameObject m_CurrentPageObject;
	private List<string> m_Pages = new List<string>();
	/// <summary>
	/// Goal ids in the order they were added. Removed ids stay in this list and are only filtered
	/// out when the page is drawn, so GoalsCount includes them.
	/// </summary>
	private List<string> m_GoalsPageComponents = new List<string>();
	/// <summary>
	/// Only Clear and Load empty this list, and GoalsAdd refuses any id in it, so a removed goal
	/// cannot come back.
	/// </summary>
	private List<string> m_GoalsPageRemovedComponents = new List<string>();
	/// <summary>
	/// Set when a new story page is added and restored by Load; Clear leaves it as it is.
	/// </summary>
	public bool NowNews = false;
	
	/// <summary>
	/// Raised during goals layout each time the goals run below the bottom limit and layout
	/// restarts at the top of the second column.
	/// </summary>
	public static event Action OnGoalsPage;
	
	public TabType CurrentTab
    {
    	get
    	{
    		return m_CurrentTab;
    	}
    	set
    	{
    		m_CurrentTab = value;
    	}
    }
	
	public int CurrentPage
    {
    	get
    	{
    		return m_CurrentPage;
    	}
    }
	
	public int PagesCount
    {
    	get
    	{
    		return m_Pages.Count;
    	}
    }
	
	public int GoalsCount
    {
    	get
    	{
    		return m_GoalsPageComponents.Count;
    	}
    }
	
	/// <summary>
	/// Destroying the previous page first means at most one page object exists at a time.
	/// </summary>
	public void ShowPage(TabType tab, GameObject parent_)
	{
		if (m_CurrentPageObject != null)
		{
			GameObject.DestroyImmediate(m_CurrentPageObject);
		}
		
		if (tab == TabType.Story)
		{
			// With no story pages, the old page is already destroyed and nothing replaces it.
			if (m_Pages.Count < 1)
			{
				LOG.Log("No pages found in Journal " + tab.ToString());
				return;
			}
			
			string path = m_Pages[m_CurrentPage];
			m_CurrentPageObject = (GameObject)GameObject.Instantiate(Resources.Load("journal/" + path));
			
		}
		else
		{
			m_CurrentPageObject = (GameObject)GameObject.Instantiate(Resources.Load("journal/goals"));
			Font font = (Font)Resources.Load("gui/font/segoepr");
			List<GameObject> textLocalizedTextObjs = new List<GameObject>();
			// Only goals that are not removed and whose localized text could be created get an
			// object, so the layout indices below count created objects only.
			foreach (string textLocalizedText in m_GoalsPageComponents) 
			{
				if (!m_GoalsPageRemovedComponents.Contains(textLocalizedText))
				{
				  LocalizedText text = LocalizedText.Create(textLocalizedText, "journal");
					if (text != null) 
					{
						TextMesh textMesh = text.GetComponent<TextMesh> ();
						textMesh.font = font;
						textMesh.lineSpacing = 0.8f;
						textMesh.renderer.sharedMaterial = (Material)Resources.Load ("gui/font/Materials/goals_font_material");
						text.transform.parent = m_CurrentPageObject.transform;
						text.transform.localScale = new Vector3 (6f, 6f, 1f);
						textMesh.AlignWords (337f);
						textLocalizedTextObjs.Add(text.gameObject);
					}
				}
			}		
			
			// Goals stack downward from (130, 680). Each goal after the first moves down by the
			// previous goal's rendered height plus 15. For example, a first goal 40 units tall
			// puts the second at 680 - 55 = 625. Once y falls below 200, the goal moves to x = 638
			// and back to y = 680.
			int textIndex = 0;
			float goalX = 130f;
			float goalY = 680f;

			foreach(GameObject textGameObject in textLocalizedTextObjs)
			{
				if (textIndex > 0) 
				{
					goalY -= textLocalizedTextObjs [textIndex - 1].renderer.bounds.size.y + 15f;

					if (goalY < 200f) 
					{
						goalX = 638f;
						goalY = 680f;
						
						if (OnGoalsPage != null)
						{
							OnGoalsPage.Invoke();
						}
					}

				}
				textGameObject.transform.position = new Vector3 (goalX, goalY, -1f);
				// The dot sits 15 units left of and 24 below its goal and is parented to the page,
				// so it goes away with the page.
				Sprite point = Sprite.Create("Point", ShaderHelper.Find("Sprites/Normal"), (Texture)Resources.Load("journal/Textures/dot"));
				point.gameObject.transform.parent = m_CurrentPageObject.transform;
				point.gameObject.transform.position = new Vector3 (goalX - 15f, goalY - 24f, -1f);
				textIndex++;
			}
		}
		
		if (m_CurrentPageObject != null)
		{
			// create journal page inside parent object
			m_CurrentPageObject.transform.parent = parent_.transform;
			// Keeps the page's x and y but puts it one unit below the parent's z.
			m_CurrentPageObject.transform.position = new Vector3(m_CurrentPageObject.transform.position.x, m_CurrentPageObject.transform.position.y, parent_.transform.position.z - 1);
		}
	}
	
	public void HidePage()
	{
		if (m_CurrentPageObject != null)
		{
			GameObject.DestroyImmediate(m_CurrentPageObject);
		}
		
		// Lets assets that were loaded for the destroyed page be released once nothing else
		// references them.
		Resources.UnloadUnusedAssets();
	}
	
	public void AddPage(string pageName)
	{
		// A name already present is ignored, with no notification and no change to NowNews.
		if (m_Pages.Contains(pageName))
		{
			return;
		}
		
		m_Pages.Add(pageName);
		NotificationCenter.Post("JournalAddPage", this);
		NowNews = true;
	}
	
	public void RemovePage(string pageName)
	{
		if (!m_Pages.Contains(pageName))
		{
			return;
		}
		
		m_Pages.Remove(pageName);
		// Pulls the cursor back when it points past the new end. For example, viewing index 2 of 3
		// pages and removing one moves it to 1. A cursor at 0 is left alone.
		if (m_CurrentPage > 0 && m_CurrentPage >= m_Pages.Count)
		{
			m_CurrentPage = m_Pages.Count - 1;
		}
	}
	
	public void GoalsAdd(string textId)
	{
		// An id is added once at most, and never after it has been removed.
		if (!m_GoalsPageComponents.Contains(textId) && !m_GoalsPageRemovedComponents.Contains(textId))
		{
			m_GoalsPageComponents.Add(textId);
		}
	}
	
	/// <summary>
	/// The id may be marked even if it was never added, which also blocks a later GoalsAdd of it.
	/// </summary>
	public void GoalsRemove(string textId)
	{
		if (!m_GoalsPageRemovedComponents.Contains(textId))
		{
			m_GoalsPageRemovedComponents.Add(textId);
		}
	}
	
	public bool IsGoalRemoved(string textId)
	{
		return m_GoalsPageRemovedComponents.Contains(textId);
	}
	
	/// <summary>
	/// On the last page, or with no pages, the cursor is put back and false is returned.
	/// </summary>
	public bool Next()
	{
		m_CurrentPage++;
		if (m_CurrentPage > m_Pages.Count - 1)
		{
			m_CurrentPage--;
			return false;
		}
		
		return true;
	}
	
	public bool Prev()
	{
		m_CurrentPage--;
		if (m_CurrentPage < 0)
		{
			m_CurrentPage = 0;
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Linear search that returns -1 when the name is absent.
	/// </summary>
	public int GetPageIndex(string pageName)
	{
		int i = 0;
		foreach (var item in m_Pages) 
		{
			if (item == pageName)
			{
				return i;
			}
			
			i++;
		}
		
		return -1;
	}
	
	public bool GoToPage(int index)
	{
		// Every index is rejected when there are no pages.
		if (index < 0 || index > m_Pages.Count - 1)
		{
			return false;
		}
		
		m_CurrentPage = index;
		return true;
	}
	
	/// <summary>
	/// Nothing is written while the journal holds no story page, goal or removed goal.
	/// </summary>
	public void Save(XmlWriter writer)
	{
		if (m_Pages.Count < 1 && m_GoalsPageComponents.Count < 1 && m_GoalsPageRemovedComponents.Count < 1) 
		{
			return;	
		}
		
		// The list attributes are comma-joined and left out when empty. Ids must therefore not
		// contain commas, because Load splits on them.
		writer.WriteStartElement("Journal");
		
		writer.WriteAttributeString("CurrentStoryPage", m_CurrentPage.ToString());
		writer.WriteAttributeString("NowNews", NowNews.ToString());
		
		string stringToWrite = string.Empty;
		for (int elem = 0;elem < m_Pages.Count; elem++)
		{
			stringToWrite = stringToWrite + m_Pages[elem] + ",";
		}
		
		if (stringToWrite != string.Empty)
		{
			stringToWrite = stringToWrite.Substring(0, stringToWrite.Length - 1);
			writer.WriteAttributeString("StoryPages", stringToWrite); 
		}
				
		stringToWrite = string.Empty;
		for (int elem = 0;elem < m_GoalsPageComponents.Count; elem++)
		{
			stringToWrite = stringToWrite + m_GoalsPageComponents[elem] + ",";
		}
		
		if (stringToWrite != string.Empty)
		{
			stringToWrite = stringToWrite.Substring(0, stringToWrite.Length - 1);
			writer.WriteAttributeString("Goals", stringToWrite); 
		}
		
		stringToWrite = string.Empty;
		for (int elem = 0; elem < m_GoalsPageRemovedComponents.Count; elem++)
		{
			stringToWrite = stringToWrite + m_GoalsPageRemovedComponents[elem] + ",";
		}
		
		if (stringToWrite != string.Empty)
		{
			stringToWrite = stringToWrite.Substring(0, stringToWrite.Length - 1);
			writer.WriteAttributeString("GoalsRemoved", stringToWrite); 
		}
		
		writer.WriteEndElement();
	}
	
	/// <summary>
	/// Resets the lists, the cursor and the tab; NowNews and any page on screen are not touched.
	/// </summary>
	public void Clear()
	{
		m_Pages.Clear();
		m_GoalsPageComponents.Clear();
		m_GoalsPageRemovedComponents.Clear();
		m_CurrentTab = TabType.Story;
		m_CurrentPage = 0;
	}
	
	public void Load(XmlNode node)
	{		
		XmlNode journalNode = node.SelectSingleNode("Journal");
		
		// Clearing first means a node with no Journal child, which is what Save produces for an
		// empty journal, loads as an empty journal.
		Clear();
		
		if (journalNode != null)
		{
			m_CurrentPage = XMLTools.GetAttributeInt(journalNode, "CurrentStoryPage", 0);
			NowNews = XMLTools.GetAttributeBool(journalNode, "NowNews", false);
			
			string strPages = XMLTools.GetAttributeString(journalNode, "StoryPages");
			
			if (strPages != string.Empty)
			{
				string[] pages = strPages.Split(',');
				
				foreach(var page in pages)
				{
					if (!m_Pages.Contains(page))
					{
						m_Pages.Add(page);
					}
				}
			}
			
			// Removed goals are read before Goals, so an id listed in both stays out of
			// m_GoalsPageComponents, the same rule GoalsAdd keeps.
			strPages = XMLTools.GetAttributeString(journalNode, "GoalsRemoved");
			
			if (strPages != string.Empty)
			{
				string[] pages = strPages.Split(',');
				
				foreach(var page in pages)
				{
					if (!m_GoalsPageRemovedComponents.Contains(page))
					{
						m_GoalsPageRemovedComponents.Add(page);
					}
				}
			}
			
			strPages = XMLTools.GetAttributeString(journalNode, "Goals");
			
			if (strPages != string.Empty)
			{
				string[] pages = strPages.Split(',');
				
				foreach(var page in pages)
				{
					if (!m_GoalsPageComponents.Contains(page) && !m_GoalsPageRemovedComponents.Contains(page))
					{
						m_GoalsPageComponents.Add(page);
					}
				}
			}
		}
	}
}
