/*
 * Zoom view in which the grapnel is fixed in the hole to open a forward link to the cemetery ship.
 * Awake hides the link, and the apply callback shows it one second later on both the live and the
 * completed path. The callback also sets 08_grapnel_inplace, which the cemetery scene reads to
 * hide the hole zoom.
 */
using UnityEngine;

public class Scene_08_zoom_hole : ZoomScene
{
    [SerializeField] private ActiveZone m_zoneApplyGrapnel;
    [SerializeField] private ActiveZone m_portalForward;
    [SerializeField] private CompositionSequence m_animGrapnel;

    public override void Awake()
    {
        base.Awake();

        CreateLevelLink(m_portalForward, "09_cemetery_ship", Cursor.Type.MoveUp);

        ShowTipOnClick(m_zoneApplyGrapnel, "08_hole_zoom_1", "08_hole_zoom_2");

        m_portalForward.Hide();
        m_animGrapnel.Stop();
        m_animGrapnel.Rewind(false);
    }

    public override void Start()
    {
        base.Start();

        AddApplyToolTask("01_grapnel", m_zoneApplyGrapnel, task =>
        {
            m_zoneApplyGrapnel.Hide();
            GameState.Set("08_grapnel_inplace");

            if (!task.complete)
            {
                PlaySound("08/zook_cat_click");
                m_animGrapnel.Play();
            }
            else
            {
                m_animGrapnel.Rewind();
            }

            AddTimer(1f, timer => m_portalForward.Show());
        }, false);
    }
}
