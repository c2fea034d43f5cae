/*
 * Sets up the last boat scene with a link back to the stairway and zooms for the hand, the boat
 * and the anchor; the anchor and engine tools are tied to their zooms. The first talk with Jane
 * plays a two-part dialog that adds a goal and a journal page and schedules a one-time engine tip.
 * The rope layer stays transparent until the anchor zoom sets 113_anchor_done, which is checked on
 * start and whenever a zoom closes.
 */
using UnityEngine;

public class Scene_113_boat_last : QuestScene
{
    [SerializeField] private Sprite m_videoJane1;
    [SerializeField] private Sprite m_videoJane2;
    [SerializeField] private Sprite m_background;
    [SerializeField] private CompositionSequence m_animEngine;
    [SerializeField] private ActiveZone m_zoneJaneDialog;
    [SerializeField] private Sprite m_layerRope;

    public Scene_113_boat_last()
    {
    }

    public override void Awake()
    {
        base.Awake();

        this.CreateLevelLink("portal_back", "112_stairway", Cursor.Type.MoveDown);

        this.CreateZoomLink("zone_zoom_hand", "113_zoom_hand");
        this.CreateZoomLink("zone_zoom_boat", "113_zoom_boat");
        this.CreateZoomLink("zone_zoom_anchor", "113_zoom_anchor");

        this.RegisterClosesApplyTool("111_anchor", "zone_zoom_anchor");
        this.RegisterClosesApplyTool("104_engine", "zone_zoom_boat");

        AudioSystem.PlayInternoise("CE/113/idle");

        m_background.StopVideo();
        m_background.PlayVideo(loop:true);

        m_layerRope.opacity = 0f;

        m_animEngine.Stop();
        m_animEngine.Hide();

        Profiles.current.journal.GoalsRemove("goals_109_1");
        this.ShowTipOnClick("tip_jane", "113_rest_jane");
    }

    public override void Start()
    {
        base.Start();


        // The callback also runs for an already completed task, so the dialog is guarded by
        // task.complete. On such a revisit, the journal page and the engine tip are applied here
        // instead.
        if (AddTriggerTask(m_zoneJaneDialog, (task) =>
        {
            m_zoneJaneDialog.Hide();
            if (!task.complete)
                ShowJaneDialog();
        }).complete)
        {
            Profiles.current.journal.AddPage("story_page_113_1");
            ShowEngineTip();
        }

        ValidateLayers();
    }

    private void ShowJaneDialog()
    {
        Profiles.current.journal.GoalsAdd("goals_113_0");

        CharacterDialog dialog = this.CreateDialog(m_videoJane1, "113_jane1", m_videoJane2, "113_jane2");
        // The two dialog frames stay on screen for 6 and 4 seconds.
        dialog.frames[0].displayTime = 6f;
        dialog.frames[1].displayTime = 4f;

        dialog.onFinish = () =>
        {
            this.m_inputBlocker.Hide();
            this.ShowEngineTip();
            Profiles.current.journal.AddPage("story_page_113_1");
        };

        dialog.Play();
    }

    private void ShowEngineTip()
    {
        // The tip is scheduled, one second later, only when SetIfNot reports that it set the flag.
        if (GameState.SetIfNot("113_engine_tip_showed", true))
        {
            this.AddTimer(1f, (t) =>
            {
                ShowTip("113_where_engine");
            });
        }
    }

    private void ValidateLayers()
    {
        if (GameState.Has("113_anchor_done"))
            m_layerRope.opacity = 1f;
    }

    public override void OnZoomClose(ZoomScene zoom)
    {
        // Checking again on zoom close shows the rope as soon as the player returns from the
        // anchor zoom.
        base.OnZoomClose(zoom);
        ValidateLayers();
    }
}
