/*
 * Sets up the lower tower room: it links to neighbouring levels, the hidden-object scene and two
 * zooms, and it runs decorative animations. Each animation in the random cycle restarts after a
 * random pause and reschedules itself through its onFinish handler. The visited flag decides how
 * the six dust animations begin: on a first visit they play as placed, with only a timed sound; on
 * later visits they join the random cycle.
 */
using System;
using UnityEngine;

public class Scene_20_tower_downstairs : QuestScene
{
	[SerializeField]
	private CompositionSequence	m_animGlow;
	
	[SerializeField]
	private CompositionSequence	m_animBug;
	
	[SerializeField]
	private CompositionSequence	m_animDust1;
	
	[SerializeField]
	private CompositionSequence	m_animDust2;
		
	[SerializeField]
	private CompositionSequence	m_animDust3;
		
	[SerializeField]
	private CompositionSequence	m_animDust4;
		
	[SerializeField]
	private CompositionSequence	m_animDust5;
		
	[SerializeField]
	private CompositionSequence	m_animDust6;
		
	[SerializeField]
	private HOPortal	m_portalHO;
	
	public override void Awake()
	{
		base.Awake();
		
		// Показываем подсказку
		ShowTipOnClick("tip_ladder", "20_ladder");
		
		// Линки
		CreateLevelLink("portal_back", "24_house_exit", Cursor.Type.MoveDown);
        CreateLevelLink("portal_forward", "21_tower_upstairs", Cursor.Type.MoveUp);
		CreateHOLink(m_portalHO, "20_tower_downstairs_ho");
		CreateZoomLink("zone_zoom_barrel", "20_zoom_barrel");
		CreateZoomLink("zone_zoom_rope", "20_zoom_rope");
		
		// Останавливаем мигание светляка
		m_animBug.Stop();
		
		// Продолжение музыки
		AudioSystem.ContinueMusic();
	}
	
	public override void Start()
	{
        // The flag is read before base.Start() is called, and the dust branch below depends on
        // this value.
        bool visited = GameState.Has(name + "_visited");
        
		base.Start();
		
		// Мигание светляка
		m_animBug.onFinish += RestartRandomlyCycledAnim;
		// The firefly is stopped in Awake and restarted here with a random delay. The onFinish
		// subscription keeps it looping with a new pause after each run.
		RestartRandomlyCycledAnim(m_animBug);
		
		// Разлетающееся облако пыли
		m_animGlow.onFinish += RestartRandomlyCycledAnim;
		
        // With this subscription, every finished dust run is rescheduled, whichever branch below
        // started it.
        foreach(var anim in new CompositionSequence[] { m_animDust1, m_animDust2, m_animDust3, m_animDust4, m_animDust5, m_animDust6 })
            anim.onFinish += RestartRandomlyCycledAnim;
		
		// Разлетающаяся пыль
		if(visited) {
			m_animDust1.Stop();
            RestartRandomlyCycledAnim(m_animDust1);
			
			m_animDust2.Stop();
            RestartRandomlyCycledAnim(m_animDust2);
			
			m_animDust3.Stop();
            RestartRandomlyCycledAnim(m_animDust3);
            
            m_animDust4.Stop();
            RestartRandomlyCycledAnim(m_animDust4);
            
            m_animDust5.Stop();
            RestartRandomlyCycledAnim(m_animDust5);
            
            m_animDust6.Stop();
            RestartRandomlyCycledAnim(m_animDust6);
		}else{
			PlayDustSound(m_animDust1);
			PlayDustSound(m_animDust2);
			PlayDustSound(m_animDust3);
			PlayDustSound(m_animDust4);
			PlayDustSound(m_animDust5);
			PlayDustSound(m_animDust6);
		}
        
        // Moves the hidden-object state to stage 1 before asking the portal whether it should be
        // shown.
        HOState.ProgressTo("20_tower_downstairs_ho", 1);
        
        m_portalHO.ShowIfNeeded();
	}
	
	/// <summary>
	/// Starts seq after a random delay of about 5 to 13 seconds. For dust sequences it also times a
	/// sound to the animation's lifetime start. For example, a delay of 7 s and a start of 0.5 s
	/// give a sound at 7.5 s.
	/// </summary>
	private void RestartRandomlyCycledAnim(CompositionSequence seq)
	{
		float delay = Randomizer.Float(5f, 13f);

        seq.PlayAt(delay);
        
        // The firefly and glow sequences fail this name test and stay silent.
        if(seq.name.Contains("dust")) {
			float start, end;
			seq.animator.GetLifeTime(out start, out end);
			
			AddTimer(start + delay, (t)=>{
				PlaySound("20/dust" + Randomizer.Int(1, 4));
			});
		}
	}
	
	/// <summary>
	/// Schedules one random dust sound at the start of the sequence's lifetime without restarting
	/// the sequence. It is used on the first visit, while the dust animations play as placed.
	/// </summary>
	private void PlayDustSound(CompositionSequence seq)
	{
		float start, end;
		seq.animator.GetLifeTime(out start, out end);
		
		AddTimer(start, (t)=>{
			PlaySound("20/dust" + Randomizer.Int(1, 4));
		});
	}
}
