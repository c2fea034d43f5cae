using System;
using UnityEngine;

public class Scene_22_light_room_door : QuestScene
{
	[SerializeField]
	private ActiveZone m_portalForward;
	
	// Мерцающий огонь факела
	[SerializeField]
	private CompositionSequence	m_animTorch;
	
	// Показать огонь в факеле
	[SerializeField]
	private Sprite				m_layerTorch;

	[SerializeField]
	private CompositionSequence m_animDoorOpen;
	
	// Пыль при открытии двери
	[SerializeField]
	private CompositionSequence m_animDust;

	
	// Берестяная записка
	[SerializeField]
	private Sprite		m_layerNote;
	
	// Берестяная записка покрупнее
	[SerializeField]
	private Sprite		m_layerNoteBig;
	
	// Зона клика по записке
	[SerializeField]
	private ActiveZone	m_zoneTakeNote;
	
	
	public override void Awake()
	{
		base.Awake();
		
		RegisterClosesApplyTool("26_key", "zone_zoom_lock");

		CreateLevelLink("portal_back", "21_tower_upstairs", Cursor.Type.MoveDown);
		CreateLevelLink(m_portalForward, "23_light_room", Cursor.Type.MoveUp);

		CreateZoomLink("zone_zoom_lock", "22_zoom_lock");
		CreateZoomLink("zone_zoom_torch", "22_zoom_torch");

		// Прячем портал в зал
		m_portalForward.Hide();
		
		// Скрываем мигащий огонь
		m_animTorch.Stop();
		m_animTorch.Hide();
		m_layerTorch.Hide();
		
		// Скрываем анимацию двери
		m_animDoorOpen.Stop();
		m_animDoorOpen.Hide();
		
		// Показываем пыль из щелей
		m_animDust.opacity = 0.5f;
		
		// Продолжение музыки
		AudioSystem.ContinueMusic();
		
        // Показываем подсказку
        ShowTipOnClick("tip_stone", "22_stone");
	}
	
	public override void Start()
	{
		base.Start();
		
		// Проверяем, запускать ли огонь
		ActivateTorch();
		
		// Проверяем, открыта ли дверь
		OpenDoor();
		
		// Обработка нажатия на записку
		AddTriggerTask(m_zoneTakeNote, (task)=>{
			m_zoneTakeNote.Hide();
			
			// Nulled after destroying, so the null check in OpenDoor skips the note.
			Destroy(m_layerNote.gameObject);
			m_layerNote = null;
			
			// A note already collected goes straight to the journal page without the postcard.
			if(task.complete == false){
				ShowPostCard(m_layerNoteBig, ()=>{
					FlyToDiary(m_layerNoteBig, "story_page_22");
				});
			}else{
				Profiles.current.journal.AddPage("story_page_22");
			}
		});
	}
	
	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		
		// Zooms are told apart only by name, so these strings must match the zoom scenes' names.
		if(zoom.name == "22_zoom_torch")
		{
			// Возможно, огонь был поджат
			ActivateTorch();
		}
		else if(zoom.name == "22_zoom_lock")
		{
			// Произошло нажатие на кнопку
			// Проверить, открыта ли дверь
			if(OpenDoor())
				PlaySound("22/open_door", false);
		}
	}
	
	/// <summary>
	/// Поместить горящий факел
	/// </summary>
	private void ActivateTorch()
	{
		// Burning takes precedence over in place; with neither flag set the torch stays hidden.
		if(GameState.Has("22_torch_burns"))
		{
			// Факел горит от зажигалки, включаем мигающий огонь с триком
            PlaySound("22/interNoise_torch_burn", true);
            
			m_animTorch.Show();
			m_animTorch.Play();
		}
		// Иначе факел в держалке, но не горит
		else if(GameState.Has("22_torch_inplace"))
		{
			m_layerTorch.Show();
		}
	}
	
	/// <summary>
	/// Открывает дверь, если она уже отперта
	/// </summary>
	private bool OpenDoor()
	{
		if(GameState.Has("22_door_open"))
		{
			// Дверь отперта, показываем открывшуюся
			m_animDust.opacity = 1;
			m_animDoorOpen.Show();
			m_animDoorOpen.Play();
			
			m_portalForward.Show();
			
			m_zoneTakeNote.Hide();
			if(m_layerNote != null)
				m_layerNote.Hide();
			
			return true;
		}
		
		return false;
	}
}
