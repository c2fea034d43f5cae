/*
 * Runs the hidden-object scene behind the broken window in rounds chosen by its HOState. State 1
 * targets the lock part and locks the heart and the box behind a cutter and a device. Any other
 * state targets the ladle, and state 4 adds a spider that a fly frees. Start prepares the task
 * list, creates the box zone, stores the list, then adds the round's plain and enclosed tasks
 * before TaskListGenerated. Drag handlers keep progress in GameState and in enclosed tasks, so a
 * revisit rebuilds the solved state instead of replaying puzzles.
 */
using UnityEngine;
using System.Collections.Generic;

public class Scene_03_boat_street_ho : HiddenObjectScene {

	[SerializeField] private Sprite m_device;
	[SerializeField] private Sprite m_deviceInplace;
	[SerializeField] private Sprite m_cutter;
	[SerializeField] private Sprite m_heard;
	[SerializeField] private Sprite m_layerHeard;
	[SerializeField] private ActiveZone m_zoneApplyCutter;
	[SerializeField] private ActiveZone m_zoneOpenBox;
	[SerializeField] private Sprite m_noteBig;
	[SerializeField] private CompositionSequence m_spiderRunAnim;
	[SerializeField] private CompositionElement m_spider;
	[SerializeField] private CompositionSequence m_heardAnim;
	[SerializeField] private Sprite m_fly;
	[SerializeField] private ActiveZone m_zoneApplyFly;

	public override void Awake() {
	
		base.Awake();

		// Leaving the scene returns to the boat street.
		m_returnLocationID = "03_boat_street";

		// Inits
		m_spiderRunAnim.Hide();
		m_spiderRunAnim.Stop();
		
		m_fly.Hide();

		m_heardAnim.Stop();
		m_layerHeard.Hide();

		ShowTipOnClick(m_zoneApplyCutter, "03_ho_heart");
	}

	public override void Start() {
		
		base.Start();

		// Entering the scene removes the journal goal that the boat street intro added.
		Profiles.current.journal.GoalsRemove("goals_page_3_0");

		HOState.ProgressTo(name, 1);

		ShowTipOnClick(m_zoneApplyFly, "03_ho_zone_fly");

		int hoState = HOState.GetState(name);

		// In state 1 the scene targets 03_lock_part and tracks 10 items; any other state targets
		// 03_laddle and tracks 13.
		m_targetToolID = (hoState == 1) ? "03_lock_part" : "03_laddle";

		PrepareTaskList(
			(hoState == 1) ? 10 : 13,
			new List<string> {
				"fish_head",
				"ladle",
				"anchor",
				"cigar",
				"shell",
				"spoon",
				"jewelry",
				"spoon",
				"anchor",
				"coffee_pot",
				"spider",
				"heard",
				"page"
			}
		);

		// The box opens and closes through the two zones and toggles the listed objects. It starts
		// deactivated and is activated only in state 1, by inserting the device or by the saved
		// flag.
		HiddenObjectActiveZone zoneBox = CreateActiveZone(
			GetObject<ActiveZone>("zone_open_iaz_1", true),
			GetObject<ActiveZone>("zone_close_iaz_1", true), 
			new string[] { "cigar", "shell", "spoon", "jewelry", "layer_anchor", "coffee_pot", "layer_books", "layer_shadow", "layer_box_open" },
			(hoState == 1) ? 2 : 0,
			"03_ho_valtmetr");

		zoneBox.Deactivate();

		StoreTaskList();

		if (hoState == 1) {
			AddFindObjectTask("page", null);

			m_layerHeard.Hide();
			// An enclosed task stays locked until ActivateEnclosedTask runs. When it is no longer
			// enclosed, the heart was already freed on an earlier visit.
			FindObjectTask findHeard = AddFindEnclosedObjectTask("heard", m_heard);

			if (findHeard.enclosed) {
				
				// Hints for the locked heart point to the cutter, the item that unlocks it.
				RegisterHintRedirecting(m_heard, m_cutter);
				
				// Wire up cutter
				AddAttractionStar(m_zoneApplyCutter);
				AddAttractionStar(m_cutter);
				m_cutter.onMouseDown = (cutter) => {
					PlaySound("common/take_item");
					// Only a drop over the heart zone's collider succeeds and returns true; any
					// other drop returns false.
					DragItem(m_cutter, mp => {
						if (App.HitTestItem(m_zoneApplyCutter.GetComponent<Collider>())) {
							PlaySound("03/ho_glass_heart");
							m_cutter.Hide();
							m_zoneApplyCutter.Hide();
							m_heardAnim.Show();
							m_heardAnim.Play();

							// The heart becomes findable only after the shattering animation ends,
							// so it cannot be picked mid-animation.
							m_heardAnim.onFinish += (seq) => {
								ActivateEnclosedTask(findHeard);
								m_layerHeard.Show();
							};

							return true;
						} else
							return false;
					}, null);
				};
			} else {
				// Scene already done
				m_zoneApplyCutter.Hide();
				m_heardAnim.Hide();
				m_cutter.Hide();
				m_heard.Show();
				m_layerHeard.Show();
			}

			// Zone box
			if (!GameState.Has(name + "_iaz_act1")) {
				
				RegisterHintRedirecting(m_zoneOpenBox, m_device);

				AddAttractionStar(m_device);

				m_deviceInplace.Hide();
				m_device.onMouseDown = (handle) => { 
					
					PlaySound("03/mg_take_device");

					DragItem(m_device, mp => { 
						if (App.HitTestItem(m_zoneOpenBox.GetComponent<Collider>())) {

							// Saving this flag lets later visits skip straight to an activated box
							// with the device already in place.
							GameState.Set(name + "_iaz_act1", true);
							zoneBox.activated = true;
							PlaySound("03/mg_insert_device");
							m_device.Hide();
							m_deviceInplace.Show();
							return true;
						} else
							return false;
					}, null);
				};
			} else {
				m_device.Hide();
				m_deviceInplace.Show();
				zoneBox.activated = true;
			}

			m_zoneApplyFly.Hide();
		}

		// State 4 hides everything from the first round, including the page and fish_head items,
		// and disables the box.
		if (hoState == 4) {

			m_heard.Hide();
			m_heardAnim.Hide();
			m_layerHeard.Show();

			HideItem("page");
			HideItem("fish_head");

			m_zoneApplyCutter.Hide();
			m_heardAnim.Hide();
			m_cutter.Hide();

			zoneBox.Disable();
			m_device.Hide();

			FindObjectTask findSpider = AddFindEnclosedObjectTask("spider", m_spider);

			if (findSpider.enclosed) {

				RegisterHintRedirecting(m_spider, m_fly);

				AddAttractionStar(m_zoneApplyFly);
				m_fly.Show();
				AddAttractionStar(m_fly);
				m_fly.onMouseDown = (handle) => { 
					PlaySound("03/mg_take_fly");
					DragItem(m_fly, mp => { 

						App.OverrideCursor();

						if (App.HitTestItem(m_zoneApplyFly.GetComponent<Collider>())) {
							PlaySound("03/ho_spider");
							m_spiderRunAnim.Show();
							m_spiderRunAnim.Play();
							m_fly.Hide();
							// The spider task activates 3 seconds after the drop, which gives the
							// run animation time to play.
							gameObject.AddComponent<Timer>().Init(3, timer => {
								m_spider.StopAnimation();
								ActivateEnclosedTask(findSpider);
							});
							m_zoneApplyFly.Hide();
							return true;
						} else {
							return false;
						}
					}, null);
				};
			} else {
				// The spider was already freed: it is made clickable and its run animation is
				// shown again without the drag puzzle.
				m_spider.ignoreMouse = false;
				m_spiderRunAnim.Show();
				m_spiderRunAnim.Rewind(true);
				m_spider.StopAnimation();

				m_zoneApplyFly.Hide();
			}
		}

		// The last plain task differs by round: fish_head in state 1, ladle otherwise.
		AddFindObjectTask((hoState == 1) ? "fish_head" : "ladle", null);

		SetZoneInversedObjects(zoneBox, "candlestick");
			
		TaskListGenerated();
	}

	/// <summary>
	/// When the base hint picks the spider, the hint points at the fly zone instead, because the
	/// spider can only be freed there.
	/// </summary>
	public override Vector2? HintCandidate() {
		Vector2? ptr = base.HintCandidate();
		if (ptr != null && m_lastHintedName == "spider")
			return m_zoneApplyFly.transform.position;

		return ptr;
	}

	/// <summary>
	/// Picking the page for the first time adds a journal page and shows the note full size. The
	/// pick completes only when the postcard closes. Completed tasks and all other items go through
	/// the base handling.
	/// </summary>
	public override void OnItemPick(Task task) {

		// Special processing when the page is found
		if (!task.complete && (task as FindObjectTask).reference.name == "page") {
			
			Profiles.current.journal.AddPage("story_page_4_Note");
			void postCardComplete() {
				OnItemPickNow(task as FindObjectTask);
			}
		
			ShowPostCard(m_noteBig, postCardComplete);
		} else
			base.OnItemPick(task);
	}
}
