/*
 * Shows a paged guide whose chapter and page data are filled by SGXmlParser at Start, with the
 * chapter data handed to m_chapters. Page views are built lazily: LoadPages creates the requested
 * page and its direct neighbours and caches them in m_pages by index. Arrow toggles cross-fade
 * between cached pages, the home button returns to the chapter list, and the close button pops the
 * screen. The arrow switcher's currIndex is the shared record of which page is current.
 */
using System.Collections.Generic;
using UnityEngine;

public class StrategyGuideScreen : Screen
{
	[SerializeField] ArrowsSwitcher m_arrowsSwitcher;
	[SerializeField] TextMesh m_pageIndexText;

	[SerializeField] ColorPlane m_fade;

	[SerializeField] Button m_btnHome;
	[SerializeField] Button m_btnClose;

	[SerializeField] SGChapters m_chapters;

	private List<SGPageInfo> m_pagesInfo = new List<SGPageInfo>();
	private Dictionary<string, int> m_chaptersInfo = new Dictionary<string, int>();

	/// <summary>
	/// Local position given to every page view that LoadPage creates.
	/// </summary>
	readonly Vector3 PAGE_POS = new Vector3(490.0f, 400.0f, -200.0f);

	private Dictionary<int, SGPageView> m_pages = new Dictionary<int, SGPageView>();
	
	public override void Start()
	{
		base.Start();

		SGXmlParser parser = new SGXmlParser();
		parser.Parse(m_chaptersInfo, m_pagesInfo);

		m_chapters.Init(m_chaptersInfo);
        z = -6000.0f;

		m_arrowsSwitcher.itemsCount = m_pagesInfo.Count;
		m_arrowsSwitcher.onToggle += (oldIndex, newIndex) =>
		{
			// The neighbours of the previous page are already cached, so one-step moves usually
			// skip loading.
			if (!m_pages.ContainsKey(newIndex))
				LoadPages(newIndex);

			SwitchPages(m_pages[newIndex], m_pages[oldIndex]);

			// Shown 1-based, so index 0 of 12 pages reads "1/12".
			m_pageIndexText.text = (newIndex + 1) + "/" + m_pagesInfo.Count;
		};

		m_btnHome.onMouseClick += (a) =>
		{
			m_chapters.Show();
			HideCurrentPage();
		};
		
		m_btnClose.onMouseClick += (a) =>
		{
			// The close handler sets ignoreMouse after its first run, so repeated clicks pop the
			// screen only once.
			if (m_fade.ignoreMouse)
				return;

			if (m_screenStack != null)
				m_screenStack.Pop(this);

            m_fade.ignoreMouse = true;
		};

		HideCurrentPage();
	}

	public void ShowPage(int index)
	{
		LoadPages(index);

		SGPageView page = m_pages[index];

		page.opacity = 1.0f;
		page.Show();
		// This z step is undone by the +1 in HideCurrentPage, so the two calls must stay paired.
		page.z -= 1;
		
		m_pageIndexText.renderer.enabled = true;
		m_pageIndexText.text = (index + 1) + "/" + m_pagesInfo.Count;

		m_arrowsSwitcher.Show();
	}

	private void HideCurrentPage()
	{
		int currIndex = m_arrowsSwitcher.currIndex;

		SGPageView page;
		if (m_pages.TryGetValue(currIndex, out page))
		{
			page.Hide();
			page.z += 1;
		}
		
		m_arrowsSwitcher.Hide();

		m_pageIndexText.renderer.enabled = false;
	}

	private SGPageView LoadPage(string text, string[] imageNames)
	{
		GameObject obj = new GameObject("page");
		SGPageView page = obj.AddComponent<SGPageView>();
		page.transform.parent = transform;
		page.transform.localPosition = PAGE_POS;
		page.LoadResources(text, imageNames);
		page.Init();
        page.Hide();

		return page;
	}

    private void LoadPages(int index)
	{
		// The window spans one page on each side: index 5 loads 4 to 6, index 0 loads 0 and 1, and
		// the break stops at the last page.
		int maxIndex = index + 1;
		int minIndex = index - 1;

		if (minIndex < 0)
			minIndex = 0;

		for (int i = minIndex; i <= maxIndex; ++i)
		{
			if (i < m_pagesInfo.Count)
			{
				if (!m_pages.ContainsKey(i))
				{
					m_pages.Add(i, LoadPage(m_pagesInfo[i].text, m_pagesInfo[i].imageNames.ToArray()));
				}
			}
			else
				break;
		}

		// Later calls read this as the current page, including HideCurrentPage and the SwitchPages
		// timer.
		m_arrowsSwitcher.currIndex = index;
	}

	private void SwitchPages(SGPageView toShow, SGPageView toHide)
	{
		// Opposite z shifts keep the incoming and outgoing pages apart while they cross-fade.
		toShow.z -= 10.0f;
		toHide.z += 10.0f;

		toShow.Show();
		toShow.FadeIn();

		AddTimer(toHide.FadeOut(), t =>
		         {
				 	// The page is hidden only if no OpacityChanger remains on it and it has not
				 	// become current again, so toggling straight back leaves it visible.
				 	if (toHide.GetComponent<OpacityChanger>() == null && (!m_pages.ContainsKey(m_arrowsSwitcher.currIndex) || m_pages[m_arrowsSwitcher.currIndex] != toHide))
         				toHide.Hide();
			 	});
	}	

	public override void FadeIn()
	{
		base.FadeIn();

		foreach (var p in m_pages.Values)
			p.FadeIn();
	}

	public override void FadeOut()
	{
		base.FadeOut();

		foreach (var p in m_pages.Values)
			p.FadeOut();

		// Fades a TextMesh looked up on the arrow switcher along with the pages.
		TextMesh text = m_arrowsSwitcher.GetObject<TextMesh>(string.Empty, false);
		if (text != null)
			text.FadeOutOldWay(0.25f);
	}
}
