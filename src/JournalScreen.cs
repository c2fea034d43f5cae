using UnityEngine;

/// <summary>
/// The "journal" screen: the current profile's journal with its Goals and Story tabs, the story
/// pages turned with the arrows. It opens on the newest page when a page has been added since it
/// was last read, and shows the tutorial's journal step when the tutorial asks for it.
/// </summary>
public class JournalScreen : Screen
{
	public ColorPlane m_fade;
	public Button m_btnClose;
	public Button m_btnGoals;
	public Button m_btnStory;
	public Button m_btnPrev;
	public Button m_btnNext;

	private Journal m_journal;

	public override void Start()
	{
		base.Start();

		m_journal = Profiles.current.journal;

		m_fade.onMouseClick += Close;
		m_btnClose.onMouseClick += Close;
		m_btnGoals.onMouseClick += (MouseResponder button) => { ShowTab(Journal.TabType.Goals); };
		m_btnStory.onMouseClick += (MouseResponder button) => { ShowTab(Journal.TabType.Story); };
		m_btnPrev.onMouseClick += (MouseResponder button) =>
		{
			if (m_journal.Prev())
			{
				ShowTab(Journal.TabType.Story);
			}
		};
		m_btnNext.onMouseClick += (MouseResponder button) =>
		{
			if (m_journal.Next())
			{
				ShowTab(Journal.TabType.Story);
			}
		};

		if (m_journal.NowNews)
		{
			m_journal.NowNews = false;
			m_journal.GoToPage(m_journal.PagesCount - 1);
			ShowTab(Journal.TabType.Story);
		}
		else
		{
			ShowTab(m_journal.PagesCount > 0 ? m_journal.CurrentTab : Journal.TabType.Goals);
		}

		if (IngamePanel.instance != null)
		{
			IngamePanel.instance.Freeze();
		}

		if (Tutorial.IsNeedJournal())
		{
			// The step gets a window of the journal's own: the one of the scene below is behind
			// the journal and its block zone would not take the clicks.
			Tutorial.SetCurrent(TutorialWindow.Create(this));
			Tutorial.Journal(null);
		}
	}

	/// <summary>
	/// Shows the tab's page; the arrows turn the story pages while there is a page to turn to.
	/// </summary>
	void ShowTab(Journal.TabType tab)
	{
		m_journal.CurrentTab = tab;
		m_journal.ShowPage(tab, gameObject);

		bool story = tab == Journal.TabType.Story;
		m_btnPrev.enabled = story && m_journal.CurrentPage > 0;
		m_btnNext.enabled = story && m_journal.CurrentPage < m_journal.PagesCount - 1;
		m_btnStory.enabled = !story && m_journal.PagesCount > 0;
		m_btnGoals.enabled = story;
	}

	void Close(MouseResponder closeZone)
	{
		if (m_fade.ignoreMouse)
		{
			return;
		}
		m_fade.ignoreMouse = true;
		m_btnClose.Disable();
		m_btnGoals.Disable();
		m_btnStory.Disable();
		m_btnPrev.Disable();
		m_btnNext.Disable();
		m_journal.HidePage();

		if (m_screenStack != null)
		{
			m_screenStack.Pop(this);
		}
	}

	public override void OnLeave()
	{
		if (IngamePanel.instance != null)
		{
			IngamePanel.instance.UnFreeze();
		}
		base.OnLeave();
	}

	public override void DoUpdate(float timeDelta)
	{
		base.DoUpdate(timeDelta);

		if (Input.GetKeyDown(KeyCode.Escape) && m_screenStack != null && m_screenStack.Top() == this)
		{
			Close(null);
		}
	}
}
