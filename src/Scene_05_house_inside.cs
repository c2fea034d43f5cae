/*
 * The house interior scene, which links to the street, the attic, a hidden-object scene and
 * several zoom views, and sets up its objects from GameState flags and the tools the player holds.
 * Awake registers the links, tips, sparkles and attraction star, and starts two rat animations
 * that loop with random pauses. Start and OnZoomClose recheck the same flags, so changes made
 * inside a zoom (door opened, binoculars placed, ladder lowered) show up as soon as that zoom
 * closes, and the page-5 journal goal is removed once its three flags are set.
 */
using UnityEngine;

public class Scene_05_house_inside : QuestScene
{
    public HOPortal m_portalHO;
    public Sprite m_door;
    public Sprite m_binoculars;
    [SerializeField] private ActiveZone m_portalZoomBinoculars;
    [SerializeField] private ActiveZone m_zoneZoomNewspaper;
    public CompositionSequence m_stairDownAnim;

    public CompositionSequence m_rat1Anim;
    public CompositionSequence m_rat2Anim;

    public override void Awake()
    {
        base.Awake();

        // квесты.
        RegisterClosesApplyTool("05_ruler", GetObject<ActiveZone>("zone_zoom_door"));
        RegisterClosesApplyTool("07_binoculars", GetObject<ActiveZone>("zone_zoom_binoculars"));
        RegisterClosesApplyTool("12_oiler", GetObject<ActiveZone>("zone_zoom_ladder"));
        // The folder zone becomes a hint target only after the binoculars are placed and the
        // newspaper zoom has been seen; OnZoomClose repeats this check.
        if (GameState.Has("05_binoculars_inplace") && GameState.Has("05_zoom_newspaper_visited"))
            RegisterZoneForHint(GetObject<ActiveZone>("zone_zoom_folder"));

        // музыка.
        AudioSystem.ContinueMusic();
        AudioSystem.PlayInternoise("05/internoise");

        GetObject<Sprite>("background").ignoreMouse = true;

        // условия выхода.
        CreateLevelLink("portal_back", "04_house_street", Cursor.Type.MoveDown);
        CreateHOLink(m_portalHO, "05_house_inside_ho");
        CreateZoomLink("zone_zoom_door", "05_zoom_door");
        CreateZoomLink("zone_zoom_folder", "05_zoom_folder");
        CreateLevelLink(m_zoneZoomNewspaper, "05_zoom_newspaper", Cursor.Type.Zoom);
        CreateLevelLink("portal_up", "28_attic", Cursor.Type.MoveUp);
        CreateZoomLink("zone_zoom_ladder", "05_zoom_ladder");
        CreateZoomLink("zone_zoom_binoculars", "05_zoom_binoculars");
        CreateZoomLink("zone_zoom_letter", "05_zoom_letter");

        // спарклы.
        SetSparkleDelay(m_zoneZoomNewspaper, 5f);

        // подсказки.
        ShowTipOnClick("tip_web", new [] { "05_web" });
        ShowTipOnClick("tip_fish1", new [] { "05_bad_house" });
        ShowTipOnClick("tip_fish2", new [] { "05_bad_house" });
        ShowTipOnClick("tip_cloak", new [] { "05_bad_house" });
        ShowTipOnClick("tip_shackles", new [] { "05_shackles" });

        // аттрактион.
        if (!GameState.Has("05_zoom_newspaper_visited") || !Tools.Have("05_nails"))
            AddAttractionStar(m_zoneZoomNewspaper);

        if (!GameState.Has("05_binoculars_inplace"))
            m_binoculars.Hide();

        m_stairDownAnim.Stop();

        m_rat1Anim.Stop();
        m_rat2Anim.Stop();
        // Each rat animation restarts itself when it finishes, so it loops with a random pause
        // between runs.
        m_rat1Anim.onFinish += RestartManualCycledAnim;
        m_rat2Anim.onFinish += RestartManualCycledAnim;
        RestartManualCycledAnim(m_rat1Anim);
        RestartManualCycledAnim(m_rat2Anim);

        // When the ladder was already lowered, the stair animation is set with Rewind(true) rather
        // than played with its sound as in OnZoomClose.
        if (GameState.Has("05_ladder_down"))
            m_stairDownAnim.Rewind(true);

        Profiles.current.journal.GoalsAdd("goals_page_5_0");
    }

    public override void Start()
    {
        base.Start();

        m_zooms.Add(GetObject<ActiveZone>("zone_zoom_newspaper"));
        // The door sprite is visible exactly when ShowIfNeeded does not show the hidden-object
        // portal.
        m_door.visible = !m_portalHO.ShowIfNeeded();
        // The goal is removed only when the door is open, the nails are taken and the ladder zoom
        // has been visited.
        if (GameState.Has("05_door_open") && GameState.Has("05_take_nails") && GameState.Has("05_zoom_ladder_visited"))
        {
            Profiles.current.journal.GoalsRemove("goals_page_5_0");
        }
        if (Tools.Have("05_ruler"))
        {
            HideSparkle(m_portalZoomBinoculars);
        }
    }

    /// <summary>
    /// Passes a random value between 3 and 8 to PlayAt; it is used both for the first start and as
    /// the onFinish handler.
    /// </summary>
    void RestartManualCycledAnim(CompositionSequence seq)
    {
        seq.PlayAt(Randomizer.Float(3f, 8f));
    }

    /** Событие закрытия любой лупы. */
    public override void OnZoomClose(ZoomScene zoom)
    {
        if (Tools.Have("05_ruler"))
        {
            HideSparkle(m_portalZoomBinoculars);
        }
        if (GameState.Has("05_binoculars_inplace") && GameState.Has("05_zoom_newspaper_visited"))
        {
            RegisterZoneForHint(GetObject<ActiveZone>("zone_zoom_folder"));

        }

        // Only the zoom that just closed triggers its reaction: the door fades with a sound if it
        // is now open, the binoculars appear once placed, and the ladder plays its fall.
        if (zoom.name == "05_zoom_door")
        {
            if (GameState.Has("05_door_open"))
            {
                PlaySound("05/open_door");
                m_door.FadeOut(1f);
            }
            m_portalHO.ShowIfNeeded();
        }
        else if (zoom.name == "05_zoom_binoculars")
        {
            if (GameState.Has("05_binoculars_inplace"))
                m_binoculars.Show();
        }
        else if (zoom.name == "05_zoom_ladder")
        {
            if (GameState.Has("05_ladder_down"))
            {
                m_stairDownAnim.Play();
                PlaySound("05/ladder_decomposes");
            }
        }
        if (GameState.Has("05_door_open") && GameState.Has("05_take_nails") && GameState.Has("05_zoom_ladder_visited"))
        {
            Profiles.current.journal.GoalsRemove("goals_page_5_0");
        }
        // The base handler runs after this scene's own updates.
        base.OnZoomClose(zoom);
    }
}
