/*
 * Builds the hidden-object round for the lighthouse underground in one of two passes, with the
 * stage read from HOState after progress is raised to at least 1. Start gathers the item names and
 * hands them to PrepareTaskList. It wraps the sack, chest and book props in openable zones, stores
 * the list, and applies the stage's extra setup before TaskListGenerated ends the sequence. Stage
 * 1 locks the chest and targets the stove handle. Stage 4 hides the extra items, locks the sack
 * and book, and targets the stone eye.
 */
using UnityEngine;
using System.Collections.Generic;

public class Scene_18_lighthouse_underground_ho : HiddenObjectScene
{
    [SerializeField] private ActiveRegion m_regionSack;
    [SerializeField] private ActiveZone m_zoneChestOpen;
    [SerializeField] private ActiveZone m_zoneBookOpen;

    public override void Awake()
    {
        base.Awake();
        m_returnLocationID = "18_lighthouse_underground";
    }

    public override void Start()
    {
        base.Start();
        // Progress is raised before GetState, so the stage read on the next line already reflects
        // it.
        HOState.ProgressTo(name, 1);
        int stage = HOState.GetState(name);

        List<string> taskList = new List<string>()
        {
            "stove_handle",
            "stone_eye",
            "grapes",
            "fan",
            "necklace",
            "horn",
            "compasses",
            "knife",
            "spoon",
            "gun",
            "leaf",
        };

        if (stage == 4)
        {
            taskList.Add("vase");
            taskList.Add("turtle");
            taskList.Add("weight");
            taskList.Add("currency");
            taskList.Add("lock");
            taskList.Add("saw");
            taskList.Add("bucket_of_paint");
            taskList.Add("leaf");
        }

        // Stage 1 passes 12 and every other stage passes 10; the list itself grows only in stage
        // 4.
        PrepareTaskList(stage == 1 ? 12 : 10, taskList);

        // Each zone gets the layers and items it reveals when opened; the last argument depends on
        // stage, e.g. the sack gets 1 in stage 1 and 0 otherwise.
        HiddenObjectActiveZone regSack = CreateActiveZone(m_regionSack, null, new string[] { 
            "layer_grapes",
            "grapes",
            "layer_fan",
            "fan",
            "layer_91"
        }, stage == 1 ? 1 : 0);
        regSack.onOpen += () => PlaySound("18/ho_open_bag");

        HiddenObjectActiveZone zoneChest = CreateActiveZone(m_zoneChestOpen, null, new string[] {
            "layer_necklace",
            "necklace",
            "layer_horn",
            "horn",
            "compasses",
            "layer_knife",
            "knife",
            "layer_spoon",
            "spoon",
            "layer_horse",
            "layer_kettle",
            "layer_gun",
            "gun",
            "layer_dram",
            "layer_suicase_open"
        }, stage == 4 ? 4 : 0);

        HiddenObjectActiveZone zoneBook = CreateActiveZone(m_zoneBookOpen, null, new string[] {
            "layer_book_open",
            "leaf"
        }, stage == 1 ? 1 : 0);
        zoneBook.onOpen += () => PlaySound("18/ho_open_book");

        StoreTaskList();

        // Only stages 1 and 4 get a target tool and a find task; any other stage keeps just the
        // shared setup above.
        if (stage == 1)
        {
            m_targetToolID = "18_stove_handle";

            AddFindObjectTask("stove_handle");
            zoneChest.Disable();
        }

        if (stage == 4)
        {
            HideItem("vase");
            HideItem("turtle");
            HideItem("weight");
            HideItem("currency");
            HideItem("layer_90");
            HideItem("lock");
            HideItem("layer_saw");
            HideItem("saw");
            HideItem("layer_paint");
            HideItem("bucket_of_paint");
            HideItem("layer_book_open");
            HideItem("leaf");

            regSack.Disable();
            zoneBook.Disable();

            m_targetToolID = "18_stone_eye";
            AddFindObjectTask("stone_eye");
        }

        TaskListGenerated();
    }
}
