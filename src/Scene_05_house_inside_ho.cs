/*
 * Runs a hidden-object scene whose content depends on the HOState value for this scene. Awake
 * rewinds and stops the animations, hides their results and sets click tips on the three apply
 * zones. Start calls ProgressTo before GetState, prepares and stores the task list, then wires the
 * enclosed tasks for the state it read. In state 1 the key is freed by dragging the hammer onto
 * the wall and the flour by dragging the spike into the mortar. In state 4 the wolf comes from
 * clicking the amulet and the pearl from dragging the knife onto the shell. A task that is no
 * longer enclosed is put straight into its finished look, and TaskListGenerated runs only after
 * every branch has added its tasks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Scene_05_house_inside_ho : HiddenObjectScene
{
    /// <summary>
    /// Wall-breaking sequence: it plays when the hammer is dropped on m_zoneApplyHammer, and it is
    /// destroyed outright when the key task is already open.
    /// </summary>
    [SerializeField]
    private CompositionSequence m_animBrakeWall;

    [SerializeField]
    private CompositionSequence m_openShell;

    [SerializeField]
    private CompositionElement m_hammer;

    [SerializeField]
    private CompositionElement m_key;

    [SerializeField]
    private CompositionElement m_knife;

    [SerializeField]
    private CompositionElement m_pearl;

    [SerializeField]
    private ActiveZone m_zoneApplyKnife;

    [SerializeField]
    private ActiveZone m_zoneApplyHammer;

    /// <summary>
    /// In state 4 a click on the closed amulet cross-fades it to the open sprite and opens the wolf
    /// task.
    /// </summary>
    [SerializeField]
    private Sprite m_amuletOpen;

    [SerializeField]
    private Sprite m_amuletClosed;

    /// <summary>
    /// Mortar sequence: its onFinish handler shows the flour, opens the flour task and then
    /// destroys the sequence's own object.
    /// </summary>
    [SerializeField]
    private CompositionSequence m_animMortar;

    /// <summary>
    /// Shown in place of m_spike once the spike is dropped on the mortar zone.
    /// </summary>
    [SerializeField]
    private Sprite m_spikeInMortar;

    [SerializeField]
    private Sprite m_spike;

    [SerializeField]
    private ActiveZone m_zoneApplySpike;

    [SerializeField]
    private Sprite m_flour;

    public override void Awake()
    {
        base.Awake();

        m_returnLocationID = "05_house_inside";

        // place bricks and hide trigger sprite

        m_animBrakeWall.Rewind(false);
        m_hammer.pos = new Vector2(405.0f, -263.0f);

        // do not play animation

        m_animBrakeWall.Stop();
        m_openShell.Stop();

        // Nothing plays until a drop handler from Start calls Play, and the spike-in-mortar and
        // flour results stay hidden until a drop or a solved branch shows them.
        m_animMortar.Stop();
        m_spikeInMortar.Hide();
        m_flour.Hide();

        ShowTipOnClick(m_zoneApplyKnife, new string[] { "05_ho_open_shell" });
        ShowTipOnClick(m_zoneApplyHammer, new string[] { "05_ho_break_wall" });
        ShowTipOnClick(m_zoneApplySpike, new string[] { "05_ho_mortar" });
    }

    public override void Start()
    {
        base.Start();

        // ProgressTo runs before GetState so the value read here includes that progress. State 1
        // targets "05_bolt_cutters" and adds a find task for "boltcutters"; any other value, for
        // example 4, targets "05_shovel" and adds one for "shovel".
        HOState.ProgressTo(name, 1);
        int state = HOState.GetState(name);

        m_targetToolID = (state == 1) ? "05_bolt_cutters" : "05_shovel";

        // These names go to PrepareTaskList together with the count 12. Several of them are added
        // back below as the target or as enclosed tasks.
        List<string> hidden = new List<string>() { 
            "boltcutters",
            "shovel", 
            "iron",
            "key", 
            "pearl",
            "wolf",
            "flour",
            "screwdriver",
            "wrench",
        };

        PrepareTaskList(12, hidden);
        StoreTaskList();

        AddFindObjectTask((state == 1) ? "boltcutters" : "shovel");

        // In state 4 the sought tool is the shovel, so the bolt cutters item is removed from the
        // scene.
        if (state == 4)
        {
            HideItem("boltcutters");
        }

        if (state == 1)
        {
            m_knife.Hide();
            m_zoneApplyKnife.Hide();

            FindObjectTask taskKey = AddFindEnclosedObjectTask("key", m_key);

            if (taskKey.enclosed)
            {
                // While the key is enclosed, hints for it point at the hammer.
                RegisterHintRedirecting(m_key, m_hammer);

                AddAttractionStar(m_zoneApplyHammer);
                AddAttractionStar(m_hammer);

                if (m_hammer.userInfo.ContainsKey("sparkle"))
                {
                    (m_hammer.userInfo["sparkle"] as GameObject).transform.localPosition = new Vector3(-1.5f, 108.0f, -1.0f);
                }

                // This assignment replaces any earlier mouse-down handler on the hammer. The spike
                // below uses += instead.
                m_hammer.onMouseDown = delegate(MouseResponder handle)
                {
                    PlaySound("common/take_item");

                    // The grip point is switched to (45, 175) for the drag. Both drag callbacks
                    // put the saved hot spot back, so it is restored whether or not the drop is
                    // accepted.
                    var reserveHotSpot = m_hammer.hotSpot;

                    m_hammer.hotSpot = new Vector2(45.0f, 175.0f);
                    m_hammer.Resize();

                    DragItem(m_hammer, (Vector2 mp) =>
                    {
                        m_hammer.hotSpot = reserveHotSpot;
                        m_hammer.Resize();

                        if (App.HitTestItem(m_zoneApplyHammer.GetComponent<Collider>()))
                        {
                            // use tool

                            m_hammer.ignoreMouse = true;
                            m_zoneApplyHammer.Hide();

                            PlaySound("05/ho_hammer");
                            m_animBrakeWall.Play();
                            // After 2 seconds, which is the time given to the wall animation, the
                            // key task opens and the key is moved to z -250, the same depth the
                            // solved branch uses.
                            gameObject.AddComponent<Timer>().Init(2.0f, delegate(Timer timer)
                            {
                                ActivateEnclosedTask(taskKey);

                                m_key.z = -250.0f;
                            });

                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    },
                    delegate(Vector2 mp)
                    {
                        m_hammer.hotSpot = reserveHotSpot;
                        m_hammer.Resize();
                    });
                };
            }
            else
            {
                m_zoneApplyHammer.Hide();
                m_hammer.Hide();

                // The key is reparented to this scene before the wall object is destroyed, so
                // Destroy cannot take the key along if it sat under that object.
                m_key.transform.parent = transform;
                m_key.z = -250.0f;

                Destroy(m_animBrakeWall.gameObject);
                m_key.ignoreMouse = false;
            }

            FindObjectTask taskFlour = AddFindEnclosedObjectTask("flour", m_flour);

            if (taskFlour.enclosed)
            {
                RegisterHintRedirecting(m_flour, m_spike);

                AddAttractionStar(m_spike);
                AddAttractionStar(m_zoneApplySpike);

                // Mouse-down handling for the spike is added with += rather than replacing an
                // existing handler.
                m_spike.onMouseDown += delegate(MouseResponder spike)
                {
                    PlaySound("common/take_item");
                    DragItem(m_spike, (Vector2 mp) =>
                    {
                        if (App.HitTestItem(m_zoneApplySpike.GetComponent<Collider>()))
                        {
                            PlaySound("05/ho_flour");

                            m_spike.Hide();
                            m_spikeInMortar.Show();
                            m_zoneApplySpike.Hide();

                            // onFinish is subscribed just after Play. The flour appears and its
                            // task opens only when the mortar sequence ends.
                            m_animMortar.Play(); m_animMortar.onFinish += delegate(CompositionSequence seq)
                            {
                                m_flour.Show();
                                ActivateEnclosedTask(taskFlour);
                                Destroy(m_animMortar.gameObject);
                            };
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    },
                    null);
                };
            }
            else
            {
                // Flour already found: the mortar and spike are removed and the flour is simply
                // shown.
                Destroy(m_animMortar.gameObject);
                m_spike.Hide();
                m_flour.Show();

                m_zoneApplySpike.Hide();
            }
        }

        if (state == 4)
        {
            // State 4 has no use for the spike and mortar, so they are hidden or destroyed.
            m_zoneApplySpike.Hide();
            Destroy(m_animMortar.gameObject);
            Destroy(m_spike.gameObject);

            FindObjectTask taskWolf = AddFindEnclosedObjectTask("wolf");
            if (taskWolf.enclosed)
            {
                AddAttractionStar(m_amuletClosed);
                // The animated hand cursor marks the closed amulet as clickable. It returns to
                // Default after the click.
                m_amuletClosed.cursor = Cursor.Type.HandAnimated;
                m_amuletClosed.onMouseClick += delegate(MouseResponder amulet)
                {
                    PlaySound("05/open_amulet");
                    // The open and closed sprites cross-fade over 1 second, while a TimeBomb hides
                    // the closed sprite after 0.2 seconds.
                    m_amuletClosed.FadeOut(1.0f);
                    m_amuletOpen.FadeIn(1.0f);

                    m_amuletClosed.cursor = Cursor.Type.Default;
                    ActivateEnclosedTask(taskWolf);

                    var cmp = gameObject.AddComponent<TimeBomb>().Initialize(0.2f);
                    cmp.OnTime += delegate()
                    {
                        m_amuletClosed.Hide();
                    };
                };
            }
            else
            {
                // Wolf already found: the open amulet is shown at full opacity and the closed one
                // is hidden.
                m_amuletOpen.opacity = 1.0f;
                m_amuletClosed.Hide();
            }

            m_hammer.Hide();
            m_zoneApplyHammer.Hide();

            FindObjectTask taskPearl = AddFindEnclosedObjectTask("pearl", m_pearl);

            if (taskPearl.enclosed)
            {
                RegisterHintRedirecting(m_pearl, m_knife);

                AddAttractionStar(m_zoneApplyKnife);
                // Picking up the knife switches its grip to (110, 20), adds an attraction star to
                // it and forces the Hand cursor. Both drag callbacks restore the saved hot spot.
                m_knife.onMouseDown = delegate(MouseResponder handle)
                {
                    PlaySound("05/ho_take_knife");

                    Vector2 hotSpot = m_knife.hotSpot;
                    m_knife.hotSpot = new Vector2(110.0f, 20.0f);
                    m_knife.Resize();
                    AddAttractionStar(m_knife);
                    App.OverrideCursor(Cursor.Type.Hand);

                    DragItem(m_knife, delegate(Vector2 mp)
                    {
                        m_knife.hotSpot = hotSpot;
                        m_knife.Resize();

                        if (App.HitTestItem(m_zoneApplyKnife.GetComponent<Collider>()))
                        {
                            PlaySound("05/ho_knife");
                            PlaySound("05/ho_broke_shell");

                            m_zoneApplyKnife.Hide();
                            m_knife.ignoreMouse = true;

                            m_openShell.Play();
                            // The pearl task opens 2 seconds after the shell sequence starts.
                            gameObject.AddComponent<Timer>().Init(2.0f, delegate(Timer timer)
                            {
                                ActivateEnclosedTask(taskPearl);
                            });
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    },
                    delegate(Vector2 mp)
                    {
                        m_knife.hotSpot = hotSpot;
                        m_knife.Resize();
                    });
                };
            }
            else
            {
                // Pearl already found: the knife and its zone go away, the shell sequence is
                // rewound with true, and the pearl is shown and made clickable.
                m_zoneApplyKnife.Hide();
                m_pearl.ignoreMouse = false;
                m_knife.Hide();
                m_openShell.Rewind(true);
                m_pearl.Show();
            }
        }

        // This is called last, after whichever state branches ran have added their tasks.
        TaskListGenerated();
    }
}
