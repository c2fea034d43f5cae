/*
 * Ring zoom: taking the paper note removes it, files its page in the journal and activates the
 * scoop zone. Applying the scoop then adds 32_ring and disables the zoom, after a 2 s video on a
 * fresh use.
 */
using UnityEngine;

public class Scene_32_zoom_ring : ZoomScene
{
	[SerializeField]
	private Sprite m_applyScoopVideo;
	[SerializeField]
	private ActiveZone m_zoneApplyScoop;
	[SerializeField]
	private Sprite m_layerNoteBig;
	[SerializeField]
	private Sprite m_layerNote;
	[SerializeField]
	private ActiveZone m_zoneTakePaper;

	public override void Awake()
	{
		base.Awake();

		m_applyScoopVideo.Hide();
		ShowTipOnClick(m_zoneApplyScoop, "32_apply_scoop");

		m_zoneApplyScoop.Hide();
	}

	public override void Start()
	{
		base.Start();

		AddTriggerTask(m_zoneTakePaper, task =>
		{
			m_zoneApplyScoop.Activate();
			m_zoneTakePaper.Hide();
			Destroy(m_layerNote.gameObject);
			// A fresh pick shows the large note as a postcard and then flies it to the diary; a
			// restore just adds the page.
			if (!task.complete)
			{
				ShowPostCard(m_layerNoteBig, () =>
				{
					FlyToDiary(m_layerNoteBig, "story_page_35");
				});
			}
			else
			{
				Profiles.current.journal.AddPage("story_page_35");
			}
		});
		AddApplyToolTask("19_scoop", m_zoneApplyScoop, task =>
		{
			m_zoneApplyScoop.Hide();
			Tools.Add("32_ring");
			if (!task.complete)
			{
				PlaySound("32/take_ring");
				
				m_applyScoopVideo.Show();
				m_applyScoopVideo.PlayVideo();

				AddTimer(2f, t =>
				{
					// The found screen shows the ring already added above, and the inventory
					// reloads when that screen closes.
					ToolFoundScreen.Show(Tools.Get("32_ring"), scr => InventoryPanel.Reload());
				});
				DisableAt(2f);
			}
			else
			{
				Disable();
			}
		}, false);

		RecalcTasksFlag();
	}
}
