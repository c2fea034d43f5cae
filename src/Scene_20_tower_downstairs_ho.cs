using System.Collections.Generic;
using UnityEngine;

public class Scene_20_tower_downstairs_ho : HiddenObjectScene
{
	[SerializeField]
	private ActiveZone	m_zoneChestOpen;
	
	[SerializeField]
	private Sprite		m_flute;
	
	[SerializeField]
	private ActiveZone 	m_zoneApplyFlute;
	
	[SerializeField]
	private CompositionSequence m_snakeAnim;
	
	[SerializeField]
	private Sprite		m_basketOpened;
	
	[SerializeField]
	private ActiveZone	m_zoneOpenStone;
	
	[SerializeField]
	private Sprite		m_stone;
	
	[SerializeField]
	private CompositionSequence m_brushAnim;
	
	[SerializeField]
	private Sprite		m_brush;
	
	[SerializeField]
	private ActiveZone 	m_zoneApplyBrush;
	
	public override void Awake()
	{
		base.Awake();
		
		m_returnLocationID = "20_tower_downstairs";
        
        m_snakeAnim.Stop();
		m_zoneOpenStone.Hide();
		m_brushAnim.Hide();
		m_brushAnim.Stop();
		
		ShowTipOnClick("zone_apply_brush", "20_ho_bull");
		ShowTipOnClick("zone_apply_flute", "20_ho_snake");
	}
	
	public override void Start()
	{
		base.Start();
		
		// level state vs ho state
		HOState.ProgressTo(name, 1);
		// Read after ProgressTo, so the value includes the progress set above; only 1 and 4 get
		// extra tasks below.
		int state = HOState.GetState(name);
		
		// smaller first level
		var targets = new List<string> { "torch", "brush", "spyglass", "chess", "parfume_bottle", "portret", "golden_hart", "dog", "paint_brash", "paint", "coins"};
		if(state == 4) {
			// bigger second level
			targets.Add("coffee pot");
			targets.Add("watermelon");
			targets.Add("pear");
			targets.Add("lantern");
		}
		
		// Генерим задания
		PrepareTaskList(state == 1? 12: 8, targets);
		
		var chestOpen = CreateActiveZone(m_zoneChestOpen, null, new string[]{"layer_spyglass", "spyglass", "layer_chess", "chess", "layer_parfume_bottle", "parfume_bottle", "portret", "golden_hart", "layer_dog", "dog", "layer_trunk"}, state == 4? 4: 0);
		
		StoreTaskList();
		
		if(state == 1) {
			// Сперва идёт вытаскивание змеи
			var snake = AddFindEnclosedObjectTask("idle_00_49_1");
			
			// Если змея не вытаскана
			if(snake.enclosed) {
				// То добавляем звездочки
				AddAttractionStar(m_flute);
				AddAttractionStar(m_zoneApplyFlute);
				
				// Нажатие на инструмент вызовет отрабатывание задания по его вытаскиванию из шкафа
				RegisterHintRedirecting(snake.trigger, m_flute);
				
				// И активирует стрелку, ожидающую принесения инструмента
				m_flute.onMouseDown = (flute)=> {
					DragItem(m_flute, (pos)=> {
						// The drop counts only over the flute zone's collider; anywhere else false
						// is returned.
						if(App.HitTestItem(m_zoneApplyFlute.GetComponent<Collider>())) {
							m_zoneApplyFlute.Hide();
							
							// Проигрываем звук вылезания змеи
							PlaySnakeStandUpSound();
							
							// The flute is hidden at 3.5, after the snake task goes live at 2, so
							// it stays visible while the snake rises.
							gameObject.AddComponent<TimeBomb>().Initialize(3.5f).OnTime += ()=> {
								m_flute.opacity = 0;
								m_flute.Hide();
							};
							
							gameObject.AddComponent<TimeBomb>().Initialize(2f).OnTime += ()=> {
								ActivateEnclosedTask(snake);
								// Clicking the snake records it as taken and stops the idle loop
								// started by PlaySnakeStandUpSound.
								snake.trigger.onMouseClick += (responder)=> {
									GameState.Set(name + "_snake_taked", true);
									
									this.StopSound("20/ho_snake_idle");
									
									m_snakeAnim.Stop();
								};
							};
							
							m_snakeAnim.Play();
							
							return true;
						}
						
						return false;
					});
				};
			}else{
				// Иначе скрываем этот полностью
				m_flute.opacity = 0;
				m_flute.ignoreMouse = true;
				m_zoneApplyFlute.Hide();
				
				// Если анимация не проигрывалась ранее
				if(!GameState.Has(name + "_snake_taked")) {
					snake.reference.GetComponent<MouseResponder>().onMouseClick += (responder)=> {
						GameState.Set(name + "_snake_taked", true);
					
						this.StopSound("20/ho_snake_idle");
						
						m_snakeAnim.Stop();
					};
				
					m_snakeAnim.Play();
					
					// Проигрываем звук вылезания змеи
				    PlaySnakeStandUpSound();
				}else
					m_basketOpened.Show();
			}
			
			// Красный бык, также из-под спуда
			var bull = AddFindEnclosedObjectTask("red_bull_18_5");
			
			// Если бык не вытаскан
			if(bull.enclosed) {
				// То добавляем звездочки
				AddAttractionStar(m_brush);
				AddAttractionStar(m_zoneApplyBrush);
				
				// Нажатие на инструмент вызовет отрабатывание задания по его вытаскиванию из шкафа
				RegisterHintRedirecting(bull.trigger, m_brush);
				
				// И активирует стрелку, ожидающую принесения инструмента
				m_brush.onMouseClick = (brush)=> {
			        PlaySound("common/take_item");
			        
					DragItem(m_brush, (pos)=> {
						if(App.HitTestItem(m_zoneApplyBrush.GetComponent<Collider>())) {
							this.PlaySound("20/ho_brush");
							
							// The bull layer fades over one second starting at 1, so the task goes
							// live at 2 just as the fade ends.
							AddTimer(1f, (t)=>{
								GetObject<Sprite>("layer_bull").FadeOut(1f);
							});
							
							AddTimer(2f, (t)=>{
								ActivateEnclosedTask(bull);
							});
							
							m_brush.Hide();
							m_brushAnim.Show();
							m_brushAnim.Play();
							m_zoneApplyBrush.Hide();

							return true;
						}
						
						return false;
					});
				};
			}else{
				// Иначе скрываем быка и пустую стрелку
				Destroy(GetChild("layer_bull"));
				Destroy(m_brush);
				m_zoneApplyBrush.Hide();
				
				// А цельный лежит на своём месте
				bull.reference.GetComponent<Sprite>().Show();
			}
			
			chestOpen.Disable();
			m_targetToolID = "20_torch";
			AddFindObjectTask("torch");
		}
		
		if(state == 4) {
            // скрываем всё, что связано с 20_ho_snake, так как змею мы уже нашли
            m_flute.Hide();
            m_flute.opacity = 0;
            m_zoneApplyFlute.Hide();
            m_basketOpened.Show();
            
			AddFindObjectTask("paint");
			
			var coins = AddFindEnclosedObjectTask("coins");
			
			// Если монетки не нашли, то показываем камень и привязываем действие
			if(coins.enclosed) {
				m_zoneOpenStone.Show();
				AddAttractionStar(m_zoneOpenStone);
			
				m_zoneOpenStone.onMouseDown += (responder)=> {
                    PlaySound("20/ho_move_stone");
                    
					// Slides the stone 150 to the left while keeping its local z.
					m_stone.gameObject.AddComponent<LocalPositionChanger>().Change(new Vector3(m_stone.pos.x, m_stone.pos.y, m_stone.transform.localPosition.z) - new Vector3(150, 0, 0),
					                                                               0, 1, ChangeType.StartToEnd);
					
					ActivateEnclosedTask(coins);
					m_zoneOpenStone.Hide();
				};
            }else
                m_stone.pos = m_stone.pos - new Vector2(150, 0);
            
            // Уже открыто
            HideItem("paint_brash");
            GetObject<Sprite>("layer_bull").Hide();
			m_zoneApplyBrush.Hide();
			HideItem("watermelon");
			HideItem("layer_peare");
			HideItem("pear");
			HideItem("layer_sauceboat");
			HideItem("lantern");
				
			m_targetToolID = "20_brush";
			AddFindObjectTask("brush");
		}
		
		TaskListGenerated();
	}
	
	/// <summary>
	/// Звук вылезания змеи, затем зацикленный звук
	/// </summary>
	private void PlaySnakeStandUpSound()
	{
		// Rise sound once, then the idle loop from 2 onward; only the snake click handlers stop
		// it.
		PlaySound("20/snake_up", false);
		
		AddTimer(2f, (t)=>{
			PlaySound("20/ho_snake_idle", true);
		});
	}
}
