/*
 * Runs the window close-up, where the top handle and an inserted bottom handle must both be turned
 * before the window can be opened and the pages taken. Each task callback sets its end state; only
 * when the task is not already complete does it play a sound and fade sprites, otherwise it shows
 * or hides them at once. Opening the window sets the 14_window_open flag, and taking the pages
 * disables the scene.
 */
using UnityEngine;

public class Scene_14_zoom_window : ZoomScene
{
    [SerializeField]
    private Sprite m_windowClosed;
	[SerializeField]
    private Sprite m_handleBottomClosed;
	[SerializeField]
    private Sprite m_handleBottomOpen;
	[SerializeField]
	private ActiveZone m_zoneTakePages;

	[SerializeField]
    private ActiveZone m_zoneOpenWindow;
	
	[SerializeField]
    private ActiveZone m_zoneApplyHandle;
	
	[SerializeField]
    private ActiveZone m_zoneUseHandleTop;	
	
	[SerializeField]
    private ActiveZone m_zoneUseHandleBottom;
	
	[SerializeField]
    private Sprite m_handleTopClosed;
	[SerializeField]
    private Sprite m_handleTopOpen;
	[SerializeField]
    private ActiveZone m_tipWindow;
	
	public override void Awake()
	{
		base.Awake();
		
		// The open handles, the bottom handle itself and the zones that depend on earlier steps
		// start hidden.
		m_handleTopOpen.Hide();
		m_handleBottomClosed.Hide();
		m_handleBottomOpen.Hide();
		m_zoneUseHandleBottom.Hide();
		m_zoneOpenWindow.Hide();
		m_zoneTakePages.Hide();
		
		// Until the lock is applied, clicking the bottom slot shows the missing-lock tip.
		ShowTipOnClick("zone_apply_handle_bottom", "14_lock_missing");
		ShowTipOnClick(m_tipWindow, "14_winwow_zoom");
		
		Profiles.current.journal.GoalsAdd("goals_page_14_0");
	}

    public override void Start()
    {
        base.Start();
		
		var taskUnlockTop = AddTriggerTask(m_zoneUseHandleTop, task =>
		{
			m_zoneUseHandleTop.Hide();
			m_handleTopOpen.Show();
			
			if (!task.complete)
			{
				PlaySound("14/change_window_lock");
				m_handleTopClosed.FadeOut(duration: 1.0f);
				m_handleTopOpen.FadeIn(duration: 1.0f);
			}
			else
			{
				m_handleTopClosed.Hide();
			}
		});
		
		AddApplyToolTask("13_window_lock", m_zoneApplyHandle, task =>
		{
			m_zoneApplyHandle.Hide();
			m_zoneUseHandleBottom.Show();
			m_handleBottomClosed.Show();
			
			if (!task.complete)
			{
				PlaySound("14/insert_window_lock");
				m_handleBottomClosed.FadeIn(duration: 1.0f);
			}
		});
		
		var taskUnlockBottom = AddTriggerTask(m_zoneUseHandleBottom, task =>
		{
			m_zoneUseHandleBottom.Hide();
			m_handleBottomOpen.Show();
			
			if (!task.complete)
			{
				PlaySound("14/change_window_lock");
				m_handleBottomClosed.FadeOut(duration: 1.0f);
				m_handleBottomOpen.FadeIn(duration: 1.0f);
			}
			else
			{
				m_handleBottomClosed.Hide();
			}
		});
		
		// The composite completes only after both unlock tasks; its handler then offers the
		// open-window zone and removes the window tip.
		var taskUnlockWindow = MakeCompositeTask("unlock_window", taskUnlockTop, taskUnlockBottom);
		
		taskUnlockWindow.onComplete =  task =>
		{
			m_zoneOpenWindow.Show();
			m_tipWindow.Hide();
		};
		
		AddTriggerTask(m_zoneOpenWindow, task =>
		{
			m_zoneOpenWindow.Hide();
			// The pages become available only once the window has been opened.
			m_zoneTakePages.Activate();
			
			if(!task.complete)
			{
				PlaySound("14/open_porthole");
				m_windowClosed.FadeOut(duration: 1.0f);
				m_handleBottomOpen.FadeOut(duration: 1.0f);
				m_handleTopOpen.FadeOut(duration: 1.0f);
			}
			else
			{
				m_windowClosed.Hide();
				m_handleBottomOpen.Hide();
				m_handleTopOpen.Hide();
			}
			
			GameState.Set("14_window_open", true);
		});
		
		AddFindToolTask("14_pages", m_zoneTakePages, task =>
		{
			Disable();
		});

        RecalcTasksFlag();
    }
}
