/*
 * Quest scene at the cemetery gate. It links back, forward and to four zooms, and plays the gate
 * opening after the chain is cut. Awake registers tool and zone pairs, but the hammer is
 * registered for the stump zone only once 07_insert_chisel is set. OnZoomClose repeats that check,
 * so the hammer becomes usable right after the chisel zoom closes, without leaving the scene. The
 * gate animation plays a single time when the chain zoom closes with 07_gate_open set. The
 * 07_gate_open_anim flag then makes later visits call Rewind in Start instead.
 */
using UnityEngine;

public class Scene_07_cemetery_gate : QuestScene
{
    public CompositionSequence m_gateOpeningAnimation;

    public override void Awake()
    {
        base.Awake();

        RegisterClosesApplyTool("06_chisel", GetObject<ActiveZone>("zone_zoom_stamp"));

        if (GameState.Has("07_insert_chisel"))
        {
            RegisterClosesApplyTool("08_hammer", GetObject<ActiveZone>("zone_zoom_stamp"));
        }
        RegisterClosesApplyTool("05_bolt_cutters", GetObject<ActiveZone>("zone_zoom_chain"));
        RegisterClosesApplyTool("07_rake", GetObject<ActiveZone>("zone_zoom_cart"));

        GetObject<Sprite>("background").ignoreMouse = true;
        
        CreateLevelLink("portal_back", "04_house_street", Cursor.Type.MoveDown);
        CreateLevelLink("portal_forward", "08_cemetery");

        CreateZoomLink("zone_zoom_stamp", "07_zoom_stump");
        CreateZoomLink("zone_zoom_cart", "07_zoom_cart");
        CreateZoomLink("zone_zoom_chain", "07_zoom_chain");
        CreateZoomLink("zone_zoom_board", "07_zoom_board");

        m_gateOpeningAnimation.Stop();
        Profiles.current.journal.GoalsAdd("goals_page_7_0");

        AudioSystem.StopMusic();

        AudioSystem.PlayInternoise("07/internoise");
        AudioSystem.PlayRandomFxSound("07/fx");
    }

    public override void Start()
    {
        base.Start();
        if (GameState.Has("07_gate_open_anim"))
        {
            m_gateOpeningAnimation.Rewind();
        }
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        if (GameState.Has("07_insert_chisel"))
        {
            RegisterClosesApplyTool("08_hammer", GetObject<ActiveZone>("zone_zoom_stamp"));
        }
        RegisterClosesApplyTool("07_rake", GetObject<ActiveZone>("zone_zoom_cart"));

        if (zoom.name == "07_zoom_chain" && GameState.Has("07_gate_open")
                                         && !GameState.Has("07_gate_open_anim"))
        {
            m_gateOpeningAnimation.Play();
            GameState.Set("07_gate_open_anim");
            PlaySound("07/open_gate");
        }
        base.OnZoomClose(zoom);
    }
}
