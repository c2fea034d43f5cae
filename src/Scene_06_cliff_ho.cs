/*
 * Sets up a hidden-object scene whose content depends on the HO progress level read in Start.
 * Awake stops and hides the animations and props that a puzzle reveals later, so Start shows them
 * only when the level and saved state need them. Start builds the random task list and creates the
 * chest zone that reveals a set of objects. On level 1 it then wires the scissors-on-rope and
 * axe-on-log puzzles, and on level 4 the needle-on-patch puzzle. Saved GameState flags and each
 * task's enclosed state decide whether a puzzle plays live or its end result is shown at once on a
 * return visit.
 */
using System.Collections.Generic;
using UnityEngine;

public class Scene_06_cliff_ho : HiddenObjectScene
{
    [SerializeField] private CompositionSequence m_ropeCuttingAnim;
    [SerializeField] private Sprite m_scissors;

    [SerializeField] private ActiveZone m_zoneOpenChest;
    [SerializeField] private CompositionSequence m_patchAnim;
    [SerializeField] private Sprite m_needle;

    [SerializeField] private ActiveZone m_zoneApplyNeedle;
    [SerializeField] private Sprite m_patch;

    [SerializeField] private CompositionSequence m_axeAnim;
    [SerializeField] private Sprite m_axe;
    [SerializeField] private Sprite m_chip;

    [SerializeField] private Sprite m_layerWood;

    public override void Awake()
    {
        base.Awake();
        m_returnLocationID = "06_cliff";

        // The scissors, axe and needle are not hidden here; they stay visible until a level branch
        // in Start hides or destroys them.
        m_ropeCuttingAnim.Stop();
        m_patchAnim.Hide();
        m_patchAnim.Stop();
        m_patch.Hide();
        m_zoneApplyNeedle.Hide();
        m_axeAnim.Hide();
        m_axeAnim.Stop();
        m_chip.Hide();
        m_layerWood.Hide();

        ShowTipOnClick(m_zoneApplyNeedle, "06_ho_patch");
    }

    public override void Start()
    {
        base.Start();
        // Called before GetState, so the level read on the next line includes this progress step.
        HOState.ProgressTo(name, 1);
        int level = HOState.GetState(name);
        // Six of these names are among the objects the chest zone reveals, and chisel, patch and
        // chip get their own tasks below, so the random pick must not take them.
        List<string> excluded = new List<string>
        {
            "chisel",
            "saw",
            "french_horn",
            "sailing_boat",
            "cat",
            "gun",
            "doll",
            "spider",
            "patch",
            "chip"
        };
        // Level 1 builds a list of 11 tasks and every other level builds 13, none of them from the
        // excluded names.
        PrepareTaskList(level == 1 ? 11 : 13, excluded);

        HiddenObjectActiveZone chestActiveZone = CreateActiveZone(m_zoneOpenChest, GetObject<ActiveZone>("zone_box_close", true),
            new string[]
                {
                    "layer_french_horn",
                    "french_horn",
                    "sailing_boat",
                    "layer_cat",
                    "cat",
                    "layer_gun",
                    "gun",
                    "layer_doll",
                    "doll",
                    "spider",
                    "layer_chest_open"
                },
            level == 1 ? 2 : 0, "06_ho_chest");

        // Starts inactive. On level 1 the rope cut activates it, or a revisit after the cut does.
        // On level 4 it is disabled instead.
        chestActiveZone.Deactivate();

        // Stores the random list before the level-specific tasks below are added to it.
        StoreTaskList();

        if (level == 1)
        {
            m_targetToolID = "06_chisel";

            AddFindObjectTask("chisel");

            // This flag is set when the rope is cut. Once it exists, the rope animation and
            // scissors are destroyed and the chest opens straight away.
            if (!GameState.Has(name + "_iaz_act1"))
            {
                RegisterHintRedirecting(m_zoneOpenChest, m_scissors);
                AddAttractionStar(m_scissors);

                m_scissors.onMouseDown = delegate
                {
                    PlaySound("06/ho_take_scissors");
                    DragItem(m_scissors,
                        delegate(Vector2 mp)
                        {
                            // Returns true only when the scissors are released over the chest
                            // zone; any other drop returns false and changes no state.
                            if (App.HitTestItem(m_zoneOpenChest.GetComponent<Collider>()))
                            {
                                PlaySound("06/ho_rope");
                                PlaySound("06/ho_cut_rope");
                                GameState.Set(name + "_iaz_act1");
                                // On the first visit, only this delayed callback turns the chest
                                // on; the revisit branch below activates it directly.
                                gameObject.AddComponent<Timer>().Init(1f,
                                    timer => { chestActiveZone.activated = true; });
                                m_scissors.Hide();
                                m_ropeCuttingAnim.Show();
                                m_ropeCuttingAnim.GetObject<CompositionSequence>("britva_2_5").opacity = 1f;
                                m_ropeCuttingAnim.Play();
                                m_ropeCuttingAnim.onFinish += delegate { Destroy(m_ropeCuttingAnim.gameObject); };
                                return true;
                            }
                            return false;
                        });
                };
            }
            else
            {
                Destroy(m_ropeCuttingAnim.gameObject);
                Destroy(m_scissors.gameObject);
                chestActiveZone.Activate();
            }

            // While the chip task is still enclosed, the axe must be clicked to free it. Otherwise
            // the split wood and the chip are shown at once and the axe is hidden.
            FindObjectTask findChip = AddFindEnclosedObjectTask("chip");

            if (findChip.enclosed)
            {
                AddAttractionStar(m_axe);
                m_axe.cursor = Cursor.Type.HandAnimated;

                m_axe.onMouseClick += delegate
                {
                    PlaySound("06/ho_axe");
                    m_axeAnim.Show();
                    m_axeAnim.Play();
                    m_axe.Hide();

                    // The chip task becomes findable only after the chop animation has finished,
                    // not when the axe is clicked.
                    m_axeAnim.onFinish += delegate
                        {
                            m_layerWood.Show();
                            m_chip.Show();
                            ActivateEnclosedTask(findChip);
                            m_axeAnim.Hide();
                        };
                };
            }
            else
            {
                m_layerWood.Show();
                Destroy(m_axeAnim.gameObject);
                m_chip.Show();
                m_axe.Hide();
            }
        }

        // Level 4 shows the state left by the level 1 puzzles: the wood is split, the axe and
        // scissors are gone, and the chest zone is disabled.
        if (level == 4)
        {
            m_layerWood.Show();
            m_axe.Hide();
            m_scissors.Hide();
            m_zoneApplyNeedle.Show();
            chestActiveZone.Disable();

            m_targetToolID = "06_saw";

            m_needle.cursor = Cursor.Type.HandAnimated;

            FindObjectTask findPatch = AddFindEnclosedObjectTask("patch");

            // While the patch is enclosed, the needle must be dragged onto the torn zone. The
            // patch task activates only when the sewing animation ends.
            if (findPatch.enclosed)
            {
                RegisterHintRedirecting(findPatch.trigger, m_needle);
                AddAttractionStar(m_needle);
                AddAttractionStar(m_zoneApplyNeedle);

                m_needle.onMouseDown = delegate
                {
                    PlaySound("common/take_item");
                    DragItem(m_needle,
                        delegate(Vector2 mp)
                        {
                            if (App.HitTestItem(m_zoneApplyNeedle.GetComponent<Collider>()))
                            {
                                PlaySound("06/ho_sew");
                                m_zoneApplyNeedle.Hide();
                                m_needle.Hide();
                                m_patchAnim.Show();
                                m_patchAnim.Play();
                                m_patchAnim.onFinish += delegate
                                    {
                                        m_patch.Show();
                                        Destroy(m_patchAnim.gameObject);
                                        ActivateEnclosedTask(findPatch);
                                    };
                                return true;
                            }
                            return false;
                        });
                };
            }
            else
            {
                // On a return visit the sewing is skipped: its animation, the needle and the zone
                // are removed, and the finished patch is shown.
                Destroy(m_patchAnim.gameObject);
                Destroy(m_needle.gameObject);
                m_zoneApplyNeedle.Hide();
                m_patch.Show();
            }

            AddFindObjectTask("hacksaw");
            // The chisel found on level 1 is hidden on level 4.
            HideItem("chisel");
        }

        SetZoneInversedObjects(chestActiveZone, new [] { "wooden_mug", "broom" });

        // Runs for every level, after the random list and all level-specific tasks are in place.
        TaskListGenerated();
    }
}
