/*
 * Boat close-up with two items to collect, the oar and the map. The zoom disables itself once both
 * are taken, whichever comes last. The map handler checks whether the oar is held, and OnToolFound
 * checks the 02_boat_map_fnd flag that the map handler sets.
 */
using System;
using UnityEngine;

public class Scene_02_zoom_boat : ZoomScene
{
    [SerializeField]
    private Sprite m_layerMap;
    [SerializeField]
    private Sprite m_layerMapBig;
    [SerializeField]
    private ActiveZone m_zoneTakeMap;

    public override void Awake()
    {
        base.Awake();

        ShowTipOnClick("background", "02_boat_zoom");
    }

    public override void Start()
    {
        base.Start();

        AddFindToolTask("02_oar", "oar");
        AddAttractionStar(m_zoneTakeMap);
        AddTriggerTask(m_zoneTakeMap, delegate(Task task)
        {
            m_zoneTakeMap.Hide();
            UnityEngine.Object.Destroy(m_layerMap.gameObject);

            GameState.Set("02_boat_map_fnd", true);

            if (!task.complete)
            {
                // When task.complete is false, the map is shown large and then flies to the diary;
                // when it is true, the handler only adds the journal page.
                ShowPostCard(m_layerMapBig, delegate()
                {
                    FlyToDiary(m_layerMapBig, "story_page_MAP");
                    if (Tools.Have("02_oar"))
                    {
                        Disable();
                    }
                });
            }
            else
            {
                Profiles.current.journal.AddPage("story_page_MAP");
            }

        });

        RecalcTasksFlag();
    }

    public override void OnToolFound(Task task)
    {
        base.OnToolFound(task);
        if (GameState.Has("02_boat_map_fnd"))
        {
            Disable();
        }
    }

    public override void OnBecameTop()
    {
        Tutorial.FadeInIfNeeded();
        base.OnBecameTop();
    }
}
