/*
 * Zoom view in which a chisel and two hammer blows free a knife from the stump. Each zone appears
 * only after the step before it: the chisel zone, then hammer zone one, then hammer zone two, then
 * the knife zone. The chisel sprite is swapped at each step. Each callback fades sprites and plays
 * a sound on a live use, and shows only the end state when the task is already complete. The zoom
 * disables itself only once both the rake and the knife are held.
 */
using UnityEngine;

public class Scene_07_zoom_stump : ZoomScene
{
    public Sprite m_knife;
    public Sprite m_chisel1;
    public Sprite m_chisel2;
    public Sprite m_chisel3;
    public ActiveZone m_applyChisel;
    public ActiveZone m_useHammer1;
    public ActiveZone m_useHammer2;
    public ActiveZone m_takeKnife;

    public override void Awake()
    {
        base.Awake();

        Profiles.current.journal.GoalsAdd("goals_page_7_1");
        m_chisel1.Hide();
        m_chisel2.Hide();
        m_chisel3.Hide();

        m_useHammer1.Hide();
        m_useHammer2.Hide();
        m_takeKnife.Hide();

        ShowTipOnClick("tip_knife", "07_knife_zoom_1", "07_knife_zoom_2", "07_knife_zoom_3");
        ShowTipOnClick(m_useHammer1, "07_knife_zoom_1", "07_knife_zoom_2", "07_knife_zoom_3");
        ShowTipOnClick(m_useHammer2, "07_knife_zoom_1", "07_knife_zoom_2", "07_knife_zoom_3");
        ShowTipOnClick(m_applyChisel, "07_knife_zoom_1", "07_knife_zoom_2", "07_knife_zoom_3");
    }

    public override void Start()
    {
        base.Start();

        AddFindToolTask("07_knife", m_takeKnife.name,
                        task =>
                        {
                            Profiles.current.journal.GoalsRemove("goals_page_7_1");
                        });

        AddApplyToolTask("06_chisel", m_applyChisel, task =>
        {
            m_applyChisel.Hide();
            m_chisel1.Show();
            m_useHammer1.Show();

            if (!task.complete)
            {
                ShowTip("07_chisel_zoom");
                m_chisel1.FadeIn(1f);

                PlaySound("07/insert_chisel");
                // The gate scene checks this flag before it registers the hammer for the stump
                // zone.
                GameState.SetIfNot("07_insert_chisel");
            }
        }, false);

        AddApplyToolTask("08_hammer", m_useHammer1, task2 =>
        {
            m_chisel2.Show();
            m_useHammer1.Hide();
            m_useHammer2.Show();

            if (!task2.complete)
            {
                m_chisel1.FadeOut(1f);
                m_chisel2.FadeIn(1f);

                PlaySound("07/beat_on_chisel");
            }
            else
            {
                m_chisel1.Hide();
            }
        }, true);

        // The final argument is true only while 09_hammer_done is unset, which is the same
        // condition under which the callback drops the active tool.
        AddApplyToolTask("08_hammer", m_useHammer2, task3 =>
        {
            m_chisel3.Show();
            m_useHammer2.Hide();
            m_takeKnife.Activate();

            // DestroyImmediate removes the tip zone at once, on both the live and the completed
            // path.
            DestroyImmediate(GetObject<ActiveZone>("tip_knife").gameObject);

            if (!task3.complete)
            {
                m_chisel2.FadeOut(1f);
                m_chisel3.FadeIn(1f);
                m_knife.FadeOut(1f);

                PlaySound("07/beat_on_chisel");
            }
            else
            {
                m_chisel2.Hide();
                m_knife.Hide();
            }

            // While the hammer is still needed in scene 09 it is not used up here, and it goes
            // from the hand back to the inventory.
            if (!GameState.Has("09_hammer_done"))
            {
                InventoryPanel.instance.DropActiveTool(true);
            }
            // Set on every run of this callback, including the completed path and whether or not
            // the tool was dropped.
            GameState.SetIfNot("07_hammer_done");
        }, !GameState.Has("09_hammer_done"));

        RecalcTasksFlag();
    }

    public override void OnToolFound(Task task)
    {
        base.OnToolFound(task);

        // After a find, the zoom stays open until both the rake and the knife are held.
        if (Tools.Have("07_rake") && Tools.Have("07_knife"))
        {
            Disable();
        }
    }
}
