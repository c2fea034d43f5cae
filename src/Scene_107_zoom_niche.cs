/*
 * Runs the niche close-up. Reading the note removes the small note, activates the cube zone and
 * records the diary page. Taking 102_cube#4 hides the cube and disables the zoom.
 */
using UnityEngine;

public class Scene_107_zoom_niche : ZoomScene
{
    [SerializeField] private Sprite m_layerCube;
    [SerializeField] private ActiveZone m_zoneTakeCube;
    [SerializeField] private Sprite m_layerNote;
    [SerializeField] private Sprite m_layerNoteBig;
    [SerializeField] private ActiveZone m_zoneReadNote;

    #region DaScene

    //-----------------------------------------------------------------------------

    public override void Awake()
    {
        base.Awake();
        // The cube zone stays hidden until the note is read.
        m_zoneTakeCube.Hide();
    }

    //-----------------------------------------------------------------------------

    public override void Start()
    {
        base.Start();

        AddAttractionStar(m_zoneReadNote);
        AddTriggerTask(m_zoneReadNote, delegate(Task task)
        {
            m_zoneReadNote.Hide();
            m_zoneTakeCube.Activate();
            Destroy(m_layerNote.gameObject);
            // Live: the note opens as a postcard and flies to the diary. Restore: the page is
            // added directly.
            if (!task.complete)
            {
                ShowPostCard(m_layerNoteBig, delegate
                {
                    FlyToDiary(m_layerNoteBig, "story_page_107_Note");
                });
            }
            else
            {
                Profiles.current.journal.AddPage("story_page_107_Note");
            }
        });

        AddFindToolTask("102_cube#4", m_zoneTakeCube, delegate(Task task)
        {
            m_zoneTakeCube.Hide();
            HideItemForTask(m_layerCube, task);
            Disable();
        });
    
        RecalcTasksFlag();
    }

    #endregion
}
