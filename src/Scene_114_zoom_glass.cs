/*
 * Runs the glass zoom in two steps. Applying the ribbon hides its zone, reveals the knife layer
 * and enables the take-knife zone. Taking the knife then hides both glass layers and disables the
 * zoom. The ribbon tip runs only when task.complete is false.
 */
using UnityEngine;

public class Scene_114_zoom_glass : ZoomScene
{
    #region Members
    [SerializeField] private Sprite      m_layerGlass     = null;
    [SerializeField] private Sprite      m_layerGlassKnife = null;
    [SerializeField] private ActiveZone  m_zoneApplyRibbon = null;
    [SerializeField] private ActiveZone  m_zoneTakeKnife = null;
    #endregion

    #region Functions
    public override void Awake()
    {
        base.Awake();

        // The knife layer and the take zone stay hidden until the ribbon task callback runs.
        m_layerGlassKnife.Hide();
        m_zoneTakeKnife.Hide();

        ShowTipOnClick(m_zoneApplyRibbon,"114_apply_ribbon");
    }

    public override void Start()
    {
        base.Start();

        // applying ribbon
        AddApplyToolTask("100_ribbon", m_zoneApplyRibbon,
            
            delegate(Task task)
            {
                m_zoneApplyRibbon.Hide();

                ShowItemForTask(m_layerGlassKnife,task);

                m_zoneTakeKnife.Activate();

                if (!task.complete)  ShowTip("114_ribbon_applied");
            });

        // taking knife
        AddFindToolTask("114_glass_knife", m_zoneTakeKnife, 
        
            delegate(Task task)
            {
                m_zoneTakeKnife.Hide();

                HideItemForTask(m_layerGlass,task);
                HideItemForTask(m_layerGlassKnife,task);

                Disable();
        });

        RecalcTasksFlag();
    }
    #endregion
}
