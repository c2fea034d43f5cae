/*
 * Runs the boat zoom where the story ends. Applying 104_engine removes the goal, shows the engine
 * and, half a second later, loads one of two outro levels.
 */
using UnityEngine;

public class Scene_113_zoom_boat : ZoomScene
{
    [SerializeField] private Sprite m_background;
    [SerializeField] private Sprite m_layerEngine;
    [SerializeField] private ActiveZone m_zoneApplyEngine;

    public Scene_113_zoom_boat()
    {
    }

    public override void Awake()
    {
        base.Awake();
        m_background.PlayVideo(loop:true);
        PlayInternoise("CE/113/zoom_water_idle");
        m_layerEngine.Hide();
        this.ShowTipOnClick(m_zoneApplyEngine, "113_need_engine");
    }

    public override void Start()
    {
        base.Start();

        this.AddApplyToolTask("104_engine", m_zoneApplyEngine, (task) =>
        {
            Profiles.current.journal.GoalsRemove("goals_113_0");
            ShowItemForTask(m_layerEngine, task);

            this.AddTimer(0.5f, (timer) =>
            {
                // The ring puzzle sets CE_HAPPY_ENDING only on a happy win, which selects
                // 177_outro; otherwise 178_outro loads.
                if(GameState.Has("CE_HAPPY_ENDING"))
                    App.LoadLevel("177_outro");
                else
                    App.LoadLevel("178_outro");
            });
        });
    }
}
