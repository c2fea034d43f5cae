/*
 * Hidden-object round in the underground room, run as stage 1 or stage 4 according to HOState.
 * Start builds the item list, wraps the chest and the fish mouth in openable zones, stores the
 * list, and then sets up the stage. In stage 1 the poison bottle is an enclosed task. The bottle
 * must be dragged onto the apply zone, which removes the props and plays the snake animation
 * before the task activates. Meanwhile a self-rescheduling timer plays the snake's idle clip until
 * StopSnakeIdleAnim sets m_isSnakeComplete.
 */
using UnityEngine;

public class Scene_19_room_underground_ho : HiddenObjectScene
{
    [SerializeField] private ActiveZone m_zoneChestOpen;
    [SerializeField] private ActiveZone m_zoneChestClose;
    [SerializeField] private ActiveZone m_zoneFishOpen;
    [SerializeField] private ActiveZone m_zoneApplyBottle;
    [SerializeField] private Sprite m_bottle;
    [SerializeField] private Sprite m_snakeLayer;
    [SerializeField] private CompositionElement m_snakeIdleAnim;
    [SerializeField] private CompositionSequence m_snakeAnim;

    /// <summary>
    /// Set once the bottle is delivered; it ends the idle-animation timer chain.
    /// </summary>
    private bool m_isSnakeComplete;

    public override void Awake()
    {
        base.Awake();
        m_returnLocationID = "19_room_underground";

        m_snakeAnim.Stop();
        m_snakeAnim.Hide();
        ShowTipOnClick("zone_apply_bottle", "19_ho_snake");
    }

    public override void Start()
    {
        base.Start();
        HOState.ProgressTo(name, 1);
        int stage = HOState.GetState(name);

        var taskList = new System.Collections.Generic.List<string>();
        taskList.Add("firewood");
        taskList.Add("corkscrew");
        taskList.Add("metal_glove");
        taskList.Add("compass");
        taskList.Add("mushroom");
        taskList.Add("glass_eye");
        taskList.Add("bottle");
        if (stage == 4)
        {
            taskList.Add("elefant");
            taskList.Add("jewelry_box");
            taskList.Add("bracelet");
            taskList.Add("glass");
            taskList.Add("pomegranate");
            taskList.Add("silver_jug");
        }

        // Both stages pass 12; stage 1 supplies 7 names and stage 4 supplies 13.
        PrepareTaskList(stage == 1 ? 12 : 12, taskList);

        // The chest has separate open and close zones; its final argument is 2 in stage 4 and 0
        // otherwise.
        HiddenObjectActiveZone regChest = CreateActiveZone(m_zoneChestOpen, m_zoneChestClose, new string[] {
            "layer_glove_over",
            "layer_metal_glove",
            "layer_doll_over",
            "layer_doll",
            "compass",
            "mushroom",
            "layer_az_chest_open",
        }, stage == 4 ? 2 : 0);

        HiddenObjectActiveZone regFish = CreateActiveZone(m_zoneFishOpen, null, new string[] {
            "layer_fish_open",
            "glass_eye",
        }, stage == 1 ? 1 : 0);
        // Opening hides the closed-mouth layer, leaving the open one listed in the zone.
        regFish.onOpen += () =>
        {
            GetObject<Sprite>("layer_fish_close").Hide();
            PlaySound("19/ho_fish_open_mouth");
        };

        StoreTaskList();

        if (stage == 1)
        {
            regChest.Disable();
            m_targetToolID = "19_firewood";

            // create zone for poison and start onidle anim only for poison bottle task
            var poisonTask = AddFindEnclosedObjectTask("bottle_3_4");
            // If the task comes back not enclosed, the bottle props are destroyed instead of being
            // wired up.
            if (poisonTask.enclosed)
            {
                AddTimer(Randomizer.Int(3, 10), t => PlayRandomSnakeIdleAnim());
                // Hints for the poison task point at the draggable bottle rather than at the
                // task's own trigger.
                RegisterHintRedirecting(poisonTask.trigger, m_bottle);
                AddAttractionStar(m_bottle);
                AddAttractionStar(m_zoneApplyBottle);

                m_bottle.onMouseDown = bottle =>
                {
                    PlaySound("common/take_item");
                    DragItem(m_bottle, mp =>
                    {
                        // A drop counts only when it lands on the apply zone's collider; any other
                        // drop returns false.
                        if (App.HitTestItem(m_zoneApplyBottle.GetComponent<Collider>()))
                        {
                            // Stops the idle chain before the snake layer is destroyed, so no
                            // later timer tick calls PlaySnakeIdleAnim on it.
                            StopSnakeIdleAnim();
                            PlaySound("19/ho_take_poison");
                            Destroy(m_zoneApplyBottle.gameObject);
                            Destroy(m_bottle.gameObject);
                            Destroy(m_snakeLayer.gameObject);
                            m_snakeAnim.Show();
                            m_snakeAnim.Play();
                            // The task is activated and marked complete only after the snake
                            // animation finishes.
                            m_snakeAnim.onFinish += seq =>
                            {
                                ActivateEnclosedTask(poisonTask);
                                poisonTask.complete = true;
                            };

                            return true;
                        }

                        return false;
                    });
                };
            }
            else
            {
                Destroy(m_zoneApplyBottle.gameObject);
                Destroy(m_bottle.gameObject);
            }

            AddFindObjectTask("firewood");
        }

        if (stage == 4)
        {
            // Stage 4 removes every snake and bottle prop and hides the six added items.
            m_zoneFishOpen.Hide();

            m_snakeAnim.Hide();
            m_snakeIdleAnim.Hide();
            m_snakeLayer.Hide();
            Destroy(m_zoneApplyBottle.gameObject);
            Destroy(m_bottle.gameObject);

            HideItem("elefant");
            HideItem("jewelry_box");
            HideItem("bracelet");
            HideItem("glass");
            HideItem("pomegranate");
            HideItem("silver_jug");

            m_targetToolID = "19_corkscrew";
            AddFindObjectTask("corkscrew");
        }

        TaskListGenerated();
    }

    private void PlaySnakeIdleAnim()
    {        
        // Resetting the frame and turning manualUpdate off restarts the idle clip from its first
        // frame; the static snake layer stays hidden while the clip plays.
        m_snakeIdleAnim.frame = 0;
        m_snakeIdleAnim.visible = true;
        m_snakeIdleAnim.paused = false;
        m_snakeIdleAnim.manualUpdate = false;
        m_snakeIdleAnim.PlayAnimation(ChangeType.StartToEnd);
        m_snakeLayer.Hide();
    }

    private void StopSnakeIdleAnim()
    {
        // Undoes PlaySnakeIdleAnim: the clip is rewound, hidden and paused, and the static layer
        // comes back.
        m_isSnakeComplete = true;
        m_snakeIdleAnim.frame = 0;
        m_snakeIdleAnim.visible = false;
        m_snakeIdleAnim.paused = true;
        m_snakeIdleAnim.manualUpdate = true;
        m_snakeLayer.Show();
    }

    private void PlayRandomSnakeIdleAnim()
    {
        // Returning here is what ends the chain; otherwise each run schedules the next one after
        // Randomizer.Int(7, 15).
        if (m_isSnakeComplete) return;
        else
        {
            PlaySound("19/idle_snake");
            PlaySnakeIdleAnim();
            AddTimer(Randomizer.Int(7, 15), t => PlayRandomSnakeIdleAnim());
        }        
    }
}
