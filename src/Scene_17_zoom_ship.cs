/*
 * Runs a flag-ordering puzzle on the ship zoom with six flag sprites, where each flag's frame
 * shows which image it carries; the puzzle is solved when flag i shows frame i. The board stays
 * locked until the ship tool is applied. After that, clicking two flags highlights them and swaps
 * their frames through a cross-fade with temporary clones. Frames are saved to GameState on
 * destroy and restored on Start, and solving sets "17_ship_solved" and removes the goal.
 */
using System.Collections.Generic;
using UnityEngine;

public class Scene_17_zoom_ship : ZoomScene
{
	#region Inspector Variables
	
	[SerializeField] private ActiveZone m_applyShip;

	[SerializeField] private ActiveZone m_zoneTipNoSolution;

	[SerializeField] private Sprite m_ship;	
	
	#endregion

	#region Variables

	private List<Sprite> m_flags = new List<Sprite>();

	/// <summary>
	/// True during a swap; it silences the hover sound on the flags.
	/// </summary>
	private bool m_isFlagsDidSwitched;

	private Sprite m_clickedFlag;

	private bool m_isWin = false;

	/// <summary>
	/// Starts true so the flags ignore clicks until the ship is applied. It is also set while a
	/// highlight animation runs.
	/// </summary>
	private bool m_isBlockGame = true;

	/// <summary>
	/// Counts the finished clone fades of the last swap. It starts at 2 so the first swap may run,
	/// and a new swap is refused until both fades of the previous one have ended.
	/// </summary>
	private int m_blockCount = 2;
	
	#endregion
	
	#region Unity Methods

	public override void Awake()
	{
		base.Awake();
		ShowTipOnClick(m_zoneTipNoSolution, new[]{"17_no_solution_1", "17_no_solution_2",});
		ShowTipOnClick(m_applyShip, new[]{"17_empty_wall_1", "17_empty_wall_2"});
		Profiles.current.journal.GoalsAdd("goals_page_17_0");
	}

	public override void Start()
	{
		base.Start();

		for (int i = 0; i < 6; ++i)
		{
			var flag = m_ship.GetObject<Sprite>(("sp_flag" + (i+1)));
			m_flags.Add(flag);
			flag.onMouseClick += FlagClick;
			flag.onMouseEnter += (responder) =>
			{
				if (!m_isFlagsDidSwitched)
				{
					PlaySound("17/mouse_over_flag");
				}
			};
		}

		if (GameState.Has("17_flag1"))
		{
			// Frames are stored as floats, so each value is unboxed as float before the int
			// conversion.
			m_flags[0].frame = (int)((float)GameState.Get("17_flag1"));
			m_flags[1].frame = (int)((float)GameState.Get("17_flag2"));
			m_flags[2].frame = (int)((float)GameState.Get("17_flag3"));
			m_flags[3].frame = (int)((float)GameState.Get("17_flag4"));
			m_flags[4].frame = (int)((float)GameState.Get("17_flag5"));
			m_flags[5].frame = (int)((float)GameState.Get("17_flag6"));
		}
		
		if (GameState.Has("17_ship_solution_sawn"))
		{
			m_zoneTipNoSolution.Hide();
		}
		
		AddApplyToolTask("18_ship", m_applyShip, (task) =>
		{
			GameState.Set("17_ship_inplace", true);
			if (!task.complete)
			{
				PlaySound("17/insert_ship");
				Profiles.current.journal.GoalsRemove("goals_page_17_0");
				Profiles.current.journal.GoalsAdd("goals_page_17_1");
				
				ShowTip("17_insert_ship");
				
				
				m_ship.FadeIn(1.0f);
			}	
			else
			{
				m_ship.opacity = 1.0f;
			}
			
			// The minigame panel and skip cooldown are only offered once the window scene has set
			// "17_ship_solution_sawn".
			if (GameState.Has("17_ship_solution_sawn"))
			{
				InventoryPanel.Hide();
				MinigamePanel.Show();
				GameState.SetIfNot (name + "skp_time", MinigamePanel.s_skipCooldownTime);
				MinigamePanel.skipCooldown = MinigamePanel.s_skipCooldownTime;
			}

			m_isBlockGame = false;
			m_applyShip.Hide();
		});
	}

	#endregion
	
	#region Private Methods

	private void FlagClick(MouseResponder responder)
	{
		if(m_isBlockGame || m_isWin)
			return;

		PlaySound("17/click_flag");
		var curFlag = responder as Sprite;

 		// There are three cases. Clicking the selected flag again dims it and clears the
 		// selection. Clicking with nothing selected selects and brightens the flag. Clicking
 		// another flag brightens it and swaps the two when that animation ends.
 		if(m_clickedFlag == curFlag)
		{
			m_isBlockGame = true;
			var shinyChanger = m_clickedFlag.gameObject.AddComponent <ShininessChanger>().Change(1.5f, 1f, 0f, 0.2f);
			shinyChanger.onFinish += () =>
			{
				m_isBlockGame = false;
				m_clickedFlag = null;
			};
		}
		else if(!m_clickedFlag)
		{
			m_clickedFlag = curFlag;
			m_clickedFlag.gameObject.AddComponent <ShininessChanger>().Change(1.0f, 1.5f, 0f, 0.2f);
		}
		else
		{
			// Blocking clicks until the highlight ends keeps a third flag from being picked
			// mid-animation.
			m_isBlockGame = true;
			var shinyChanger = curFlag.gameObject.AddComponent <ShininessChanger>().Change(1.0f, 1.5f, 0f, 0.2f);
			shinyChanger.onFinish += () =>
			{
				m_isBlockGame = false;
				SwitchFlags(m_clickedFlag, curFlag);
				// Both flags were left at shininess 1.5 by their highlight, so it is reset
				// directly here.
				m_clickedFlag.gameObject.renderer.material.SetFloat("_Shininess", 1.0f);
				curFlag.gameObject.renderer.material.SetFloat("_Shininess", 1.0f);
				m_clickedFlag = null;
			};
		}
	}
	
	private Sprite GetFlagByNumber(int number)
	{
		for(int i = 0; i < m_flags.Count; ++i)
		{
			if(number == m_flags[i].frame)
				return m_flags[i];
		}
		return null;
	}

	/// <summary>
	/// Wraps from the last index to 0: with six flags, frame 5 leads to frame 0 and frame 2 leads
	/// to frame 3.
	/// </summary>
	private Sprite GetNextFlag(Sprite currFlag)
	{
		int flagNum = currFlag.frame;
		if(flagNum == m_flags.Count - 1)
			flagNum = 0;
		else
			flagNum = ++flagNum;
		return GetFlagByNumber(flagNum);
	}

	private void SwitchFlags(Sprite flag1, Sprite flag2)
	{
		if (m_blockCount < 2)
			return;

		m_blockCount = 0;
		m_isFlagsDidSwitched = true;
		int flag1Number = flag1.frame;
		int flag2Number = flag2.frame;

		// Each clone starts invisible with the other flag's frame and fades in while the original
		// fades out, so the two images appear to trade places over 0.2 seconds.
		var clipFlag1 = flag1.Clone();
		clipFlag1.opacity = 0.0f;
		clipFlag1.frame = flag2Number;

		var clipFlag2 = flag2.Clone();
		clipFlag2.frame = flag1Number;
		clipFlag2.opacity = 0.0f;

		float up = 1;
		float down = 0;
		float time = 0.2f;
		
		const float delay = 0f;
		flag1.gameObject.ReplaceComponent<OpacityChanger>().Change(up, down, delay, time);
		flag2.gameObject.ReplaceComponent<OpacityChanger>().Change(up, down, delay, time);

		var clipChanger1 = clipFlag1.gameObject.ReplaceComponent<OpacityChanger>().Change(0, 1, 0, time);
		clipChanger1.onFinish += () =>
		{
			// The original takes the new frame at full opacity, the clone is destroyed, and then
			// the board is checked.
			flag1.frame = clipFlag1.frame;
			flag1.opacity = 1.0f;
			GameObject.DestroyImmediate(clipFlag1.gameObject);
			++m_blockCount;
			if (IsWin())
			{
				Win();
			}
		};
		
		var clipChanger2 = clipFlag2.gameObject.ReplaceComponent<OpacityChanger>().Change(0, 1, 0, time);
		clipChanger2.onFinish += () =>
		{
			// The hover sound comes back 0.1 seconds after the second half of the swap ends.
			gameObject.AddComponent<TimeBomb>().Initialize(0.1f).OnTime += ()=>
			{
				m_isFlagsDidSwitched = false;
			};
			
			flag2.frame = clipFlag2.frame;
			flag2.opacity = 1.0f;
			GameObject.DestroyImmediate(clipFlag2.gameObject);
			++m_blockCount;
			if (IsWin())
			{
				Win();
			}
		};
	}

	private bool IsWin()
	{
		// Once solved, the result is cached, so later calls skip the scan.
		if (m_isWin)
			return true;
		
		for (int i = 0; i < m_flags.Count; ++i)
		{
			if(m_flags[i].frame != i)
				return false;
		}
		m_isWin = true;
		return true;
	}

	private void SkipAnimation()
	{
		AddTimer(0.5f, (timer) =>
		{
			for (int i = 0; i < m_flags.Count; ++i)
			{
				m_flags[i].frame = i;
			}
		});
		
		// Set at once so clicks stop, while the frames jump to the solved order half a second
		// later.
		m_isWin = true;
	}

	private void Win()
	{
		Profiles.current.journal.GoalsRemove("goals_page_17_1");
		GameState.Set("17_ship_solved", true);
		DisableAt(2.0f);
	}
	
	#endregion

	#region Other Methods

	public override void OnDestroy()
	{
		// Saving is skipped while the board is locked, which covers the time before the ship is
		// applied and any highlight animation, so frames from those moments are not written.
		if (!m_isBlockGame)
		{
			GameState.Set("17_flag1", (float) m_flags[0].frame);
			GameState.Set("17_flag2", (float) m_flags[1].frame);
			GameState.Set("17_flag3", (float) m_flags[2].frame);
			GameState.Set("17_flag4", (float) m_flags[3].frame);
			GameState.Set("17_flag5", (float) m_flags[4].frame);
			GameState.Set("17_flag6", (float) m_flags[5].frame);
		}
		base.OnDestroy();
	}

	public override void OnSkip()
	{
		SkipAnimation();
		m_complete = true;
		Win();
	}

	public override void OnLeave()
	{
		MinigamePanel.Hide(); 
		InventoryPanel.Show();
		base.OnLeave();
	}
	#endregion
}
