/*
 * Zoom view in which the bolt cutters cut the chain. The callback removes the journal goal and
 * sets 07_gate_open, which the gate scene checks when this zoom closes. It then plays the cut
 * animation and disables the zoom after two seconds.
 */
using UnityEngine;

public class Scene_07_zoom_chain : ZoomScene
{
    public CompositionSequence m_cutChainAnim;
    public ActiveZone m_applyCutters;

    public override void Awake()
    {
        base.Awake();

        m_cutChainAnim.Stop();
        ShowTipOnClick("apply_cutters", "07_chain_zoom");
    }

    public override void Start()
    {
        base.Start();
        Profiles.current.journal.AddPage("story_page_6");

        AddApplyToolTask("05_bolt_cutters", m_applyCutters,
            task =>
            {
                Profiles.current.journal.GoalsRemove("goals_page_7_0");
                GameState.Set("07_gate_open");
                m_cutChainAnim.Play();
                DisableAt(2f);
                PlaySound("07/cut_chain");
            }, false);
    }
}
