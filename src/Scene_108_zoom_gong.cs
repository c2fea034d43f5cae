/*
 * Gong zoom. Reading the note adds a story page, applying 105_gong places the gong and activates
 * two hit zones, and strikes with 108_mallet are checked against a five-step sequence. It sets
 * 108_gong_inplace and 108_gong_solved, which the bridge scene reads when this zoom closes.
 */
using UnityEngine;

public class Scene_108_zoom_gong : ZoomScene {

	[SerializeField]
	Sprite m_layerGong;
	[SerializeField]
	CompositionSequence m_animGongShort;
	[SerializeField]
	CompositionSequence m_animGongLong;

	[SerializeField]
	ActiveZone m_zoneApplyGong;
	[SerializeField]
	ActiveZone m_zoneGongHitShort;
	[SerializeField]
	ActiveZone m_zoneGongHitLong;

	[SerializeField]
	Sprite m_layerNote;
	[SerializeField]
	Sprite m_layerNoteBig;
	[SerializeField]
	ActiveZone m_zoneReadNote;

	/// <summary>
	/// Number of correct strikes in a row so far, used as the index into gongHitSolution.
	/// </summary>
	int gongHitStep;
	/// <summary>
	/// A step is correct when its entry differs from shortHit, so true marks a long strike: the
	/// sequence is short, short, long, long, long.
	/// </summary>
	bool[] gongHitSolution = { false, false, true, true, true };

	public override void Awake()
	{
		base.Awake ();

		m_layerGong.Hide();
		m_zoneGongHitShort.Hide();
		m_zoneGongHitLong.Hide();
		m_animGongShort.Stop();
		m_animGongShort.Hide();
		m_animGongLong.Stop();
		m_animGongLong.Hide();
		ShowTipOnClick(m_zoneApplyGong, "108_apply_gong");
	}

	public override void Start()
	{
		base.Start ();

		AddAttractionStar (m_zoneReadNote);
		AddTriggerTask (m_zoneReadNote,
			(Task task)=>
			{
				m_zoneReadNote.Hide();
				Destroy(m_layerNote.gameObject);
				if (!task.complete)
				{
					ShowPostCard(m_layerNoteBig, ()=>
					{
						FlyToDiary(m_layerNoteBig, "story_page_108_Note");
					});
				} else
				{
					Profiles.current.journal.AddPage("story_page_108_Note");
				}
			});

		// Places the gong and sets 108_gong_inplace; the sound plays only while the task is not
		// yet complete.
		AddApplyToolTask("105_gong", m_zoneApplyGong, (Task task)=>
		{
			if (!task.complete)
			{
				PlaySound("CE/108/put_gong");
			}
			Profiles.current.journal.GoalsAdd("goals_108_1");
			GameState.Set("108_gong_inplace", true);
			m_zoneApplyGong.Hide();
			ShowItemForTask(m_layerGong, task);
			m_zoneGongHitShort.Activate();
			m_zoneGongHitLong.Activate();
		});

		m_zoneGongHitShort.onMouseClick = (MouseResponder responder)=>
		{
			// Only the 108_mallet strikes; with no tool a tip is shown, and any other tool does
			// nothing.
			if (InventoryPanel.instance != null && InventoryPanel.instance.activeTool != null)
			{
				if (InventoryPanel.instance.activeTool.name == "108_mallet")
				{
					Scene.m_dontDropTool = true;
					HitGong(true);
				}
			} else
			{
				ShowTip("108_tip_gong");
			}
		};


		m_zoneGongHitLong.onMouseClick = (MouseResponder responder)=>
		{
			if (InventoryPanel.instance != null && InventoryPanel.instance.activeTool != null)
			{
				if (InventoryPanel.instance.activeTool.name == "108_mallet")
				{
					Scene.m_dontDropTool = true;
					HitGong(false);
				}
			} else
			{
				ShowTip("108_tip_gong");
			}
		};

		RecalcTasksFlag();
	}

	void HitGong(bool shortHit)
	{
		if (shortHit)
		{
			PlaySound("CE/108/gong_short");
		} else
		{
			PlaySound("CE/108/gong_long");
		}
		m_zoneGongHitShort.Hide();
		m_zoneGongHitLong.Hide();
		m_layerGong.Hide ();
		// For example, short, short, long, long, long gives steps 1 to 5. A wrong strike at any
		// point resets the count to 0 and does not count as the first step.
		if (gongHitSolution[gongHitStep] != shortHit)
		{
			gongHitStep++;
		}
		else
		{
			gongHitStep = 0;
			if (!GameState.Has ("105_saw_solution"))
				ShowTip ("108_need_solution");
			else
				ShowTip ("108_wrong_hit");
		}
		CompositionSequence anim = shortHit ? m_animGongShort : m_animGongLong;
		anim.Show();
		anim.Play ();
		// Assigned with = so each strike replaces the previous handler; its end restores the gong
		// layer and both zones.
		anim.onFinish = (CompositionSequence seq)=>
		{
			seq.Hide();
			m_layerGong.Show ();
			m_zoneGongHitShort.Show();
			m_zoneGongHitLong.Show();
		};
		// After the fifth correct strike the mallet is marked placed and dropped, and DisableAt is
		// given the strike animation's duration.
		if(gongHitStep == gongHitSolution.Length)
		{
			GameState.Set("108_gong_solved", true);
			DisableAt(anim.duration);
			InventoryPanel.instance.activeTool.state = Tool.State.PLACED;
			InventoryPanel.instance.DropActiveTool(false);
		}
	}
}
