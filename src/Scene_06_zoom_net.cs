/*
 * Zoom view in which the knife cuts the net to uncover a lighthouse sign, which can then be taken
 * as a tool. The apply-tool callback uses task.complete to choose between a live cut and the
 * already-cut state. Taking the sign adds a journal goal and advances two other hidden-object
 * scenes to level 4, and OnToolFound then disables the zoom.
 */
using UnityEngine;

public class Scene_06_zoom_net : ZoomScene
{
    public ActiveZone m_zoneApplyKnife;
    public Sprite m_netUncutted;
    #pragma warning disable 649
    [SerializeField] private Sprite m_lighthouse_sign;
    #pragma warning restore 649

    public override void Awake()
    {
        base.Awake();
        ShowTipOnClick("zone_apply_knife", "06_net_zoom");
    }

    public override void Start()
    {
        base.Start();
        m_lighthouse_sign.Hide();

        // The sign is shown on both paths. Only a live cut fades the net, plays the sound and
        // drops the active tool; a completed task destroys the net outright.
        AddApplyToolTask("07_knife", m_zoneApplyKnife,
            task =>
            {
                m_lighthouse_sign.Show();

                if (!task.complete)
                {
                    m_netUncutted.FadeOut(1f);
                    m_netUncutted.Activate();

                    PlaySound("06/cut_net");

                    InventoryPanel.instance.DropActiveTool(true);
                }
                else
                {
                    Destroy(m_netUncutted);
                }
                m_zoneApplyKnife.Hide();
            }, true);

        AddFindToolTask("06_lighthouse_sign", m_lighthouse_sign, _ =>
        {
            Profiles.current.journal.GoalsAdd("goals_page_6_1");

            HOState.ProgressTo("01_shore_ho", 4);
            HOState.ProgressTo("03_boat_street_ho", 4);
        });
        RecalcTasksFlag();
    }

    public override void OnToolFound(Task task)
    {
        base.OnToolFound(task);
        Disable();
    }
}
