/*
 * Runs a hidden-object scene whose tasks depend on a stored state number. In state 1, the player
 * opens a hummingbird to free an enclosed item and finds the golden ring, grape, coins and the
 * anchor tied to tool 111_anchor. State 4 is set after the anchor zoom. It hides those items,
 * reveals the rake under a cover, lets the coal be dragged onto a zone to draw an item, and
 * targets the propeller screw. Each enclosed task is either unlocked by interaction or shown
 * already open.
 */
using System.Collections.Generic;
using UnityEngine;

public class Scene_111_boat_street_ho : HiddenObjectScene
{
    [SerializeField] private Sprite m_layerCover;
    [SerializeField] private ActiveZone m_zoneActiveColibri;
    [SerializeField] private CompositionSequence m_colibri_start_anim;
    [SerializeField] private CompositionSequence m_colibri_cyclic_anim;

    [SerializeField] private Sprite m_coalFromAnim;
    [SerializeField] private ActiveZone m_zoneApplyCoal;
    [SerializeField] private Sprite m_coal;
    [SerializeField] private CompositionSequence m_drawAnim;
    [SerializeField] private Sprite m_layerDraw;

    public Scene_111_boat_street_ho()
    {
    }

    public override void Awake()
    {
        base.Awake();

        m_returnLocationID = "111_boat_street";

        // Every animation and late layer starts stopped or hidden, and Start shows only what the
        // current state needs.
        m_colibri_start_anim.Stop();
        m_colibri_cyclic_anim.Stop();
        m_colibri_cyclic_anim.Hide();
        m_drawAnim.Stop();
        m_zoneApplyCoal.Hide();
        m_layerDraw.Hide();
        m_coalFromAnim.Hide();

        this.ShowTipOnClick(m_zoneApplyCoal, "111_coal");
    }

    public override void Start()
    {
        base.Start();
        PlaySound("CE/111/ho_lamp", true);

        HOState.ProgressTo(this.name, 1);
        int state = HOState.GetState(name);

        PrepareTaskList(state == 1 ? 11 : 13, new List<string>
        {
            "anchor",
            "propeller_screw",
            "calabash_pipe",
            "liquor_glass",
            "rake",
            "golden_ring",
            "grape",
            "coins",
        });

        StoreTaskList();

        if (state == 1)
        {
            // While the task is enclosed, clicking the zone plays the start animation. Only when
            // that animation ends do the looping animation, the looping sound and the task
            // activation follow.
            FindObjectTask colibri = AddFindEnclosedObjectTask("colibri_00_13_10");

            if (colibri.enclosed)
            {
                this.AddAttractionStar(m_zoneActiveColibri);

                m_zoneActiveColibri.onMouseClick += (responder) =>
                {
                    PlaySound("CE/111/ho_colibri");
                    m_zoneActiveColibri.Hide();
                    m_colibri_start_anim.Play();
                    m_colibri_start_anim.onFinish += (anim) =>
                    {
                        PlaySound("CE/111/ho_colibri_cyclic", true);
                        // The looping sound stops when the hummingbird's trigger is clicked.
                        colibri.trigger.onMouseClick += (trigger) =>
                        {
                            StopSound("CE/111/ho_colibri_cyclic");
                        };

                        m_colibri_cyclic_anim.Show();
                        m_colibri_cyclic_anim.Play();
                        m_colibri_start_anim.Hide();
                        ActivateEnclosedTask(colibri);
                    };
                };
            }
            else
            {
                // If the hummingbird is already open, the looping sound plays only when the task
                // still has a trigger; the looping animation is shown either way.
                if (colibri.trigger != null)
                {
                    PlaySound("CE/111/ho_colibri_cyclic", true);
                    colibri.trigger.onMouseClick += (trigger) =>
                    {
                        StopSound("CE/111/ho_colibri_cyclic");
                    };
                }

                m_zoneActiveColibri.Hide();
                m_colibri_cyclic_anim.Show();
                m_colibri_cyclic_anim.Play();
            }

            AddFindObjectTask("golden_ring");
            AddFindObjectTask("grape");
            AddFindObjectTask("coins");

            // The target tool ID is set just before the anchor task and names 111_anchor, the tool
            // the anchor zoom applies.
            m_targetToolID = "111_anchor";
            AddFindObjectTask("anchor");
        }

        if (state == 4)
        {
            m_zoneActiveColibri.Hide();

            // The three state-1 items are hidden, and the cover gets a hand cursor because it
            // covers the rake in this state.
            m_layerCover.cursor = Cursor.Type.HandAnimated;
            HideItem("golden_ring");
            HideItem("grape");
            HideItem("coins");

            FindObjectTask rake = AddFindEnclosedObjectTask("rake");
            // An enclosed rake is revealed by clicking the cover, which fades out and activates
            // the task; otherwise the cover is simply hidden.
            if (rake.enclosed)
            {
                this.AddAttractionStar(m_layerCover);

                m_layerCover.onMouseClick += (responder) =>
                {
                    m_layerCover.FadeOutAndHide();
                    ActivateEnclosedTask(rake);
                };
            }
            else
                m_layerCover.Hide();

            FindObjectTask draw = AddFindEnclosedObjectTask("layer_draw");
            if (draw.enclosed)
            {
                m_zoneApplyCoal.Show();
                m_coal.cursor = Cursor.Type.HandAnimated;

                this.AddAttractionStar(m_coal);
                this.AddAttractionStar(m_zoneApplyCoal);
                // Hints for the drawn item point at the coal, which has to be used first.
                RegisterHintRedirecting(draw.trigger, m_coal);

                m_coal.onMouseClick += (responder) =>
                {
                    PlaySound("common/take_item");

                    // The drop callback returns true only when the coal lands on the apply zone's
                    // collider. The draw animation then plays, and when it ends the drawn layer
                    // appears and the task activates.
                    DragItem(m_coal, (mp) =>
                    {
                        if (App.HitTestItem(m_zoneApplyCoal.GetComponent<Collider>()))
                        {
                            PlaySound("CE/111/ho_draw");
                            m_zoneApplyCoal.Hide();
                            m_coal.Hide();
                            m_coalFromAnim.Show();
                            m_drawAnim.Play();

                            m_drawAnim.onFinish += (anim) =>
                            {
                                m_layerDraw.Show();
                                m_drawAnim.Hide();
                                ActivateEnclosedTask(draw);
                            };
                            return true;
                        }

                        return false;
                    });
                };
            }
            else
            {
                // Already drawn: the final layer is shown without animation.
                m_drawAnim.Hide();
                m_layerDraw.Show();
                m_coal.Hide();
            }

            // Uses tool ID 111_propeller_screw, the same ID the grass zoom's find-tool task hands
            // out.
            m_targetToolID = "111_propeller_screw";
            AddFindObjectTask("propeller_screw");
        }

        this.TaskListGenerated();
    }
}
