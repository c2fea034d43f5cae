/*
 * Builds the saloon hidden-object search in one of two passes chosen by the HO state, 1 or 4. It
 * fills a shared item list, prepares 11 tasks and creates four openable zones. Each pass gets its
 * own target task, disables the two zones it does not use and hides items that do not belong to
 * it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Scene_14_ship_saloon_ho : HiddenObjectScene
{
    [SerializeField]
    ActiveZone m_zoneOpenBox;
    [SerializeField]
    ActiveZone m_zoneSofa;
    [SerializeField]
    ActiveZone m_zoneDoor;
    [SerializeField]
    ActiveZone m_zonePillow;

    public override void Awake()
    {
        base.Awake();
        m_returnLocationID = "14_ship_saloon";
    }

    public override void Start()
    {
        base.Start();

        // ProgressTo is called with 1 before the state is read back, and that state selects the
        // pass below.
        HOState.ProgressTo(name, 1);
        int state = HOState.GetState(name);

        List<string> list = new List<string>
        {
            "mug",
            "puzzle_ring",
            "fork",
            "banknote",
            "glass",
            "pear",
            "lump_sugar",
            "spring",
            "spool",
            "silver_chain",
            "knight",
            "jewelry_case"
        };

        if (state == 4)
        {
            // added object
            list.Add("night_butterfly");
            list.Add("pin");
            list.Add("key");
            list.Add("beads");
            list.Add("nail");
            list.Add("letter_b");
        }

        // Both branches give 11.
        PrepareTaskList(state == 1 ? 11 : 11, list);

        // The last argument is nonzero only in the pass where the zone stays enabled: box 2 and
        // sofa 1 in state 1, door 2 and pillow 1 in state 4.
        HiddenObjectActiveZone box = CreateActiveZone(m_zoneOpenBox, null, new string[]
        {
            "layer_fork",
            "fork",
            "layer_banknote",
            "banknote",
            "layer_az_box_open"
        }, state == 1 ? 2 : 0);
        box.onOpen += delegate
        {
            PlaySound("14/ho_open_box");
            GetObject<Sprite>("layer_antlers_closed_box").Hide();
        };

        HiddenObjectActiveZone door = CreateActiveZone(m_zoneDoor, null, new string[]
        {
            "layer_ring",
            "glass",
            "pear",
            "lump_sugar",
            "layer_scewdriver",
            "layer_az_door_open"
        }, state == 4 ? 2 : 0);
        door.onOpen += delegate
        {
            PlaySound("14/ho_open_cupboard");
        };

        HiddenObjectActiveZone sofa = CreateActiveZone(m_zoneSofa, null, new string[]
        {
            "spring",
            "spool"
        }, state == 1 ? 1 : 0);
        sofa.onOpen += delegate
        {
            PlaySound("14/ho_break_sofa");
            GetObject<Sprite>("layer_az_sofa_etire").Hide();
        };

        HiddenObjectActiveZone pillow = CreateActiveZone(m_zonePillow, null, new string[]
        {
            "silver_chain",
            "knight"
        }, state == 4 ? 1 : 0);
        pillow.onOpen += delegate
        {
            PlaySound("14/ho_shift_pillow");
            GetObject<Sprite>("layer_az_pillow").Hide();
        };

        StoreTaskList();

        // added task
        if( state == 1 )
        {
            // Pass 1 awards "14_ring" for finding "puzzle_ring".
            m_targetToolID = "14_ring";
            AddFindObjectTask( "puzzle_ring" );
            door.Disable();
            pillow.Disable();
        }

        // added task
        if( state == 4 )
        {
            // Pass 4 awards "14_empty_mug" for finding "mug". It hides the six added items and the
            // ring found in pass 1.
            m_targetToolID = "14_empty_mug";
            AddFindObjectTask( "mug" );
            HideItem( "night_butterfly" );
            HideItem( "pin" );
            HideItem( "key" );
            HideItem( "beads" );
            HideItem( "nail" );
            HideItem( "letter_b" );
            HideItem( "puzzle_ring" );
            GetObject<Sprite>("layer_az_sofa_etire").Hide();
            box.Disable();
            sofa.Disable();
        }

        TaskListGenerated();
    }
}
