/*
 * Sets up the hidden-object view of the ship for the two progress states read from HOState after
 * `HOState.ProgressTo(name, 1)`. State 1 builds a list from the eight base names, and state 4 adds
 * three more. In state 1 the yellow bird and the shirt sit under covers, and a click on a cover
 * fades it and activates the enclosed task. In state 4 the earlier items are hidden, and the
 * pineapple, spades and rope tasks open through a drag of the scrab onto the barrel, a drag of the
 * horn onto the bat zone, and a rope animation. Each enclosed task's `enclosed` flag decides
 * whether handlers are wired or the finished look is set at once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Scene_09_cemetery_ship_ho : HiddenObjectScene
{
	[SerializeField] private Sprite m_cageCover;
	[SerializeField] private Sprite m_shawlCover;
	[SerializeField] private Sprite m_shawlCover2;
	[SerializeField] private Sprite m_scrab;
	[SerializeField] private Sprite m_applyScrab;
	[SerializeField] private Sprite m_rope;
	[SerializeField] private Sprite m_horn;
	
	[SerializeField] private ActiveZone m_zoneApplyBat;
	
	[SerializeField] private CompositionSequence m_barrelOpen;
	[SerializeField] private CompositionSequence m_batAnima;
	
	public override void Awake()
	{
		base.Awake();
		
		m_returnLocationID = "09_cemetery_ship";
		
		// The barrel and bat animations are stopped here so they only run when their drag succeeds
		// in Start.
		m_barrelOpen.Hide();
		m_barrelOpen.Stop();
		m_batAnima.Stop();
		
		ShowTipOnClick(m_applyScrab, "09_ho_barrel");
		ShowTipOnClick(m_zoneApplyBat, "09_ho_bat");
	}
	
	public override void Start()
	{
		base.Start();
		
		HOState.ProgressTo(name, 1);
		
		// Only the values 1 and 4 are handled below; any other state still prepares and stores the
		// base list, adds no tasks and reaches TaskListGenerated.
		int hoState = HOState.GetState(name);
		
		List<string> hoObjects = new List<string>()
		{
			"pliers",
			"empty_powder_flask",
			"yellow_bird",
			"shirt",
			"bird",
			"skull",
			"pineapple",
			"rope"
		};
		
		if (hoState == 4)
		{
			hoObjects.AddRange(new []
			{
				"coins",
				"cherry",
				"cards"
			});
		}
		
		// The first argument is 10 in state 1 and 11 in every other state, including 4.
		PrepareTaskList((hoState == 1) ? 10 : 11, hoObjects);
		StoreTaskList();
		
		if (hoState == 1)
		{
			// The rope gets a click handler only in state 4, so in state 1 it ignores the mouse.
			m_rope.ignoreMouse = true;
			
			m_targetToolID = "09_pliers";
			
			m_zoneApplyBat.Hide();
			m_applyScrab.ignoreMouse = true;
			m_scrab.ignoreMouse = true;
			
			/// Тряпочка (заворачивание птицы)
			
			FindObjectTask findYellowBird = AddFindEnclosedObjectTask("yellow_bird");
			
			// Cover handlers are attached only while the task is still enclosed; otherwise the
			// cover is just hidden.
			if (findYellowBird.enclosed)
			{
				AddAttractionStar(m_cageCover);
				
				m_cageCover.onMouseClick = (MouseResponder cageCover) =>
				{
					PlaySound("09/move_cell_rag");
					
					// Any Sparkle under the cover is destroyed at once instead of fading with it.
					Sparkle cageCoverSparkle = m_cageCover.GetObject<Sparkle>();
					
					if (cageCoverSparkle != null)
						DestroyImmediate(cageCoverSparkle.gameObject);
					
					m_cageCover.FadeOut();
					// Turning off mouse input on the fading cover keeps a second click from
					// activating the task again.
					m_cageCover.ignoreMouse = true;
					
					ActivateEnclosedTask(findYellowBird);
				};
			}
			else
			{
				m_cageCover.Hide();
			}
			
			/// Тряпочка (подкладка шали под птицу)
			
			FindObjectTask findShirt = AddFindEnclosedObjectTask("shirt");
			
			if (findShirt.enclosed)
			{
				AddAttractionStar(m_shawlCover);
				
				m_shawlCover.onMouseClick = (MouseResponder shawlCover) =>
				{
					PlaySound("09/cut_rag");
					
					// The shirt becomes clickable only once its cover is cut, or straight away in
					// the else branch.
					this.GetObject<Sprite>("shirt").ignoreMouse = false;
					
					Sparkle shawlSparkle = m_shawlCover.GetObject<Sparkle>();
					
					if (shawlSparkle != null)
						DestroyImmediate(shawlSparkle.gameObject);
					
					m_shawlCover.FadeOut();
					m_shawlCover2.FadeIn();
					m_shawlCover.ignoreMouse = true;
					
					ActivateEnclosedTask(findShirt);
				};
			}
			else
			{
				// подпубличка заранее является активной
				this.GetObject<Sprite>("shirt").ignoreMouse = false;
				
				m_shawlCover.Hide();
				// Setting the second shawl layer to full opacity matches the end of the click
				// path, where it fades in.
				m_shawlCover2.opacity = 1.0f;
			}
			
			/// Прочие объекты
			
			AddFindObjectTask("pliers");
			AddFindObjectTask("bird");
			AddFindObjectTask("skull");
		}
		
		// State 4 hides the state-1 items and the three extra names, so only the state-4 tasks
		// stay on screen.
		if (hoState == 4)
		{
			m_targetToolID = "09_powder_flask";
			
			HideItem("pliers");
			HideItem("bird");
			HideItem("skull");
			HideItem("coins");
			HideItem("cherry");
			HideItem("cards");
			
			HideItem("yellow_bird");
			HideItem("shirt");
			
			m_cageCover.Hide();
			m_shawlCover2.opacity = 1.0f;
			m_shawlCover.Hide();
			
			FindObjectTask findPineapple = AddFindEnclosedObjectTask("pineapple");
			
			if (findPineapple.enclosed)
			{
				// Hints for the enclosed pineapple point at the scrab, the item that must be
				// dragged to open it.
				RegisterHintRedirecting(findPineapple.trigger, m_scrab);
				AddAttractionStar(m_scrab);
				AddAttractionStar(m_applyScrab);
				
				m_scrab.onMouseDown += (MouseResponder handle) =>
				{
					PlaySound("common/take_item");
					
					// The drop callback reports true only when App.HitTestItem finds the barrel's
					// collider; the position mp is not used.
					DragItem(m_scrab, (Vector2 mp) =>
					{
						if (App.HitTestItem(m_applyScrab.GetComponent<Collider>()))
						{
							PlaySound("09/ho_barrel");
							
							m_barrelOpen.Show();
							m_barrelOpen.Play();
							m_scrab.Hide();
							
							m_applyScrab.Hide();
							m_applyScrab.ignoreMouse = true;
							
							// The pineapple task is activated only when the barrel animation
							// finishes, and then the barrel fades out.
							m_barrelOpen.onFinish += (CompositionSequence seq) =>
							{
								ActivateEnclosedTask(findPineapple);
								m_barrelOpen.FadeOut();
							};
							
							return true;
						}
						
						return false;
					});
				};
			}
			else
			{
				// When the pineapple is already released, the barrel target is hidden and the open
				// animation object is destroyed.
				m_applyScrab.Hide();
				Destroy(m_barrelOpen.gameObject);
			}
			
			FindObjectTask findSpades = AddFindEnclosedObjectTask("spades");
			
			if (findSpades.enclosed)
			{
				RegisterHintRedirecting(findSpades.trigger, m_horn);
				AddAttractionStar(m_horn);
				AddAttractionStar(m_zoneApplyBat);
				
				m_horn.cursor = Cursor.Type.HandAnimated;
				
				m_horn.onMouseDown += (MouseResponder handle) =>
				{
					PlaySound("common/take_item");
					
					DragItem(m_horn, (Vector2 mp) =>
					{
						if (App.HitTestItem(m_zoneApplyBat.GetComponent<Collider>()))
						{
							PlaySound("09/tudu");
							
							m_zoneApplyBat.Hide();
							
							// The bat animation and the spades task wait 0.5 seconds after the
							// horn sound.
							AddTimer(0.5f, (Timer timer) =>
							{
								PlaySound("09/bat_fly");
								
								m_horn.Hide();
								
								m_batAnima.Show();
								m_batAnima.Play();
								
								ActivateEnclosedTask(findSpades);
							});
							
							return true;
						}
						
						return false;
					});
				};
			}
			else
			{
				m_horn.Hide();
				Destroy(m_batAnima.gameObject);
				m_zoneApplyBat.Hide();
			}
			
			/// Веревка
			
			FindObjectTask findRope = AddFindEnclosedObjectTask("rope", m_rope);
			
			if (findRope.enclosed)
			{
				AddAttractionStar(m_rope);
				
				m_rope.cursor = Cursor.Type.HandAnimated;
				
				// The handler already on the rope is kept and put back after the animation, so
				// later rope clicks behave as before this one was attached.
				var old = m_rope.onMouseClick;
				
				m_rope.onMouseClick = (MouseResponder rope) =>
				{
					HideSparkle(m_rope);
					
					PlaySound("09/ho_rope");
					
					// Mouse input is cut during the animation so repeated clicks cannot restart it
					// or activate the task twice.
					m_rope.ignoreMouse = true;
					
					m_rope.PlayAnimation(ChangeType.StartToEnd).onFinish += delegate()
					{
						m_rope.onMouseClick = old;
						ActivateEnclosedTask(findRope);
					};
					
					m_rope.cursor = Cursor.Type.Default;
				};
			}
			else
			{
				// An already released rope is set to a fixed frame instead of being animated.
				m_rope.frame = 24;
			}
			
			AddFindObjectTask("empty_powder_flask");
		}
		
		// TaskListGenerated runs for every state, after all tasks are added.
		TaskListGenerated();
	}
}
