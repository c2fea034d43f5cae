/*
 * Runs the bed close-up as a chain. Taking the patch opens the first pillow, moving it opens the
 * second, and moving that exposes the screwdriver. The notes are a separate trigger task. The
 * close-up disables itself once both the screwdriver and the notes are done, checked from
 * whichever finishes second.
 */
using UnityEngine;

public class Scene_106_zoom_bed : ZoomScene
{
    [SerializeField]
    Sprite m_layerScrewdriver;
    [SerializeField]
    Sprite m_layerPillow1;
    [SerializeField]
    Sprite m_layerPillow2;
    [SerializeField]
    Sprite m_layerPillow1Moved;
    [SerializeField]
    Sprite m_layerPillow2Moved;
    [SerializeField]
    Sprite m_layerPatch;
    [SerializeField]
    Sprite m_layerNotes;
    [SerializeField]
    Sprite m_layerNotesBig;

    [SerializeField]
    ActiveZone m_zoneTakePatch;
    [SerializeField]
    ActiveZone m_zoneMovePillow1;
    [SerializeField]
    ActiveZone m_zoneMovePillow2;
    [SerializeField]
    ActiveZone m_zoneTakeScrewdriver;
    [SerializeField]
    ActiveZone m_zoneTakeNotes;

    #region DaScene

    //-----------------------------------------------------------------------------

    public override void Awake()
    {
        base.Awake();

        // The pillow and screwdriver zones start hidden, and the chain below activates them one at
        // a time. The moved-pillow sprites replace the originals as each step runs.
        m_zoneMovePillow1.Hide();
        m_zoneMovePillow2.Hide();
        m_zoneTakeScrewdriver.Hide();
        m_layerPillow1Moved.Hide();
        m_layerPillow2Moved.Hide();

        AddAttractionStar(m_zoneMovePillow1);
        AddAttractionStar(m_zoneMovePillow2);
    }

    //-----------------------------------------------------------------------------

    public override void Start()
    {
        base.Start();

        AddFindToolTask("106_patch", m_zoneTakePatch, delegate(Task task)
        {
            m_zoneTakePatch.Hide();
            HideItemForTask(m_layerPatch, task);
            m_zoneMovePillow1.Activate();
        });

        AddTriggerTask(m_zoneMovePillow1, delegate(Task task)
        {
            if (!task.complete)
            {
                PlaySound("CE/106/move_pillow");
            }
            HideItemForTask(m_layerPillow1, task);
            ShowItemForTask(m_layerPillow1Moved, task);
            m_zoneMovePillow1.Hide();
            m_zoneMovePillow2.Activate();
        });

        AddTriggerTask(m_zoneMovePillow2, delegate(Task task)
        {
            if (!task.complete)
            {
                PlaySound("CE/106/move_pillow");
            }
            HideItemForTask(m_layerPillow2, task);
            ShowItemForTask(m_layerPillow2Moved, task);
            m_zoneMovePillow2.Hide();
            m_zoneTakeScrewdriver.Activate();
        });

        AddFindToolTask("106_screwdriver", m_zoneTakeScrewdriver, delegate(Task task)
        {
            HideItemForTask(m_layerScrewdriver, task);
            m_zoneTakeScrewdriver.Hide();
            // The screwdriver is the last item in the chain, so the close-up disables itself once
            // the notes, a task of their own, are taken too.
            if (!m_zoneTakeNotes.visible)
            {
                Disable();
            }
        });

        AddTriggerTask(m_zoneTakeNotes, delegate(Task task)
        {
            m_zoneTakeNotes.Hide();
            // The small notes sprite is destroyed on live and restored runs alike.
            Destroy(m_layerNotes.gameObject);
            if (!task.complete)
            {
                // Live: the big note shows as a postcard and flies to the diary on close. The zoom
                // then disables if the screwdriver is already held.
                ShowPostCard(m_layerNotesBig, delegate
                {
                    FlyToDiary(m_layerNotesBig, "story_page_106_1");
                    if (Tools.Have("106_screwdriver"))
                    {
                        Disable();
                    }
                });
            }
            else
            {
                // Restore: the page is added straight to the journal, with no postcard.
                Profiles.current.journal.AddPage("story_page_106_1");
            }
        });
    }

    #endregion
}
