/*
 * Handles placing the heavy sack. Applying it sets the trap flag, clears the goal and shows the
 * sack; after 0.75 seconds it plays a sound and fades in the dropped sack, and the zoom disables
 * at 2 seconds.
 */
using UnityEngine;

public class Scene_107_zoom_stone : ZoomScene
{
    [SerializeField] Sprite m_layerSack;
    [SerializeField] Sprite m_layerSackDown;

    [SerializeField] ActiveZone m_zoneApplySack;

    #region Fucking Code

    public override void Awake()
    {
        base.Awake();

        m_layerSack.Hide();
        m_layerSackDown.Hide();
        ShowTipOnClick(m_zoneApplySack, "107_apply_heavy_sack");
    }

    public override void Start()
    {
        base.Start();

        Profiles.current.journal.AddPage("story_page_107_1");
        Profiles.current.journal.GoalsAdd("goals_107_0");

        AddApplyToolTask("105_heavy_sack", m_zoneApplySack, task => {
            // The sound is skipped when task.complete is already true.
            if(!task.complete)PlaySound("CE/107/put_heavy_sack");
            Profiles.current.journal.GoalsRemove("goals_107_0");
            GameState.SetIfNot("107_trap_disarmed", true);
            m_zoneApplySack.Hide();
            ShowItemForTask(m_layerSack, task);

            // The timer delays the drop sound and the fade-in of the dropped sack.
            AddTimer(0.75f, timer =>
            {
                PlaySound("CE/107/sack_down");
                m_layerSackDown.Show();
                m_layerSackDown.gameObject.AddComponent<OpacityChanger>().Change(0, 1, 0, 1, ChangeType.StartToEnd);
            });

            DisableAt(2f);
        },
        false);

    }
    /// <summary>
    /// On the sack zone, a brick or cannonball is dropped and a tip is shown instead of the default
    /// wrong-tool handling; every other case goes to the base.
    /// </summary>
    public override void OnWrongTool(ApplyToolTask task)
    {
		if(task.trigger == m_zoneApplySack)
		{
			if(InventoryPanel.instance.activeTool.name == "103_brick" || InventoryPanel.instance.activeTool.name == "102_cannonball")
			{
				InventoryPanel.instance.DropActiveTool(true);
				ShowTip("107_apply_core");
				return;
			}
		}
		base.OnWrongTool(task);
	}

    #endregion

}
