/*
 * Runs the dark room, which is lit in stages. A burning torch on the torch zone starts fire one
 * and opens the match zone. The match becomes a burning match tool, which lights the near candle
 * and then the far one for fires two and three. The far candle also exposes the shutter trigger
 * and the bed and stove zooms (unless their disabled flags are set), and the shutter opens the
 * corridor portal. Each fire callback has two branches: a live one that plays the start animation
 * and then the loop, and a restore one that destroys the start animation and shows the loop at
 * once.
 */
using UnityEngine;
using System;

public class Scene_106_secret_room : QuestScene
{
    [SerializeField] private CompositionSequence m_animFire1Start;
    [SerializeField] private CompositionSequence m_animFire2Start;
    [SerializeField] private CompositionSequence m_animFire3Start;
    [SerializeField] private CompositionSequence m_animFire1Cycle;
    [SerializeField] private CompositionSequence m_animFire2Cycle;
    [SerializeField] private CompositionSequence m_animFire3Cycle;
    [SerializeField] private CompositionSequence m_animCaterpillar;
    [SerializeField] private CompositionSequence m_animSpider;
    [SerializeField] private ActiveZone m_zoneApplyTorch;
    [SerializeField] private ActiveZone m_zoneApplyMatch;
    [SerializeField] private ActiveZone m_zoneUseMatch1;
    [SerializeField] private ActiveZone m_zoneUseMatch2;
    [SerializeField] private ActiveZone m_zoneOpenCorridor;
    [SerializeField] private ActiveZone m_portalCorridor;
    [SerializeField] private ActiveZone m_zoneZoomBed;
    [SerializeField] private ActiveZone m_zoneZoomStove;
    [SerializeField] private Sprite m_layerCorridorOpen;

    #region DaScene

    //-----------------------------------------------------------------------------

    public override void Awake()
    {
        base.Awake();

        CreateLevelLink("portal_back", "105_downstairs", Cursor.Type.MoveDown);
        CreateLevelLink(m_portalCorridor, "107_corridor", Cursor.Type.MoveLeft);
        CreateZoomLink(m_zoneZoomBed, "106_zoom_bed");
        CreateZoomLink(m_zoneZoomStove, "106_zoom_stove");

        // All fires start unlit: the start animations are stopped, and the loops are stopped and
        // hidden until their task runs. The match and far-candle zones open in sequence, so they
        // start hidden.
        m_animFire1Start.Stop();
        m_animFire2Start.Stop();
        m_animFire3Start.Stop();
        m_animFire1Cycle.Stop();
        m_animFire1Cycle.Hide();
        m_animFire2Cycle.Stop();
        m_animFire2Cycle.Hide();
        m_animFire3Cycle.Stop();
        m_animFire3Cycle.Hide();
        m_zoneApplyMatch.Hide();
        m_zoneUseMatch2.Hide();
        m_animFire3Start.GetObject<CompositionSequence>("fire_3_cycle_1", false).opacity = 0f;  // turn off internal fire
        m_zoneOpenCorridor.Hide();
        m_portalCorridor.Hide();
        m_zoneZoomBed.Hide();
        m_zoneZoomStove.Hide();

        m_layerCorridorOpen.Hide();

        // Shows an intro tip one second after load, but only while the visited flag is absent.
        if (!GameState.Has(name+"_visited"))
        {
            AddTimer(1f, delegate(Timer t)
            {
                ShowTip("106_first_in");
            });
        }

        ShowTipOnClick(m_zoneApplyTorch, "106_need_torch");
        ShowTipOnClick(m_zoneUseMatch1, "106_candle_near");
        ShowTipOnClick(m_zoneUseMatch2, "106_candle_far");
        ShowTipOnClick(m_zoneApplyMatch, "106_torch_1", "106_torch_2", "106_torch_3");

        AudioSystem.PlayInternoise("CE/106/idle");

        Profiles.current.journal.GoalsAdd("goals_106_0");
    }

    //-----------------------------------------------------------------------------

    public override void Start()
    {
        base.Start();

        // The ground shake replays on entry while CE_ShakeDaGround is set.
        if (GameState.Has("CE_ShakeDaGround"))
        {
            MakeDaShake(true, true);
        }

        m_animSpider.Stop();
        m_animCaterpillar.Stop();
        // Each creature reschedules itself when it finishes. The direct calls below start the
        // first run.
        m_animSpider.onFinish += RestartRandomlyCycledAnim;
        m_animCaterpillar.onFinish += RestartRandomlyCycledAnim;
        RestartRandomlyCycledAnim(m_animSpider);
        RestartRandomlyCycledAnim(m_animCaterpillar);

        AddApplyToolTask("103_burning_torch", m_zoneApplyTorch, delegate(Task task)
        {
            m_zoneApplyTorch.Hide();
            m_zoneApplyMatch.Activate();
            if (!task.complete)
            {
                // Live, the light sound plays once and its finish starts the looping sound. On
                // restore the code goes straight to the loop.
                PlaySound("CE/106/light").onFinish+=delegate(AudioItem sound) { PlaySound("CE/106/light_loop", true); };
                ShowTip("106_lighted_torch");
                m_animFire1Start.Play();
                // onFinish is assigned rather than added to, so this handoff to the loop is its
                // only handler.
                m_animFire1Start.onFinish = delegate(CompositionSequence comp)
                {
                    m_animFire1Cycle.Show();
                    m_animFire1Cycle.Play();
                };
            }
            else
            {
                PlaySound("CE/106/light_loop", true);
                // On restore the start animation is destroyed and the loop is shown at once,
                // skipping the ignition.
                Destroy(m_animFire1Start.gameObject);
                m_animFire1Cycle.Show();
                m_animFire1Cycle.Play();
            }
        }, false);

        AddApplyToolTask("104_match", m_zoneApplyMatch, delegate(Task task)
        {
            m_zoneApplyMatch.Hide();
            if (!task.complete)
            {
                ShowTip("106_lighted_torch");
                // The burning match tool is added and announced only on a live apply. The restore
                // branch adds nothing here.
                Tools.Add("106_burning_match");
                ToolFoundScreen.Show(Tools.Get("106_burning_match"));
            }
        }, false);

        // roomLighter groups the two candle tasks. Both take the same burning match, so their
        // order comes from zone visibility: the far zone activates only after the near one runs.
        Task roomLighter = new Task("roomLighter");
        roomLighter.AddSubtask(AddApplyToolTask("106_burning_match", m_zoneUseMatch1, delegate(Task task)
        {
            m_zoneUseMatch1.Hide();
            m_zoneUseMatch2.Activate();
            if (!task.complete)
            {
                m_animFire2Start.Play();
                m_animFire2Start.onFinish = delegate(CompositionSequence comp)
                {
                    m_animFire2Cycle.Show();
                    m_animFire2Cycle.Play();
                };
            }
            else
            {
                Destroy(m_animFire2Start.gameObject);
                m_animFire2Cycle.Show();
                m_animFire2Cycle.Play();
            }
        }, true));
        roomLighter.AddSubtask(AddApplyToolTask("106_burning_match", m_zoneUseMatch2, delegate(Task task)
        {
            m_zoneUseMatch2.Hide();
            if (!task.complete)
            {
                m_animFire3Start.Play();
                m_animFire3Start.onFinish = delegate(CompositionSequence comp)
                {
                    m_animFire3Start.GetObject<CompositionSequence>("fire_3_cycle_1", false).FadeIn(1f);  // turn on internal fire
                    m_animFire3Cycle.Show();
                    m_animFire3Cycle.Play();
                };
            }
            else
            {
                Destroy(m_animFire3Start.gameObject);
                m_animFire3Cycle.Show();
                m_animFire3Cycle.Play();
            }
            // This runs on live and restored completion alike, so the follow-on zones reappear
            // after a reload.
            m_zoneOpenCorridor.Activate();

            // A set *_disabled flag keeps that zoom's entry zone hidden.
            if (!GameState.Has("106_zoom_bed_disabled"))
            {
                m_zoneZoomBed.Activate();
            }

            if (!GameState.Has("106_zoom_stove_disabled"))
            {
                m_zoneZoomStove.Activate();
            }
        },false));
        roomLighter.onComplete += delegate(Task t)
        {
            // The completion tip appears only on a live run, half a second later. The goal is
            // removed either way.
            if (!t.complete)
            {
                AddTimer(0.5f, delegate(Timer timer)
                {
                    ShowTip("106_room_lighter");
                });
            }

            Profiles.current.journal.GoalsRemove("goals_106_0");
        };

        AddTriggerTask(m_zoneOpenCorridor, delegate(Task task)
        {
            if (!task.complete)
            {
                PlaySound("CE/106/move_shutter");
                ShowTip("106_passage_open");
            }
            // The open-shutter layer and the portal are restored on every run; the sound and the
            // tip play only live.
            m_zoneOpenCorridor.Hide();
            ShowItemForTask(m_layerCorridorOpen, task);
            m_portalCorridor.Activate();
        });
    }

    //-----------------------------------------------------------------------------

    void RestartRandomlyCycledAnim(CompositionSequence seq)
    {
        // Each play is scheduled through PlayAt with a new random value between 3 and 8, so the
        // two creatures do not move in lockstep.
        seq.PlayAt(Randomizer.Float(3f, 8f));
    }

    #endregion
}
