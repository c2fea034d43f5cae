/*
 * Runs a three-cut chair scene with the knife. Each cut hides its zone and shows the next, while
 * chair layers 1, 2 and 3 cross-fade in turn. The third cut reveals the compass and its take zone,
 * and taking the compass disables the zoom.
 */
using UnityEngine;

public class Scene_14_zoom_chair : ZoomScene
{
    [SerializeField]
    Sprite m_layerChair1;
    [SerializeField]
    Sprite m_layerChair2;
    [SerializeField]
    Sprite m_layerChair3;
    [SerializeField]
    Sprite m_compass;
    [SerializeField]
    ActiveZone m_zoneApplyKnife1;
    [SerializeField]
    ActiveZone m_zoneApplyKnife2;
    [SerializeField]
    ActiveZone m_zoneApplyKnife3;
    [SerializeField]
    ActiveZone m_zoneTakeCompass;

    public override void Awake()
    {
        base.Awake();

        m_zoneApplyKnife2.Hide();
        m_zoneApplyKnife3.Hide();
        m_zoneTakeCompass.Hide();
        m_layerChair1.Hide();
        m_layerChair2.Hide();
        m_layerChair3.Hide();
        m_compass.Hide();
        ShowTipOnClick("zone_apply_knife_1", "14_chair_zoom");
    }

    public override void Start()
    {
        base.Start();


        // A fresh cut plays the sound and fades the layers. On restore, the previous layer is
        // hidden directly so only the latest chair layer stays visible.
        AddApplyToolTask("07_knife", m_zoneApplyKnife1, delegate(Task task)
        {
            m_zoneApplyKnife1.Hide();
            m_zoneApplyKnife2.Show();
            m_layerChair1.Show();

            if (!task.complete)
            {
                PlaySound("14/ho_break_sofa");
                m_layerChair1.FadeIn();
            }
        }, true);

        AddApplyToolTask("07_knife", m_zoneApplyKnife2, delegate(Task task)
        {
            m_zoneApplyKnife2.Hide();
            m_zoneApplyKnife3.Show();
            m_layerChair2.Show();

            if (!task.complete)
            {
                PlaySound("14/ho_break_sofa");
                m_layerChair1.FadeOut();
                m_layerChair2.FadeIn();
            }
            else
            {
                m_layerChair1.Hide();
            }
        }, true);

        AddApplyToolTask("07_knife", m_zoneApplyKnife3, delegate(Task task)
        {
            m_zoneApplyKnife3.Hide();
            m_zoneTakeCompass.Activate();
            m_compass.Show();
            m_layerChair3.Show();

            if (!task.complete)
            {
                PlaySound("14/ho_break_sofa");
                m_layerChair2.FadeOut();
                m_layerChair3.FadeIn();
                m_compass.FadeIn();
                // The knife leaves the hand only after the third, final cut.
                InventoryPanel.instance.DropActiveTool();
            }
            else
            {
                m_layerChair2.Hide();
            }
        }, true);

        AddFindToolTask( "14_compass", m_zoneTakeCompass, delegate( Task task )
        {
            Disable();
        } );
        
        RecalcTasksFlag();
    }
}
