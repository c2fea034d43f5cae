/*
 * Runs the ring puzzle scene. Start initializes every ring and routes clicks to RingClick, but the
 * game stays blocked until both pieces are applied to the shared zone. Then the minigame panel
 * appears and play unblocks one second later. Each accepted click rotates a ring and its neighbors
 * and then checks for a win, which also relights or dims the balls. The skip path blocks all
 * rings, lets any running turn finish, snaps each ring to its win position and completes through
 * BaseSkip.
 */
using UnityEngine;


public class MiniGame5 : MinigameScene
{
    [SerializeField]
    ActiveZone m_zoneApplyPuzzles;
    [SerializeField]
    Sprite m_missingPuzzle;
    [SerializeField]
    Sprite m_missingPuzzle2;
    /// <summary>
    /// True until the ready task completes and its one-second timer fires, and set true again on a
    /// win so no more clicks count.
    /// </summary>
    bool m_isBlockGame = true;


    void RingClick(MouseResponder responder)
    {
        if (m_isBlockGame)
        {
            return;
        }
        // The win check runs only when Rotate actually started a turn. It reads the
        // already-advanced indices while the animation is still playing.
        if (responder.gameObject.GetComponent<MG5_Ring>().Rotate())
        {
            if (IsWin())
            {
                Profiles.current.journal.GoalsRemove("goals_page_13_1");
                m_isBlockGame = true;
                Invoke("OnComplete", 2.0f);
                m_complete = true;
                PlaySound("13/mg_win");
            }
        }
    }


    /// <summary>
    /// A winBall shininess below 1.9 counts as unlit and above 1.1 as lit. This keeps a ball from
    /// being animated again toward the value it already has. Rings entering the win state light
    /// both balls and play the lamp sound after ANIM_TIME. Rings leaving it dim back to 1.
    /// </summary>
    void IlluminationBalls()
    {
        foreach (MG5_Ring ring in this.GetObjects<MG5_Ring>())
        {
            if (ring.IsWinState() && ring.winBall.gameObject.renderer.material.GetFloat("_Shininess") < 1.9f)
            {
                gameObject.AddComponent<TimeBomb>().Initialize(MG5_Ring.ANIM_TIME).OnTime += () => PlaySound("13/mg_lamp_light");
                ring.winBall.gameObject.AddComponent<ShininessChanger>().Change(1.0f, 2.0f, MG5_Ring.ANIM_TIME, 0.24f, ChangeType.StartToEnd);
                ring.otherWinBall.gameObject.AddComponent<ShininessChanger>().Change(1.0f, 2.0f, MG5_Ring.ANIM_TIME, 0.24f, ChangeType.StartToEnd);
            }
            else if (!ring.IsWinState() && ring.winBall.gameObject.renderer.material.GetFloat("_Shininess") > 1.1f)
            {
                ring.winBall.gameObject.AddComponent<ShininessChanger>().Change(2.0f, 1.0f, 0.0f, 0.24f, ChangeType.StartToEnd);
                ring.otherWinBall.gameObject.AddComponent<ShininessChanger>().Change(2.0f, 1.0f, 0.0f, 0.24f, ChangeType.StartToEnd);
            }
        }
    }

    /// <summary>
    /// Lights only, with 0 in place of ANIM_TIME, because it runs after a skip rotation has already
    /// finished.
    /// </summary>
    void IlluminationBall(MG5_Ring ring)
    {

        if (ring.IsWinState() && ring.winBall.gameObject.renderer.material.GetFloat("_Shininess") < 1.9f)
        {
 
            ring.winBall.gameObject.AddComponent<ShininessChanger>().Change(1.0f, 2.0f, 0.0f, 0.24f, ChangeType.StartToEnd);
            ring.otherWinBall.gameObject.AddComponent<ShininessChanger>().Change(1.0f, 2.0f, 0.0f, 0.24f, ChangeType.StartToEnd);
        }
    }

    bool IsWin()
    {
        // Lights are refreshed for every ring before the check, so a partial solution still shows
        // its lit balls.
        IlluminationBalls();
        foreach (MG5_Ring ring in this.GetObjects<MG5_Ring>())
        {
            if (!ring.IsWinState())
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// A null changer means the ring was already solved, so there is nothing to wait for.
    /// </summary>
    void RotateTiWinPos(MG5_Ring ring)
    {
        LocalRotationChanger changer = ring.Skip();
        if (changer != null)
        {
            changer.onFinish += () => IlluminationBall(changer.gameObject.GetComponent<MG5_Ring>());
        }
    }

    /// <summary>
    /// Rings still mid-turn wait for their RotationChanger to finish, so Skip counts from a settled
    /// index and angle. Every ring is blocked first so clicks cannot start new turns.
    /// </summary>
    public void Skip()
    {
        foreach (MG5_Ring ring in this.GetObjects<MG5_Ring>())
        {
            RotationChanger rchanger = ring.gameObject.GetComponent<RotationChanger>();
            
            if (rchanger != null)
            {
                ring.isBlockRotation = true;
                rchanger.onFinish += () => RotateTiWinPos(rchanger.gameObject.GetComponent<MG5_Ring>());
            }
            else
            {
                ring.isBlockRotation = true;
                RotateTiWinPos(ring);
            }
        }
    }

    public override void Start()
    {
        m_returnLocationID = "13_captain_room";
        base.Start();


        ShowTipOnClick(m_zoneApplyPuzzles, "13_part_missing");

        Profiles.current.journal.GoalsAdd("goals_page_13_1");
        
        foreach (MG5_Ring ring in this.GetObjects<MG5_Ring>())
        {
            ring.Init();
            ring.gameObject.GetComponent<Sprite>().onMouseClick += RingClick;
        }

        InventoryPanel.Show();
        MinigamePanel.Hide();

        readyToPlay = false;
        // Both pieces share one zone. When a task is not yet complete, its piece fades in with a
        // sound; otherwise it is set fully opaque with no sound.
        MakeCompositeTask("13_mg_ready", 
            AddApplyToolTask("13_puzzle_part", m_zoneApplyPuzzles, delegate(Task task)
            {
                if (!task.complete)
                {
                    PlaySound("13/mg_insert_ring");
                    m_missingPuzzle.FadeIn();
                }
                else
                {
                    m_missingPuzzle.opacity = 1;
                }
            }, false),
            AddApplyToolTask("14_ring", m_zoneApplyPuzzles, delegate(Task task)
            {
                if (!task.complete)
                {
                    PlaySound("13/mg_insert_ring");
                    m_missingPuzzle2.FadeIn();
                }
                else
                {
                    m_missingPuzzle2.opacity = 1;
                }
            }, false)
        ).onComplete += delegate
        {
            IlluminationBalls();
            m_zoneApplyPuzzles.Hide();
            InventoryPanel.Hide();
            MinigamePanel.Show();
            readyToPlay = true;
            // The one-second delay keeps clicks from counting until the panel swap has settled.
            AddTimer(1, delegate(Timer t)
            {
                m_isBlockGame = false;
            });
        };
    }



    void BaseSkip()
    {
        base.OnSkip();
        m_complete = true;
    }

    /// <summary>
    /// Ignored once the game is won or already skipped. The win sound plays after one ring turn,
    /// and the base skip runs one second after that.
    /// </summary>
    public override void OnSkip()
    {
        if (m_complete)
        {
            return;
        }
        AddTimer(MG5_Ring.ANIM_TIME, delegate(Timer t)
        {
            PlaySound("13/mg_win");
        });
        
        Profiles.current.journal.GoalsRemove("goals_page_13_1");

        Skip();
        
        Invoke("BaseSkip", MG5_Ring.ANIM_TIME + 1.0f);
    }


    /// <summary>
    /// Because both pieces target the same zone, a piece reported against the other piece's task is
    /// not treated as wrong. The task is completed only when its own tool name matches; otherwise
    /// the tool is ignored without base handling.
    /// </summary>
    public override void OnWrongTool(ApplyToolTask task)
    {
        string toolName = InventoryPanel.instance.activeTool.name;

        if(task.trigger == m_zoneApplyPuzzles)
        {
            if (toolName == "13_puzzle_part" || toolName == "14_ring")
            {
                if (task.toolName == toolName)
                    task.complete = true;
                return;
            }
        }

        base.OnWrongTool(task);
    }
}
