/*
 * Builds the downstairs hidden-object scene according to the HOState value for this scene's name.
 * State 1 adds the pipe, glass and crowbar targets. It also adds two enclosed targets, unlocked by
 * dragging chalk onto a half heart and a knife onto a pumpkin. State 4 adds the gong target and an
 * enclosed cat revealed by opening a cover. Other states get only the shared setup. Start ends
 * with TaskListGenerated once the tasks for the state are added.
 */
using UnityEngine;
using System.Collections.Generic;

public class Scene_105_downstairs_ho : HiddenObjectScene
{
	[SerializeField] ActiveZone m_zoneBoxOpen;
	[SerializeField] CompositionSequence m_hartAnim;
	[SerializeField] Sprite m_halfHart;
	[SerializeField] ActiveZone m_zoneApplyChalk;
	[SerializeField] Sprite m_chalk;
	[SerializeField] CompositionSequence m_pumpkinAnim;
	[SerializeField] Sprite m_knife;
	[SerializeField] Sprite m_knifeFromAnim;
	[SerializeField] Sprite m_pumpkinOver;
	[SerializeField] ActiveZone m_zoneApplyKnife;
	[SerializeField] CompositionSequence m_coverAnim;
	[SerializeField] ActiveZone m_zoneOpenCover;

	public override void Awake()
	{
		base.Awake();

		m_returnLocationID = "105_downstairs";

		m_hartAnim.Hide();
		m_hartAnim.Stop();

		m_pumpkinAnim.Hide();
		m_pumpkinAnim.Stop();
		m_knife.Hide();

		m_coverAnim.Stop();
		m_zoneOpenCover.Hide();

		ShowTipOnClick(m_zoneApplyKnife, "105_pumpkin");
		ShowTipOnClick(m_zoneApplyChalk, "105_draw_heart");
	}

	public override void Start()
	{
		base.Start();

		HOState.ProgressTo(name, 1);
		int state = HOState.GetState(name);
		// Seven required IDs covering the targets of both configurations are passed to
		// PrepareTaskList.
		List<string> requiredIDList = new List<string>
		(
			new List<string>()
			{
				{ "crowbar" },
				{ "gong" },
				{ "gold_bow" },
				{ "charri" },
				{ "postage_stamp" },
				{ "calabash_pipe" },
				{ "liquor_glass" }
			}
		);

		// The list size passed is 10 in state 1 and 11 in any other state.
		PrepareTaskList(state == 1 ? 10 : 11, requiredIDList);

		// The box zone groups the bow, charri and stamp items and their layers. Its last argument
		// is 2 in state 4 and 0 otherwise, and opening it plays a sound.
		CreateActiveZone
		(
			m_zoneBoxOpen,
			null,
			new string[]
			{
				"gold_bow",
				"charri",
				"layer_charri",
				"postage_stamp",
				"layer_box_open"
			},
			state == 4 ? 2 : 0
		).onOpen += () =>
		{
			PlaySound("CE/105/ho_open_box");
		};

		StoreTaskList();

		if (state == 1)
		{
			m_zoneBoxOpen.Hide();

			AddFindObjectTask("calabash_pipe");
			AddFindObjectTask("liquor_glass");

			// Creating task manually for no confuse
			FindObjectTask hart = AddFindEnclosedObjectTask("hart_all_1");

			// While the heart is enclosed, hints for it point at the chalk instead. Dropping the
			// chalk on its zone plays the heart animation, fades the half heart after 1 second and
			// activates the heart task after 2 seconds, so the target appears after the drawing.
			if (hart.enclosed)
			{
				AddAttractionStar(m_chalk);
				AddAttractionStar(m_zoneApplyChalk);
				RegisterHintRedirecting(hart.trigger, m_chalk);

				m_chalk.onMouseDown = delegate (MouseResponder responder)
				{
					PlaySound("common/take_item");
					DragItem
					(
						m_chalk,
						(mp) =>
						{
							if (App.HitTestItem(m_zoneApplyChalk.GetComponent<Collider>()))
							{
								PlaySound("CE/105/ho_use_chalk");

								AddTimer(1f, (t) =>
								{
									// Not animated, FadeOut anim unknown for this object
									m_halfHart.FadeOut(1f);
								});

								AddTimer(2f, (t) =>
								{
									ActivateEnclosedTask(hart);
								});

								m_chalk.Hide();
								m_hartAnim.Show();
								m_hartAnim.Play();
								m_zoneApplyChalk.Hide();
								return true;
							}

							return false;
						}
					);
				};
			}
			else
			{
				// Thats not a bug, not a fuba
				Destroy(m_halfHart.gameObject);
				// Here the heart is already unlocked. The chalk pieces go, and the heart's
				// reference sprite is shown directly.
				Destroy(m_chalk.gameObject);
				m_zoneApplyChalk.Hide();
				hart.reference.GetComponent<Sprite>().Show();
			}


			// Creating task manually for no confuse
			FindObjectTask pumpkin = AddFindEnclosedObjectTask("pumpkin_cut_4");
			// The knife starts as its own layer while the animation's copy of it is hidden. A
			// successful drop swaps them before playing.
			m_pumpkinAnim.Show();
			m_knifeFromAnim.Hide();
			m_knife.Show();

			// Same pattern as the heart: hints redirect to the knife, and a drop on the pumpkin
			// zone plays the cut and activates the pumpkin task after 2 seconds.
			if (pumpkin.enclosed)
			{
				AddAttractionStar(m_knife);
				AddAttractionStar(m_zoneApplyKnife);
				RegisterHintRedirecting(pumpkin.trigger, m_knife);

				m_knife.onMouseDown = delegate (MouseResponder responder)
				{
					PlaySound("common/take_item");
					DragItem
					(
						m_knife,
						(mp) =>
						{
							if (App.HitTestItem(m_zoneApplyKnife.GetComponent<Collider>()))
							{
								PlaySound("CE/105/ho_pumpkin");

								AddTimer(2f, (t) =>
								{
									ActivateEnclosedTask(pumpkin);
								});

								m_knife.Hide();
								m_pumpkinAnim.Show();
								m_knifeFromAnim.Show();
								m_pumpkinAnim.Play();
								m_zoneApplyKnife.Hide();

								return true;
							}

							return false;
						}
					);
				};
			}
			else
			{
				Destroy(m_knife.gameObject);
				m_zoneApplyKnife.Hide();
				m_pumpkinAnim.Hide();

				// The reference sprite is forced opaque and shown only while the pumpkin target is
				// not yet found. The overlay is shown in either case.
				if (!pumpkin.complete)
				{
					Sprite pumpkinReference = pumpkin.reference.GetComponent<Sprite>();
					pumpkinReference.opacity = 1f;
					pumpkinReference.Show();
				}

				m_pumpkinOver.Show();
			}

			// The crowbar is this configuration's target tool and gets its own find task.
			m_targetToolID = "105_crowbar";
			AddFindObjectTask("crowbar");
		}
		else if (state == 4)
		{
			// State 4 removes the chalk and knife pieces, since those targets belong to state 1.
			Destroy(m_halfHart.gameObject);
			Destroy(m_chalk.gameObject);
			m_zoneApplyChalk.Hide();

			m_zoneApplyKnife.Hide();
			
			m_zoneOpenCover.Show();

			FindObjectTask cat = AddFindEnclosedObjectTask("layer_cat");

			// With the cat enclosed, clicking the cover hides the zone and plays the cover
			// animation. The cat task activates only when the animation finishes. Otherwise the
			// cover is simply hidden.
			if (cat.enclosed)
			{
				m_zoneOpenCover.onMouseClick += delegate (MouseResponder responder)
				{
					PlaySound("CE/105/ho_open_barrel");
					m_zoneOpenCover.Hide();
					m_coverAnim.Play();

					m_coverAnim.onFinish += delegate (CompositionSequence anim)
					{
						ActivateEnclosedTask(cat);
					};
				};
			}
			else
			{
				m_coverAnim.Hide();
				m_zoneOpenCover.Hide();
			}

			// The gong replaces the crowbar as target tool, and the pipe and glass from state 1
			// are hidden.
			m_targetToolID = "105_gong";
			AddFindObjectTask("gong");
			HideItem("calabash_pipe");
			HideItem("liquor_glass");
		}

		TaskListGenerated();
	}
}
