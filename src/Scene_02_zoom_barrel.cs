/*
 * Runs the barrel close-up as a chain of tasks. Applying the corkscrew reveals a zone to spin it,
 * and spinning reveals a zone to pull it. Pulling gives the cork, shows four powder layers in turn
 * and reveals the flask zone, where applying the powder flask yields a full flask and disables the
 * zoom. Each handler sets the same end state whether task.complete is true or false, and plays
 * sounds, fades and tool screens only when it is false. A separate find task hands out the rake.
 */
using UnityEngine;

public class Scene_02_zoom_barrel : ZoomScene
{
    [SerializeField]
    private Sprite m_cork;
    [SerializeField]
    private Sprite m_corkScrew;
    [SerializeField]
    private Sprite m_powder1;
    [SerializeField]
    private Sprite m_powder2;
    [SerializeField]
    private Sprite m_powder3;
    [SerializeField]
    private Sprite m_powder4;
    [SerializeField]
    private ActiveZone m_zoneApplyFlask;
    [SerializeField]
    private ActiveZone m_zoneApplyScrew;
    [SerializeField]
    private ActiveZone m_zoneUseScrew;
    [SerializeField]
    private ActiveZone m_zoneTakeScrew;
    [SerializeField]
    private ActiveZone m_zoneTakeRake;
    [SerializeField]
    private Sprite m_rake;
    /// <summary>
    /// Being static, this one ShowTipInfo is shared by every instance of this zoom; OnWrongTool
    /// takes tips from it.
    /// </summary>
    static ShowTipInfo m_matches2Powder = new ShowTipInfo("02_matches_zoom_1", "02_matches_zoom_2");

    public override void Awake()
    {
        base.Awake();
        // The powder layers, the corkscrew and the later zones start hidden; the task handlers
        // reveal them in chain order.
        m_powder1.Hide();
        m_powder2.Hide();
        m_powder3.Hide();
        m_powder4.Hide();
        m_corkScrew.Hide();
        ShowTipOnClick("zone_apply_screw", "02_corc_zoom");
        ShowTipOnClick("zone_apply_powder_flask", "02_gunpowder_zoom_1", "02_gunpowder_zoom_2");
        m_zoneTakeScrew.Hide();
        m_zoneApplyFlask.Hide();
        m_zoneUseScrew.Hide();
    }

    public override void Start()
    {
        base.Start();

        AddApplyToolTask("19_corkscrew", m_zoneApplyScrew, delegate(Task task)
        {
            m_corkScrew.Show();
            m_zoneApplyScrew.Hide();
            m_zoneUseScrew.Show();
            if (!task.complete)
            {
                PlaySound("02/insert_corkscrew");
                m_corkScrew.FadeIn(1.0f);
            }
        });
        AddTriggerTask(m_zoneUseScrew, delegate(Task task)
        {
            m_zoneUseScrew.Hide();
            m_zoneTakeScrew.Show();
            if (!task.complete)
            {
                PlaySound("02/spin_corkscrew");
                m_corkScrew.PlayAnimation(ChangeType.StartToEnd);
            }
            else
            {
                // Already spun: the corkscrew jumps straight to frame 5 instead of playing the
                // spin.
                m_corkScrew.frame = 5;
            }
        });
        AddTriggerTask(m_zoneTakeScrew, delegate(Task task)
        {
            m_zoneTakeScrew.Hide();
            if (!task.complete)
            {
                // The stairway reads this flag to register the powder flask on the barrel.
                GameState.Set("02_screw_take", true);
                m_corkScrew.FadeOut(1.0f);
                m_cork.FadeOut(1.0f);
                Tools.Add("02_cork");
                ToolFoundScreen.Show(Tools.Get("02_cork"), delegate(ToolFoundScreen tfs)
                {
                    InventoryPanel.Reload();

                    // The powder layers appear at 0, 0.5, 1.0 and 1.5 s after the found-tool
                    // screen closes, and the flask zone opens with the last one.
                    m_powder1.Show();
                    m_powder1.FadeIn(1.0f);
                    PlaySound("02/splin_powder");
                    AddTimer(0.5f, delegate(Timer t)
                    {
                        m_powder2.Show();
                        m_powder2.FadeIn(1.0f);
                    });
                    AddTimer(1.0f, delegate(Timer t)
                    {
                        m_powder3.Show();
                        m_powder3.FadeIn(1.0f);
                    });
                    AddTimer(1.5f, delegate(Timer t)
                    {
                        m_powder4.Show();
                        m_powder4.FadeIn(1.0f);
                        m_zoneApplyFlask.Show();
                    });
                });
            }
            else
            {
                // When task.complete is true, the cork and screw are hidden and only the last
                // powder layer is shown, with the flask zone open.
                m_corkScrew.Hide();
                m_cork.Hide();
                m_powder4.Show();
                m_zoneApplyFlask.Show();
            }
        });
        AddApplyToolTask("09_powder_flask", m_zoneApplyFlask, delegate(Task task)
        {
            m_zoneApplyFlask.Hide();
            if (!task.complete)
            {
                Tools.Add("02_powder_flask_full");
                ToolFoundScreen.Show(Tools.Get("02_powder_flask_full"), delegate(ToolFoundScreen scr)
                {
                    InventoryPanel.Reload();
                });
                Disable();
            }
        });

        AddFindToolTask("07_rake", m_zoneTakeRake, delegate(Task task)
        {
            HideItemForTask(m_rake, task);
        });

        // Called after every task has been added.
        RecalcTasksFlag();
    }

    /// <summary>
    /// Using matches on the powder flask zone drops the matches and shows a tip from
    /// m_matches2Powder instead of the default wrong-tool response.
    /// </summary>
    public override void OnWrongTool(ApplyToolTask task)
    {
        if (task.trigger.name == "zone_apply_powder_flask" && InventoryPanel.instance.activeTool.name == "03_matches")
        {
            InventoryPanel.instance.DropActiveTool(true);
            ShowTip(m_matches2Powder.GetNext());
        }
        else
            base.OnWrongTool(task);
    }

    public override void OnBecameTop()
    {
        Tutorial.FadeInIfNeeded();
        base.OnBecameTop();
    }
}
