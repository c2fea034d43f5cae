/*
 * Runs the rope zoom as three knife cuts in a fixed order. Only the first cut zone is active at
 * start, and each cut hides its own zone and activates the next. The rope layers advance from 1,
 * to 1 plus 2, to 3, to 4. The last cut sets '114_legs_free', which the rope room reads when this
 * zoom closes.
 */
using UnityEngine;

public class Scene_114_zoom_rope : ZoomScene
{
    #region Members
    [SerializeField] private Sprite      m_layerRope1 = null;
    [SerializeField] private Sprite      m_layerRope2 = null;
    [SerializeField] private Sprite      m_layerRope3 = null;
    [SerializeField] private Sprite      m_layerRope4 = null;

    [SerializeField] private ActiveZone  m_zoneApplyKnife1 = null;
    [SerializeField] private ActiveZone  m_zoneApplyKnife2 = null;
    [SerializeField] private ActiveZone  m_zoneApplyKnife3 = null;
    #endregion

    #region Functions
    public override void Awake()
    {
        base.Awake();

        // Zones 2 and 3 and rope layers 2 to 4 start hidden. The task callbacks reveal them one
        // step at a time.
        m_zoneApplyKnife2.Hide();
        m_zoneApplyKnife3.Hide();

        m_layerRope2.Hide();
        m_layerRope3.Hide();
        m_layerRope4.Hide();

        ShowTipOnClick(m_zoneApplyKnife1,"114_apply_knife");
        ShowTipOnClick(m_zoneApplyKnife2,"114_apply_knife");
        ShowTipOnClick(m_zoneApplyKnife3,"114_apply_knife");
    }

    public override void Start()
    {
        base.Start();

        AddApplyToolTask("114_glass_knife",m_zoneApplyKnife1,
                        delegate(Task task)
                        {
                            // The cut sound plays only when task.complete is false. The zone and
                            // layer changes run either way.
                            if (!task.complete) PlaySound("CE/114/use_knife");

                            m_zoneApplyKnife1.Hide();
                            m_zoneApplyKnife2.Activate();
                            ShowItemForTask(m_layerRope2,task);
                        }, true);

        AddApplyToolTask("114_glass_knife",m_zoneApplyKnife2,
                        delegate(Task task)
                        {
                            if (!task.complete) PlaySound("CE/114/use_knife");

                            m_zoneApplyKnife2.Hide();
                            m_zoneApplyKnife3.Activate();

                            HideItemForTask(m_layerRope1,task);
                            HideItemForTask(m_layerRope2,task);
                            ShowItemForTask(m_layerRope3,task);
                        }, true);

        AddApplyToolTask("114_glass_knife",m_zoneApplyKnife3,
                        delegate(Task task)
                        {
                            m_zoneApplyKnife3.Hide();

                            // This is set even when task.complete is true, so the flag holds
                            // whenever this callback runs.
                            GameState.Set("114_legs_free",true);

                            DisableAt(1.0f);

                            HideItemForTask(m_layerRope3,task);
                            ShowItemForTask(m_layerRope4,task);

                            // The sound, the tip and dropping the active knife happen only when
                            // task.complete is false.
                            if (!task.complete)
                            {
                                PlaySound("CE/114/use_knife");
                                ShowTip("114_rope_remove");
                                InventoryPanel.instance.DropActiveTool(true);
                            }
                        }, true);
    }
    #endregion
}
