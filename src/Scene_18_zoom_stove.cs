/*
 * Runs a stove zoom in three steps. The handle tool enables the on/off switch, and the switch
 * toggles heat that is saved in 18_oven_active. A mug of water on a hot stove shows boiling water,
 * which can be taken as 18_boil. The mug task and the switch handler both capture the locals
 * mugInplace and ovenActive, so the boil starts whichever comes first. The lever is a separate
 * pickup, and the zoom disables only when both the lever and the boil are held.
 */
using UnityEngine;

public class Scene_18_zoom_stove : ZoomScene
{
    [SerializeField] private Sprite m_layerMug;
    [SerializeField] private Sprite m_layerWater;
    [SerializeField] private Sprite m_layerBoil;
    [SerializeField] private Sprite m_layerLever;
    [SerializeField] private Sprite m_layerNoHandle;
    [SerializeField] private Sprite m_layerHotRing;
    [SerializeField] private Sprite m_layerSwitch;

    [SerializeField] private ActiveZone m_zoneApplyMug;
    [SerializeField] private ActiveZone m_zoneApplyHandle;
    [SerializeField] private ActiveZone m_zoneActivateStove;
    [SerializeField] private ActiveZone m_zoneTakeBoil;
    [SerializeField] private ActiveZone m_zoneTakeLever;

    public override void Awake()
    {
        base.Awake();

        m_layerMug.Hide();
        m_layerWater.Hide();
        m_layerBoil.Hide();
        m_layerHotRing.Hide();
        m_layerSwitch.Hide();

        m_zoneTakeBoil.Hide();
        m_zoneActivateStove.Hide();

        ShowTipOnClick("zone_apply_mug", "18_oven_working");
        ShowTipOnClick(m_zoneApplyHandle, "18_apply_stove_handle");
        AddAttractionStar(m_zoneActivateStove);
    }

    public override void Start()
    {
        base.Start();
        
        // The tip appears only on a fresh application; a restored task just sets the layers.
        AddApplyToolTask("18_stove_handle", m_zoneApplyHandle, task =>
        {
            if (!task.complete) ShowTip("18_stove_working");
            m_zoneApplyHandle.Hide();
            m_zoneActivateStove.Activate();
            HideItemForTask(m_layerNoHandle, task);
        }, false);

        AddFindToolTask("18_lever", m_zoneTakeLever, task =>
        {
            HideItemForTask(m_layerLever, task);
            m_zoneTakeLever.Hide();
        });

        // Seeds the flag so that the cast on the next line finds a value.
        GameState.SetIfNot("18_oven_active", false);

        bool mugInplace = false;
        // Read once; after this, the switch handler keeps this local and the saved flag in step.
        bool ovenActive = (bool)GameState.Get("18_oven_active");

        AddApplyToolTask("14_mug_of_water", m_zoneApplyMug, task =>
        {
            if (!task.complete) PlaySound("18/put_mug");
            m_zoneApplyMug.Hide();
            ShowItemForTask(m_layerMug, task);
            ShowItemForTask(m_layerWater, task);
            mugInplace = true;

            // If the heat is already on when the mug arrives, the boil starts at once.
            if (ovenActive)
            {
                PlaySound("18/cup_loop", true);
                m_layerBoil.Show();
                m_layerBoil.FadeIn(1f);
                m_zoneTakeBoil.Activate();
            }
        }, false);

        m_zoneActivateStove.onMouseClick = responder =>
        {
            // Each click flips the state; for example, turning it on with the mug in place shows
            // the hot ring, switch, boil layer and take zone.
            ovenActive = !ovenActive;

            if (ovenActive)
            {
                PlaySound("18/on");
                m_layerHotRing.Show();
                m_layerHotRing.FadeIn(1f);
                m_layerSwitch.Show();

                if (mugInplace)
                {
                    PlaySound("18/cup_loop", true);
                    m_layerBoil.Show();
                    m_layerBoil.FadeIn(1f);
                    m_zoneTakeBoil.Show();
                }
            }
            else
            {
                // Turning it off stops the loop and hides the take zone, which keeps the boil from
                // being taken while the stove is off.
                StopSound("18/cup_loop");
                PlaySound("18/on");
                m_layerHotRing.FadeOut(1f);
                m_layerSwitch.Hide();
                m_zoneTakeBoil.Hide();

                if (mugInplace) m_layerBoil.FadeOut(1f);
            }

            GameState.Set("18_oven_active", ovenActive);
        };

        // Restores the lit look for a stove left on during an earlier visit; the hot ring and
        // switch appear without a fade.
        if (ovenActive)
        {
            m_layerHotRing.Show();
            m_layerSwitch.Show();
            if (mugInplace) PlaySound("18/cup_loop", true);
        }

        AddFindToolTask("18_boil", m_zoneTakeBoil, task =>
        {
            StopSound("18/cup_loop");
            m_layerMug.Hide();
            m_layerBoil.Hide();
            m_zoneActivateStove.Hide();
            m_layerWater.Hide();
        });

        RecalcTasksFlag();
    }

    public override void OnWrongTool(ApplyToolTask task)
    {
        // Only the empty mug on the mug zone gets special handling: it is dropped from the cursor,
        // and one of two tips is picked at random.
        if (task.trigger == m_zoneApplyMug && InventoryPanel.instance.activeTool.name == "14_empty_mug")
        {
            InventoryPanel.instance.DropActiveTool();

            if (Randomizer.Bool()) ShowTip("18_wrong_mug_click_1");
            else ShowTip("18_wrong_mug_click_2");
        }

        else base.OnWrongTool(task);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    public override void OnToolFound(Task task)
    {
        base.OnToolFound(task);
        // Both pickups must be held; finding only one of them leaves the zoom open.
        if (Tools.Have("18_lever") && Tools.Have("18_boil")) Disable();
    }
}
