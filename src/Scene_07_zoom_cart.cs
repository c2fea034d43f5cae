/*
 * Zoom view in which the rake clears three leaf piles in turn before the binoculars can be taken.
 * Only the first clearing zone is visible at start. Each apply-tool callback hides its own zone
 * and shows the next, and the third activates the binoculars zone. Each callback fades its leaves
 * and plays a sound on a live use, but just hides them when the task is already complete, so a
 * revisit restores the cleared state. The zoom disables itself once a tool is found.
 */
using UnityEngine;

public class Scene_07_zoom_cart : ZoomScene
{
    public Sprite m_leaves1;
    public Sprite m_leaves2;
    public Sprite m_leaves3;
    public ActiveZone m_clearLeaves1;
    public ActiveZone m_clearLeaves2;
    public ActiveZone m_clearLeaves3;
    public ActiveZone m_takeBinoculars;

    public override void Awake()
    {
        base.Awake();

        m_takeBinoculars.Hide();
        m_clearLeaves2.Hide();
        m_clearLeaves3.Hide(); 
        
        ShowTipOnClick(m_clearLeaves1, "07_tip_leaves");
        ShowTipOnClick(m_clearLeaves2, "07_tip_leaves");
        ShowTipOnClick(m_clearLeaves3, "07_tip_leaves");
    }

    public override void Start()
    {
        base.Start();

        AddApplyToolTask("07_rake", m_clearLeaves1,
            task =>
            {
                m_clearLeaves1.Hide();
                m_clearLeaves2.Show();

                if (!task.complete)
                {
                    m_leaves1.FadeOut(1f);
                    PlaySound("07/remove_leaves");
                }
                else
                {
                    m_leaves1.Hide();
                }
            });
        AddApplyToolTask("07_rake", m_clearLeaves2,
            task =>
            {
                m_clearLeaves2.Hide();
                m_clearLeaves3.Show();

                if (!task.complete)
                {
                    m_leaves2.FadeOut(1f);
                    PlaySound("07/remove_leaves");
                }
                else
                {
                    m_leaves2.Hide();
                }
            });
        AddApplyToolTask("07_rake", m_clearLeaves3,
            task =>
            {
                m_clearLeaves3.Hide();
                m_takeBinoculars.Activate();

                if (!task.complete)
                {
                    m_leaves3.FadeOut(1f);
                    PlaySound("07/remove_leaves");
                }
                else
                {
                    m_leaves3.Hide();
                }
            }, false);

        // This zone is hidden in Awake and is only activated by the third rake callback, so the
        // binoculars cannot be taken before all the leaves are cleared.
        AddFindToolTask("07_binoculars", m_takeBinoculars);
        RecalcTasksFlag();
    }

    public override void OnToolFound(Task task)
    {
        base.OnToolFound(task);
        Disable();
    }
}
