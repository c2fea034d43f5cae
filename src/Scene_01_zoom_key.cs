/*
 * Sets up the key zoom scene, where the stone breaks three glass panes to free the key and placing
 * the lighthouse sign uncovers the compass. Each apply callback runs for a fresh use and for an
 * already finished task; a !task.complete check keeps sounds, journal changes and tutorial steps
 * to the first time, while the object state is restored either way. After 0.5 s the tutorial
 * points at the inventory and the first pane, if the stone is still held.
 */
using System.Collections.Generic;
using UnityEngine;

public class Scene_01_zoom_key : ZoomScene
{
  public Sprite m_key;

  [SerializeField]
  private CompositionSequence m_animApplySign;
  [SerializeField]
  private ActiveZone m_zoneApplySign;
  [SerializeField]
  private ActiveZone m_zoneTakeCompass;

  public override void Awake()
  {
    base.Awake();
    ShowTipOnClick("glass_1", new string[] { "01_glass_zoom_1", "01_glass_zoom_2" });
    ShowTipOnClick("tip_sign_slot", new string[] { "01_sign_slot" });
    m_animApplySign.Stop();
    m_animApplySign.Hide();
    m_zoneTakeCompass.Hide();
  }

  public override void Start()
  {
    base.Start();

    Tutorial.FadeOut();
    Tutorial.ClearActiveResponders();
    Tutorial.HideSkipBtn();

    gameObject.AddComponent<TimeBomb>().Initialize(0.5f).OnTime += delegate() {
      // The delayed check is skipped if another scene became current in the meantime.
      if(Scene.CurrentScene != null && Scene.CurrentScene.name == "01_zoom_key")
      {
        if(Tools.HaveAlive("01_stone"))
        {
          if(Tutorial.IsNeedUseItem())
          {
            var responders = new List<MouseResponder>();
            for(int i = 0; i < InventoryPanel.instance.slots.Count; i++)
            if(InventoryPanel.instance.slots[i] != null)
            {
              responders.Add(InventoryPanel.instance.slots[i]);
            }

            responders.Add(this.GetObject<Sprite>("glass_1"));
            Tutorial.SetResponders(responders);
          }
          Tutorial.UseItem(null);

        }
      }
    };

    // broken key ////////////////////////////////////////////
    Profiles.current.journal.AddPage("story_page_2");

    // The key stays unclickable until the third pane is broken.
    m_key.ignoreMouse = true;
    // On first pickup of the key, the tutorial arrow is hidden and the tutorial is closed.
    AddFindToolTask("01_key", "key", delegate (Task task)
      {
        if (!task.complete)
        {
          Tutorial.GetCurrent().additionalArrow.visible = false;
          Tutorial.FadeOut();
          Tutorial.ClearActiveResponders();
          Tutorial.CloseTutorialIfNeeded();

          Profiles.current.journal.GoalsRemove("goals_page_1_1");
        }
      });

    AddApplyToolTask("01_stone", "glass_1", delegate (Task task)
      {
        // The pane is destroyed in both branches, so a broken pane stays gone when the scene
        // reloads.
        Destroy(this.GetChild("glass_1"));

        if (!task.complete)
        {
          PlaySound("01/01_shore_rock_glass1");

          Tutorial.FadeOut();
          Tutorial.ClearActiveResponders();
        }
      }, true);

    AddApplyToolTask("01_stone", "glass_2", delegate (Task task)
      {
        Destroy (this.GetChild("glass_2"));
        if (!task.complete)
        {
          PlaySound("01/01_shore_rock_glass1");
        }
      }, true);

    AddApplyToolTask("01_stone", "glass_3", delegate (Task task)
      {
        Destroy (this.GetChild("glass_3"));

        if (!task.complete)
        {
          // After the last pane the stone is dropped and the tutorial arrow moves to the key.
          InventoryPanel.instance.DropActiveTool(true);

          PlaySound ("01/01_shore_rock_glass2");
          GameState.SetIfNot("01_glasses_broken", true);

          if(Tutorial.IsNeedArrowToKey())
            Tutorial.SetResponder(m_key);
          Tutorial.ArrowToKey(m_key);
        }
        // Outside the check, so the key is clickable again after a reload.
        m_key.Activate ();
      }, true);

    // compass

    AddApplyToolTask("06_lighthouse_sign", m_zoneApplySign, delegate (Task task) {
        // On first use the sign animation plays and the compass zone opens after 1.5 s; when
        // restored the animation is rewound and the zone opens at once.
        m_animApplySign.Show();
        if (!task.complete)
        {
          Profiles.current.journal.GoalsRemove("goals_page_6_1");

          PlaySound ("01/01_zoom_apply_sign");
          m_animApplySign.Play();
          m_zoneTakeCompass.Activate(1.5f);
        }
        else
        {
          m_animApplySign.Rewind(true);
          m_zoneTakeCompass.Activate();
        }
        m_zoneApplySign.Hide();
      }, false);

    AddFindToolTask("01_compass", m_zoneTakeCompass);

    // Called once all tasks are registered.
    RecalcTasksFlag();
  }

  public override void OnToolFound(Task task)
  {
    base.OnToolFound(task);
    // Finding the compass is the scene's last task, so the scene is disabled.
    if (task.name == "01_compass_fnd")
    {
      Disable();
    }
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
    // Responders sleep while another window is on top and resume in OnBecameTop.
    Tutorial.SleepActiveResponders();
    base.OnResignTop();
  }
}
