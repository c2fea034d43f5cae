/*
 * Sets up the shore hidden-object scene in one of two stages read from HOState. In stage 1 the
 * goal is the stone, the door handle must be dragged onto the door to open the cabin, and coins
 * drop from a purse. In stage 4 the goal is the grapnel, a ring must be dragged to the hatch, and
 * a rag wiped over dirty glass uncovers the mermaid. Start builds the task list in order: prepare
 * the list, create zones, store it, add tasks, then TaskListGenerated. GameState flags record
 * finished drag actions, so a reload skips them and opens the zone directly.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class Scene_01_shore_ho : HiddenObjectScene
{
  public ActiveZone m_openDoor;
  public ActiveZone m_openHatch;
  public ActiveZone m_closeHatch;
  public Sprite m_doorHandle;
  public Sprite m_doorHandleInPlace;
  public Sprite m_hatchRing;
  public Sprite m_hatchRingInPlaceOver;

  [SerializeField]
  private CompositionSequence m_purseAnim;

  [SerializeField]
  private CompositionSequence m_dirtCleaningAnim;

  [SerializeField]
  private CompositionElement m_dirtCleaningRags;

  [SerializeField]
  private CompositionElement m_layerGlassDirt;

  [SerializeField]
  private CompositionElement m_purse;

  [SerializeField]
  private CompositionElement m_coins;
  [SerializeField]
  private Sprite m_newspaperBig;


  override public void Awake()
  {
    base.Awake();
    m_returnLocationID = "01_shore";
    m_purseAnim.Stop();
    m_purseAnim.Hide();
    m_dirtCleaningAnim.Stop();
  }

  public override void Start()
  {
    // Tutorial window and skip button are set up before base.Start so the base scene starts with
    // them in place.
    Tutorial.ClearActiveResponders();
    Tutorial.SetCurrent(TutorialWindow.Create(this));
    Tutorial.InitSkipBtn(this);

    base.Start();

    if (Tutorial.IsNeedFindAllItems())
    {
      Debug.Log("FIND ITEMS NEED");
      // The tutorial is pointed at the handle, the door and the door tip after a 0.5 s delay.
      gameObject.AddComponent<TimeBomb>().Initialize(0.5f).OnTime += delegate()
      {
        List<string> objs = new List<string>();
        objs.Add(m_doorHandle.name);
        objs.Add(m_openDoor.name);
        objs.Add("zone_open_door_tip");
        Tutorial.FindAllItems(objs);
      };

      Tutorial.ClearActiveResponders();
      Tutorial.GetCurrent().blockZone.ignoreMouse = false;
    }

    HOState.ProgressTo(name, 1);
    // Read after ProgressTo, so the branches below see any progress that call records.
    int hoState = HOState.GetState(name);

    // Stage 1 targets the stone; any other stage targets the grapnel.
    m_targetToolID = (hoState == 1)? "01_stone" : "01_grapnel";

    const int MORE_TO_DISCOVER_OBJECTS = 10;
    List<string> invObjects = new List<string>() {
      "stone", "grapnel", "riffle", "bag", "boot",
      "cheese", "chocolate", "sausage", "dried_fish", "canned_goods",
      "panama_hat", "fishing_rod", "striped_vest", "mermaid", "coins", "sp_" , "kettle", "mast",
      "newspaper"
    };
    PrepareTaskList((hoState == 1)? MORE_TO_DISCOVER_OBJECTS : MORE_TO_DISCOVER_OBJECTS, invObjects);
    // The cabin zone shows the open door layer with the rifle, bag and boot inside, and starts
    // inactive until the handle is fitted.
    var zone = CreateActiveZone(m_openDoor, this.GetObject<Sprite>("layer_door_open", true), new string[] {
      "riffle", "bag", "boot", "layer_door_inside"
    }, hoState == 1 ? 2 : 0, "01_ho_cabin");
    zone.activated = false;
    zone.SoundOpen = "01/01_shore_ho_open_door";
    zone.SoundClose = "01/door_close_ho";

    // The hatch zone swaps the open and closed hatch and holds the food, clothes and layer objects
    // under it.
    var zone2 = CreateActiveZone(m_openHatch, m_closeHatch, new string[] {
      "cheese", "chocolate", "dried_fish", "canned_goods", "panama_hat", "fishing_rod", "striped_vest",
      "layer_liquor", "layer_fish_line", "layer_potato", "layer_canvas", "layer_sausage", "layer_hatch"
    }, hoState == 4 ? 3 : 0, "01_ho_hatch");
    zone2.activated = false;
    zone2.SoundOpen = "01/01_hatch_open";
    zone2.SoundClose = "01/01_hatch_close";

    StoreTaskList();
    // Added after StoreTaskList.
    AddFindObjectTask((hoState == 1)? "stone" : "grapnel");

    if (hoState == 1)
    {
      AddFindObjectTask("newspaper");
      m_layerGlassDirt.ignoreMouse = true;
      zone2.Disable();
      m_hatchRing.Hide();
      m_purseAnim.Show();
      m_dirtCleaningRags.Hide();

      // The flag is set when the handle goes in, so the drag is offered only until that first
      // success.
      if (!GameState.Has(name + "_iaz_act1"))
      {
        RegisterHintRedirecting(m_openDoor, m_doorHandle);
        AddAttractionStar(m_doorHandle);
        m_doorHandleInPlace.Hide ();

        m_doorHandle.onMouseDown = delegate(MouseResponder handle)
        {
          PlaySound("common/take_item");
          // The drop callback returns true only when the handle is released over the door's
          // collider, which fits it and activates the cabin zone.
          DragItem (m_doorHandle, delegate(Vector2 mp)
          {
            if (App.HitTestItem(m_openDoor.GetComponent<Collider>()))
            {
              Tutorial.FadeOut();
              // Hint(null) runs 0.3 s after the fade-out starts.
              gameObject.AddComponent<TimeBomb>().Initialize(0.3f).OnTime += delegate()
              {
                Tutorial.Hint(null);
              };

              if (Tutorial.IsNeedHint())
              {
                Tutorial.ClearActiveResponders();
                Tutorial.GetCurrent().blockZone.ignoreMouse = false;
              }

              PlaySound ("01/insert_handle");
              GameState.Set (name + "_iaz_act1", true);
              zone.activated = true;
              m_doorHandle.Hide();
              m_doorHandleInPlace.Show();
              return true;
            }
            return false;
          }, null);
        };
      }
      else
      {
        m_doorHandle.Hide();
        zone.activated = true;
      }

      // While the coins are still enclosed, clicking the purse plays its drop animation, frees the
      // coins task and hides the purse a second later.
      FindObjectTask findCoins = AddFindEnclosedObjectTask("coins", m_coins);
      if (findCoins.enclosed)
      {
        AddAttractionStar(m_purse);
        m_purse.onMouseClick = delegate(MouseResponder purse)
        {
          PlaySound ("01/drop_coins");
          m_purse.ignoreMouse = true;
          m_purseAnim.Play();
          ActivateEnclosedTask(findCoins);
          AddTimer(1f, (Timer t) => m_purse.Hide());
        };
      }
      else
      {
        // Coins already out: the purse animation is rewound with true, the purse stops taking
        // clicks and the coins become clickable.
        m_purseAnim.Rewind(true);
        m_purse.ignoreMouse = true;
        m_coins.ignoreMouse = false;
      }
    }
    else
    if (hoState == 4)
    {
      HideItem("stone");
      HideItem("newspaper");
      zone.Disable();
      m_doorHandle.Hide();

      if (!GameState.Has (name + "_iaz_act2"))
      {
        RegisterHintRedirecting(m_openHatch, m_hatchRing);
        AddAttractionStar(m_hatchRing);
        m_hatchRing.onMouseDown = delegate(MouseResponder handle)
        {
          PlaySound("01/01_MG_take_ring");
          DragItem (m_hatchRing, delegate(Vector2 mp)
          {
            if (App.HitTestItem(m_openHatch.GetComponent<Collider>()))
            {
              // Same pattern as the door: fitting the ring sets the flag and activates the hatch
              // zone.
              GameState.Set (name + "_iaz_act2", true);
              zone2.activated = true;
              PlaySound("01/01_MG_insert_ring");
              m_hatchRing.Hide ();
              m_hatchRingInPlaceOver.Hide();
              return true;
            }
            return false;
          }, null);
        };
      }
      else
      {
        m_hatchRing.Hide();
        m_hatchRingInPlaceOver.Hide();
        zone2.activated = true;
      }

      // The mermaid stays enclosed behind the dirty glass until it is wiped.
      FindObjectTask findMermaid = AddFindEnclosedObjectTask("mermaid");
      if (findMermaid.enclosed)
      {
        RegisterHintRedirecting(findMermaid.trigger, m_dirtCleaningRags);
        AddAttractionStar(m_layerGlassDirt);
        AddAttractionStar(m_dirtCleaningRags);

        ShowTipOnClick(m_layerGlassDirt, new string[] { "01_ho_dirt" });
        m_dirtCleaningRags.onMouseDown = delegate(MouseResponder handle)
        {
          PlaySound("01/01_MG_take_rag");
          DragItem (m_dirtCleaningRags, delegate(Vector2 mp)
          {
            if (App.HitTestItem(m_layerGlassDirt.GetComponent<Collider>()))
            {
              PlaySound("01/01_MG_dirt_clean");
              m_dirtCleaningAnim.Play();
              m_dirtCleaningRags.ignoreMouse = true;
              m_layerGlassDirt.PlayAnimation(ChangeType.StartToEnd);

              // The 2 s timer lets the cleaning animation play before the glass stops taking
              // clicks, its sparkle goes and the mermaid task is freed.
              gameObject.AddComponent<Timer>().Init
              (
                2.0f,
                delegate(Timer timer)
                {
                  m_layerGlassDirt.ignoreMouse = true;
                  HideSparkle(m_layerGlassDirt);
                  ActivateEnclosedTask(findMermaid);
                }
              );
              return true;
            }
            return false;
          }, null);
        };
      }
      else
      {
        // Mermaid already found, so the cleaning animation is removed.
        Destroy(m_dirtCleaningAnim.gameObject);
      }
    }

    // Runs in every stage, after both zones exist.
    SetZoneInversedObjects (zone2, "grapnel");
    TaskListGenerated();
  }

  public override void OnBecameTop()
  {
    Tutorial.FadeInIfNeeded();
    Tutorial.ResumeActiveResponders();
    Tutorial.WindowFocus(name);

    base.OnBecameTop();
  }

  public override void OnResignTop()
  {
    // Tutorial responders sleep while another window is on top and resume in OnBecameTop.
    Tutorial.SleepActiveResponders();
    base.OnResignTop();
  }

  public override void OnDestroy()
  {
    // Puts back the hint button's stored click action as the scene closes.
    if(Tutorial.s_hintBtn != null && Tutorial.s_tmpHintAction != null)
      Tutorial.s_hintBtn.onMouseClick = Tutorial.s_tmpHintAction;

    base.OnDestroy();
  }

  public override void OnItemPick(Task task)
  {
    // The first newspaper pick adds a journal page and shows the big newspaper, and the pick is
    // finished only when that postcard's callback runs.
    if (!task.complete && (task as FindObjectTask).reference.name == "newspaper")
    {
      Profiles.current.journal.AddPage("story_page_1_Newspaper");
      ShowPostCard(m_newspaperBig, new Action(delegate() {OnItemPickNow(task as FindObjectTask);}));
    }
    else
      base.OnItemPick(task);
  }
}
