/*
 * Builds this hidden-object scene for the stage read from HOState after moving it to stage 1. In
 * stage 1 items go into a chest, a camera animation must release the enclosed camera_2 task, and
 * the funnel is the target. In stage 4 the mallet also goes into the chest, and the banana must be
 * dragged onto the scales to release arrow_2. PrepareTaskList, the chest zone, StoreTaskList, the
 * stage's tasks and TaskListGenerated run in that order.
 */
using UnityEngine;
using System.Collections.Generic;

public class Scene_108_cave_bridge_ho : HiddenObjectScene
{
	[SerializeField]
	ActiveZone m_zoneChestOpen;

	[SerializeField]
	ActiveZone m_zoneActivateCamera;

	[SerializeField]
	CompositionSequence m_cameraAnim;

	[SerializeField]
	CompositionSequence m_weightAnim;

	[SerializeField]
	ActiveZone m_zoneApplyBanan;

	[SerializeField]
	Sprite m_banan;

	[SerializeField]
	Sprite m_bananFromAnim;

	public override void Awake()
	{
		base.Awake ();

		m_returnLocationID = "108_cave_bridge";

		m_cameraAnim.Stop();
		m_weightAnim.Stop();
		m_bananFromAnim.Hide();

		ShowTipOnClick(m_zoneApplyBanan, "108_scales");
	}
	
	public override void Start()
	{	
		base.Start();

		HOState.ProgressTo(name, 1);
		int HOStage = HOState.GetState(name);
		var requiredIDList = new List<string>(){"funnel", "mallet", "clothespin", "mouse", "spyglass", "thimble"};
		// Stage 1 lists 11 tasks; any other stage lists 13.
		PrepareTaskList( (HOStage == 1) ? 11 : 13 , requiredIDList);
		// Stays null unless the stage is 1 or 4; only stage 4 later hands it to
		// AddFindObjectTaskToActiveZone.
		HiddenObjectActiveZone triggerChest = null;

		if (HOStage == 1)
		{
			triggerChest = CreateActiveZone(m_zoneChestOpen, null, new string[]{"mouse", 
																				"layer_bag",
																				"layer_clothespin",
																				"clothespin", 
																				"layer_spyglass",
																				"spyglass",
																				"thimble",
																				"layer_open_bag"}, 
																				2); 
			triggerChest.onOpen += ()=>
			{
				PlaySound("CE/108/ho_open_chest");
				GetObject<Sprite>("layer_close_bag").visible = false;
			};
		}	
		else if (HOStage == 4)
		{
			triggerChest = CreateActiveZone(m_zoneChestOpen, null, new string[]{"mouse", 
																				"layer_bag", 
																				"mallet",
																				"layer_clothespin", 
																				"clothespin", 
																				"layer_spyglass",
																				"spyglass",
																				"thimble",
																				"layer_open_bag"}); 
			triggerChest.onOpen += ()=>
			{
				PlaySound("CE/108/ho_open_chest");
				GetObject<Sprite>("layer_close_bag").visible = false;
			};
		}

		StoreTaskList();

		if (HOStage == 1)
		{
			m_zoneApplyBanan.Hide();
			// The banana and mallet belong to stage 4, so in stage 1 the banana ignores clicks and
			// the mallet is hidden.
			m_banan.ignoreMouse = true;
			HideItem("mallet");
			m_targetToolID = "108_funnel";
			var camera = AddFindEnclosedObjectTask("camera_2");
			// While the camera is still enclosed, a click plays the camera animation and its end
			// releases the task. Otherwise it was released earlier, so the animation is rewound
			// and the camera sprite is shown.
			if (camera.enclosed)
			{
				AddAttractionStar(m_zoneActivateCamera);
				m_zoneActivateCamera.onMouseClick += (MouseResponder responder)=>
				{
					PlaySound("CE/108/ho_camera");
					m_zoneActivateCamera.Hide();
					m_cameraAnim.Play();
					m_cameraAnim.onFinish += (CompositionSequence anim)=>
					{
						ActivateEnclosedTask(camera);
					};
				};
			} else
			{
				m_zoneActivateCamera.Hide();
				m_cameraAnim.Rewind(true);
				camera.reference.GetComponent<Sprite>().Show();
			}
			AddFindObjectTask("funnel");
		} else if (HOStage == 4)
		{
			m_zoneActivateCamera.Hide();
			m_cameraAnim.Hide();
			var arrow = AddFindEnclosedObjectTask("arrow_2");
			if (arrow.enclosed)
			{
				AddAttractionStar(m_zoneApplyBanan);
				AddAttractionStar(m_banan);
				// Hints for the enclosed arrow point at the banana instead.
				RegisterHintRedirecting(arrow.trigger, m_banan);
				m_banan.onMouseClick += (MouseResponder responder)=>
				{
					PlaySound("common/take_item");
					DragItem(m_banan, (Vector2 mp)=>
					{
						// The callback's result says whether the drop landed on the scales
						// collider; only then does the weight animation run and release the arrow.
						if (App.HitTestItem(m_zoneApplyBanan.GetComponent<Collider>()))
						{
							PlaySound("CE/108/ho_bananas");
							m_banan.Hide();
							m_bananFromAnim.Show();
							m_zoneApplyBanan.Hide();
							m_weightAnim.Play();
							m_weightAnim.onFinish += (CompositionSequence anim)=>
							{
								ActivateEnclosedTask(arrow);
							};
							return true;
						}
						return false;
					});
				};
			} else
			{
				m_zoneApplyBanan.Hide();
				m_banan.Hide();
				m_bananFromAnim.Show();
				m_weightAnim.Rewind(true);
				// The arrow was already released, so its sprite is made clickable without running
				// the weight animation.
				arrow.reference.GetComponent<Sprite>().ignoreMouse = false;
			}
			m_targetToolID = "108_mallet";
			// The mallet task sits inside the chest, matching the mallet entry in the stage 4
			// chest list.
			AddFindObjectTaskToActiveZone(triggerChest, "mallet");
		}
		TaskListGenerated();
	}
}
