/*
 * Ladder zoom where applying "12_oiler" to "zone_ladder" hides the zone, shows the oiled ladder,
 * sets "05_ladder_down" and disables the zoom. The internoise volume is raised by a third while
 * the zoom exists and set back from the saved value in OnDestroy. Two specific wrong tools on the
 * ladder get their own tips.
 */
using UnityEngine;

public class Scene_05_zoom_ladder : ZoomScene
{
    [SerializeField]
    private Sprite m_ladderOiled;

    private float m_NoiseVolume;

    public override void Awake()
    {
        base.Awake();

        ShowTipOnClick("zone_ladder", new string[] { "05_ladder_zoom" });

        Profiles.current.journal.GoalsAdd("goals_page_5_3");

        m_ladderOiled.Hide();
    }

    public override void Start()
    {
        base.Start();

        m_NoiseVolume = AudioSystem.InternoiseVolume;       // Set noise dynamics...
        // The volume is raised by a third, for example 0.6 becomes 0.8. The saved 0.6 is what
        // OnDestroy restores.
        AudioSystem.InternoiseVolume = m_NoiseVolume + m_NoiseVolume / 3;

        AddApplyToolTask("12_oiler", "zone_ladder", delegate(Task task)
        {
            ((task as ApplyToolTask).trigger as GameElement).Hide();

            m_ladderOiled.Show();
            GameState.SetIfNot("05_ladder_down", true);

            // On first use the sound plays, the goal is removed and the oiled ladder fades in
            // before the zoom disables after 1 second. An already completed task disables at once.
            if(!task.complete)
            {
                PlaySound("05/ladder_apply_oil");
                Profiles.current.journal.GoalsRemove("goals_page_5_3");
                m_ladderOiled.FadeIn(1.0f);
                DisableAt(1.0f);
            }
            else
            {
                Disable();
            }
        },
            false);
    }

    public override void OnWrongTool(ApplyToolTask task)
    {
        if (task.trigger.name == "zone_ladder")
        {
            // The grapnel and the boat hook on the ladder zone drop back to the inventory with a
            // tip, and the return skips the base wrong-tool handling.
            if (InventoryPanel.instance.activeTool.name == "01_grapnel")
            {
                InventoryPanel.instance.DropActiveTool(true);
                ShowTip("05_grapnel2ladder");
                return;
            }
            if (InventoryPanel.instance.activeTool.name == "10_boat_hook")
            {
                InventoryPanel.instance.DropActiveTool(true);
                ShowTip("05_harpoon_laddle");
                return;
            }
        }
        base.OnWrongTool(task);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        AudioSystem.InternoiseVolume = m_NoiseVolume;
    }
}
