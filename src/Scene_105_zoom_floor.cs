/*
 * Runs the floor close-up where an empty sack is placed and then filled. Three apply-tool tasks on
 * one zone are grouped into the composite task "prepare_items" and place the sack, the brick and
 * the cannonball. When all three are done, the apply zone gives way to drag zones for the stone,
 * brick and cannonball and to a drop zone on the sack. Each drop on the sack calls IncreaseSack,
 * which steps the sack sprite through its stages and, at the third item, exposes the heavy sack to
 * take. Progress is kept in GameState, so Start replays finished drags without animation.
 */
using UnityEngine;
using System;

public class Scene_105_zoom_floor : QuestScene
{
    [SerializeField] private Sprite m_brick;
    [SerializeField] private Sprite m_cannonball;
    [SerializeField] private Sprite m_stone;
    [SerializeField] private Sprite m_sack_empty;
    [SerializeField] private Sprite m_sack_filling_1;
    [SerializeField] private Sprite m_sack_filling_2;
    [SerializeField] private Sprite m_sack_full;
    [SerializeField] private ActiveZone m_zoneApplyItems;
    [SerializeField] private ActiveZone m_zoneTakeCannonball;
    [SerializeField] private ActiveZone m_zoneTakeBrick;
    [SerializeField] private ActiveZone m_zoneTakeStone;
    [SerializeField] private ActiveZone m_zoneSack;
    [SerializeField] private ActiveZone m_zoneTakeSack;
    [SerializeField] private ActiveZone m_tipStone;
    [SerializeField] private ActiveZone m_tipCore;
    [SerializeField] private ActiveZone m_tipBrick;

    /// <summary>
    /// Counts items put into the sack, whether restored or dragged live. IncreaseSack increments it
    /// and picks the sprite stage from it; any value above 3 matches no case.
    /// </summary>
    int m_sackItems = 0;

    #region DaScene

    //-----------------------------------------------------------------------------

    public override void Awake()
    {
        base.Awake();

        CreateLevelLink("portal_back", "105_downstairs", Cursor.Type.MoveDown);

        // The brick, the cannonball and all sack stages start hidden until the callbacks reveal
        // them. The stone sprite is left showing, because it has no apply task and is hidden only
        // once dragged into the sack.
        m_brick.Hide();
        m_cannonball.Hide();
        m_sack_empty.Hide();
        m_sack_filling_1.Hide();
        m_sack_filling_2.Hide();
        m_sack_full.Hide();

        // The take zones and the sack zone open only when prepare_items completes. The take-sack
        // zone waits for the third item.
        m_zoneTakeCannonball.Hide();
        m_zoneTakeBrick.Hide();
        m_zoneTakeStone.Hide();
        m_zoneSack.Hide();
        m_tipCore.Hide();
        m_tipBrick.Hide();
        m_zoneTakeSack.Hide();

        AddAttractionStar(m_zoneTakeStone);
        AddAttractionStar(m_zoneTakeBrick);
        AddAttractionStar(m_zoneTakeCannonball);

        ShowTipOnClick(m_zoneApplyItems, "105_sack_items");
        ShowTipOnClick(m_zoneSack, "105_sack_filling");
        ShowTipOnClick(m_tipStone, "105_stone");

        // These two tips start hidden and are shown once the empty sack is placed.
        ShowTipOnClick(m_tipCore, "105_need_more_items");
        ShowTipOnClick(m_tipBrick, "105_need_more_items");
    }

    //-----------------------------------------------------------------------------

    public override void Start()
    {
        base.Start();

        // All three subtasks share m_zoneApplyItems, so which one completes depends on the tool
        // dropped there (see OnWrongTool).
        Task prepareItems = MakeCompositeTask(
            "prepare_items",
            AddApplyToolTask("107_empty_sack", m_zoneApplyItems, delegate(Task task)
            {
                // The flag and the sound run only while the task is not yet complete. An already
                // complete task only rebuilds its visuals. HintCandidate reads the flag.
                if (!task.complete)
                {
                    GameState.Set("105_empty_sack_placed", true);
                    PlaySound("CE/105/put_sack");
                }
                // From here the stone tip and the two extra tips all say that more items are
                // needed. The sack-items tip on the apply zone is removed.
                OverrideTip(m_tipStone, "105_need_more_items");

                RemoveTip(m_zoneApplyItems);
                m_tipBrick.Show();
                m_tipCore.Show();
                ShowItemForTask(m_sack_empty, task);
            }),
            AddApplyToolTask("103_brick", m_zoneApplyItems, delegate(Task task)
            {
                if (!task.complete)
                {
                    PlaySound("CE/105/put_stone");
                }
                ShowItemForTask(m_brick, task);
            }),
            AddApplyToolTask("102_cannonball", m_zoneApplyItems, delegate(Task task)
            {
                if (!task.complete)
                {
                    PlaySound("CE/105/put_ball");
                }
                ShowItemForTask(m_cannonball, task);
            }));

        // When all three are placed, the scene switches from applying items to dragging them into
        // the sack.
        prepareItems.onComplete = delegate(Task task)
        {
            m_zoneApplyItems.Hide();
            m_zoneTakeCannonball.Show();
            m_zoneTakeBrick.Show();
            m_zoneTakeStone.Show();
            m_zoneSack.Show();

            m_tipCore.Hide();
            m_tipBrick.Hide();
            m_tipStone.Hide();
        };

        // Each RelocateItem call either arms a drag or, if its flag is already saved, calls the
        // callback at once with false. For example, with the stone and the brick saved, two
        // IncreaseSack(false) calls run here and the counter ends at 2, showing m_sack_filling_2.
        RelocateItem(m_stone, m_zoneTakeStone, m_zoneSack, delegate(bool dynamically)
        {
            if (dynamically)
            {
                // HintCandidate uses the three *_taked flags to tell whether any item is still
                // left to drag.
                GameState.Set("105_stone_taked", true);
            }
            m_stone.Hide();
            m_zoneTakeStone.Hide();
            IncreaseSack(dynamically);
        });

        RelocateItem(m_brick, m_zoneTakeBrick, m_zoneSack, delegate(bool dynamically)
        {
            if (dynamically)
            {
                GameState.Set("105_brick_taked", true);
            }
            m_brick.Hide();
            m_zoneTakeBrick.Hide();
            IncreaseSack(dynamically);
        });

        RelocateItem(m_cannonball, m_zoneTakeCannonball, m_zoneSack, delegate(bool dynamically)
        {
            if (dynamically)
            {
                GameState.Set("105_cannonball_taked", true);
            }
            m_cannonball.Hide();
            m_zoneTakeCannonball.Hide();
            IncreaseSack(dynamically);
        });

        // IncreaseSack activates m_zoneTakeSack on the third item.
        AddFindToolTask("105_heavy_sack", m_zoneTakeSack, delegate(Task task)
        {
            m_zoneTakeSack.Hide();
            HideItemForTask(m_sack_full, task);
        });

        RecalcTasksFlag();
    }

    //-----------------------------------------------------------------------------

    public override void OnWrongTool(ApplyToolTask task)
    {
        // All three apply tasks sit on one zone, so a drop of one of their tools can reach this
        // handler for a sibling task. The task is completed only when its own tool matches.
        // Otherwise the event is dropped without the base reaction.
        string toolName = InventoryPanel.instance.activeTool.name;
        if (task.trigger == m_zoneApplyItems &&
            (toolName == "107_empty_sack" ||
             toolName == "103_brick" ||
             toolName == "102_cannonball")
        )
        {
            if (task.toolName == toolName)
            {
                task.complete = true;
            }
        }
        else
        {
            // Any other zone or tool gets the default wrong-tool handling.
            base.OnWrongTool(task);
        }
    }

    //-----------------------------------------------------------------------------

    public override Vector2? HintCandidate()
    {
        // Points the hint at the sack only when nothing else is pending, the empty sack is down,
        // its zone is shown, and at least one of the three items has not yet been dragged in.
        Vector2? result = base.HintCandidate();

        if (result == null &&
            !GameState.Has("105_sack_ready") &&
             GameState.Has("105_empty_sack_placed") &&
             m_zoneSack.visible
        )
        {
            if (!( GameState.Has("105_stone_taked") &&
                   GameState.Has("105_brick_taked") &&
                   GameState.Has("105_cannonball_taked") )
            )
            {
                result = m_zoneSack.globalPos;
            }
        }
        return result;
    }

    #endregion

    #region Helpers

    //-----------------------------------------------------------------------------
    //
    private void RelocateItem(GameElement item, GameElement trigger, GameElement target, Action<bool> onSuccess)
    {
        // The key joins the scene name and the item name, so each scene and item pair gets its own
        // flag.
        string stateKey = name + "_" + item.name + "_rlc";
        if (!GameState.Has(stateKey))
        {
            // Dragging starts from the trigger's mouse-down. The first callback tests the drop and
            // returns true on a hit; the second callback is left empty.
            trigger.onMouseDown = delegate
            {
                App.DragItem(item, delegate(Vector2 mp)
                {
                    // collision check
                    if (App.HitTestItem(target.GetComponent<Collider>()))
                    {
                        PlaySound("CE/105/put_item_to_sack");
                        // The flag is saved before onSuccess runs, so a later load takes the else
                        // branch below.
                        GameState.Set(stateKey, true);
                        onSuccess(true);
                        return true;
                    }
                    return false;
                },
                delegate(Vector2 mp)
                {
                });
            };
        }
        else
        {
            // The item was already relocated: no drag is armed and the callback runs at once with
            // dynamically false.
            onSuccess(false);
        }
    }

    //-----------------------------------------------------------------------------
    //
    private void IncreaseSack(bool dynamically)
    {
        // The counter goes up first, so the first item selects case 1. Each stage shows its new
        // sprite. Live, it cross-fades from the previous sprite over 1 second; on restore, it just
        // hides the previous one.
        m_sackItems++;
        switch (m_sackItems)
        {
            case 1:
                m_sack_filling_1.Show();
                if (dynamically)
                {
                    m_sack_filling_1.FadeIn(1f);
                    m_sack_empty.FadeOut(1f);
                }
                else
                {
                    m_sack_empty.Hide();
                }
                break;
            case 2:
                m_sack_filling_2.Show();
                if (dynamically)
                {
                    m_sack_filling_2.FadeIn(1f);
                    m_sack_filling_1.FadeOut(1f);
                }
                else
                {
                    m_sack_filling_1.Hide();
                }
                break;
            case 3:
                m_sack_full.Show();
                if (dynamically)
                {
                    m_sack_full.FadeIn(1f);
                    m_sack_filling_2.FadeOut(1f);
                }
                else
                {
                    m_sack_filling_2.Hide();
                }
                // At the third item the drop zone closes and the heavy sack becomes takeable.
                // 105_sack_ready stops HintCandidate from pointing at the sack.
                m_zoneSack.Hide();
                m_zoneTakeSack.Activate();
                GameState.Set("105_sack_ready", true);
                break;
        }
    }

    #endregion
}
