/*
 * Runs a 3×3 dice-sum puzzle: nine draggable dice are dropped onto cells, and each row and column
 * lights a lamp when its pip values add up to a fixed target. m_board mirrors the grid as values,
 * and each placed die records its cell in userInfo under boardCellIdx, so every move goes through
 * RemoveDiceFromBoard and PlaceDiceToBoard to keep both in step. Play opens once the dice tool is
 * applied, each drop runs CheckForVictory, and six lit lines start the gong and OnComplete.
 */
using System;
using UnityEngine;

public class Scene_18_mg_dice : MinigameScene
{
    [SerializeField] private Sprite m_greenLightR1;
    [SerializeField] private Sprite m_greenLightR2;
    [SerializeField] private Sprite m_greenLightR3;
    [SerializeField] private Sprite m_greenLightC1;
    [SerializeField] private Sprite m_greenLightC2;
    [SerializeField] private Sprite m_greenLightC3;
    [SerializeField] private ActiveZone m_zoneApplyDice;
    [SerializeField] private CompositionSequence m_animGong;
    
    private const float c_moveTime = 0.25f;

    /// <summary>
    /// Pip value of each die, indexed by the digit in its sp_dice name minus one, so sp_dice7 has
    /// value 3.
    /// </summary>
    private int[] m_diceValues = new int[9] { 5, 6, 4, 1, 5, 3, 3, 1, 4 };
    /// <summary>
    /// Board index of the solved cell for die i+1; laid out, it gives rows 1+5+4=10, 3+4+6=13,
    /// 1+3+5=9 and columns 1+3+1=5, 5+4+3=12, 4+6+5=15.
    /// </summary>
    private int[] m_solution = new int[9] { 1, 5, 2, 0, 8, 3, 7, 6, 4 };
    /// <summary>
    /// Row-major board values, where 0 means empty; index 4 starts at 5 because Start pre-places
    /// sp_dice5, whose value is 5, there.
    /// </summary>
    private int[] m_board = new int[9] { 0, 0, 0, 0, 5, 0, 0, 0, 0 };
    private bool m_victorious;
    
    public override void Awake()
    {
        base.Awake();
        m_returnLocationID = "18_lighthouse_underground";
        ShowTipOnClick(m_zoneApplyDice, "18_missing_dice");

        GetObject<Sprite>("sp_dice1").Hide();
        GetObject<Sprite>("sp_dice2").Hide();
        GetObject<Sprite>("sp_dice6").Hide();
        GetObject<Sprite>("sp_dice7").Hide();

        m_animGong.Stop();
        m_animGong.Rewind(false);
    }
	
	public override void Start()
    {
        base.Start();

        GenericPanel<InventoryPanel>.Show();
        GenericPanel<MinigamePanel>.Hide();
        readyToPlay = false;

        AddApplyToolTask("10_dice", m_zoneApplyDice, task =>
        {
            readyToPlay = true;
            // When task.complete is already set, the dice are shown again without the sound.
            if (!task.complete) PlaySound("18/mg_apply_dice");
            m_zoneApplyDice.Hide();
            GenericPanel<InventoryPanel>.Hide();
            GenericPanel<MinigamePanel>.Show();
            ShowItemForTask(GetObject<Sprite>("sp_dice1"), task);
            ShowItemForTask(GetObject<Sprite>("sp_dice2"), task);
            ShowItemForTask(GetObject<Sprite>("sp_dice6"), task);
            ShowItemForTask(GetObject<Sprite>("sp_dice7"), task);
        }, false);


        // dragging
        for (int i = 1; i < 10; i++)
        {
            var dice = GetObject<Sprite>("sp_dice" + i);

            // prepared board
            if (i == 5) PlaceDiceToBoard(dice, 4);


            // Drops are ignored after victory or skip, so the board cannot change while the ending
            // plays.
            dice.onMouseDown += a =>
            {
                if (m_victorious || m_complete) return;

                PlaySound("18/mg_take_dice");

                // Captured before dragging, because a swap sends the displaced die back to where
                // this one started.
                Vector2 originalPos = dice.pos;
                dice.ignoreMouse = true;

                DragItem(dice, mp =>
                {
                    var objUnderMouse = App.objectUnderMouse;
                    dice.ignoreMouse = false;

                    if (!objUnderMouse) return false;

                    // move to the new position
                    var cell = objUnderMouse as ActiveZone;
                    if (cell != null && cell.name.Contains("cell"))
                    {
                        PlaySound("18/mg_insert_dice");
                        PlaceDiceToCell(dice, cell);
                        CheckForVictory();

                        return true;
                    }

                    // swap dices
                    var sprite = objUnderMouse as Sprite;
                    if (sprite != null && sprite.name.Contains("sp_dice"))
                    {
                        PlaySound("18/mg_insert_dice");
                        SwapDices(dice, sprite, originalPos);
                        CheckForVictory();

                        return true;
                    }

                    return false;
                }, g =>
                {
                    dice.ignoreMouse = false;
                });
            };
        }
	}

    private void PlaceDiceToCell(Sprite dice, ActiveZone cell)
    {
        // Clearing first zeroes the die's old board cell, so a die moved from the board to the
        // tray leaves no value behind.
        RemoveDiceFromBoard(dice);
        MoveDice(dice, cell.pos);
        
        // Only cells under a parent named Board count toward the sums; other cells just hold the
        // die.
        if (cell.transform.parent.name.Contains("Board"))
        {
            // relies on both cells and dices being numbered in order
            int cellIdx = int.Parse(cell.name.Substring(4, 1)) - 1;
            PlaceDiceToBoard(dice, cellIdx);
        }
    }

    private void SwapDices(Sprite dice, Sprite diceToReplace, Vector2 firstDiceOriginalPos)
    {
        // move dices
        MoveDice(dice, diceToReplace.pos);
        MoveDice(diceToReplace, firstDiceOriginalPos);

        // save indexes
        var cellIdx1 = -1;
        if (dice.userInfo.ContainsKey("boardCellIdx"))
            cellIdx1 = (int)dice.userInfo["boardCellIdx"];

        var cellIdx2 = -1;
        if (diceToReplace.userInfo.ContainsKey("boardCellIdx"))
            cellIdx2 = (int)diceToReplace.userInfo["boardCellIdx"];

        // change board state
        RemoveDiceFromBoard(dice);
        RemoveDiceFromBoard(diceToReplace);

        if (cellIdx2 >= 0) PlaceDiceToBoard(dice, cellIdx2);
        if (cellIdx1 >= 0) PlaceDiceToBoard(diceToReplace, cellIdx1);
    }

    private void PlaceDiceToBoard(Sprite dice, int idx)
    {
        int diceVal = m_diceValues[int.Parse(dice.name.Substring(7, 1)) - 1];

        if (dice.userInfo.ContainsKey("boardCellIdx"))
            dice.userInfo["boardCellIdx"] = idx;
        else
            dice.userInfo.Add("boardCellIdx", idx);

        m_board[idx] = diceVal;
    }

    private void RemoveDiceFromBoard(Sprite dice)
    {
        // no remove if it didn't placed on the board
        if (dice.userInfo.ContainsKey("boardCellIdx"))
        {
            int cellIdx = (int)dice.userInfo["boardCellIdx"];
            m_board[cellIdx] = 0;
            dice.userInfo.Remove("boardCellIdx");
        }
    }

    private void MoveDice(Sprite dice, Vector2 newPos)
    {
        dice.MoveTo(newPos, -200f, c_moveTime);
        // Mouse input on the die stays off for the move time plus 0.1, which is 0.35 in all, so
        // the die cannot be grabbed mid-slide.
        dice.ignoreMouse = true;
        AddTimer(c_moveTime + 0.1f, t => dice.ignoreMouse = false);
    }

    private void CheckForVictory()
    {
        // All six lines are tested on every call, so lamps also switch off when a line stops
        // matching.
        int victoryCounter = 0;
        bool miniVictory = false;

        bool rVal1 = m_board[0] + m_board[1] + m_board[2] == 10;
        miniVictory = rVal1;
        m_greenLightR1.visible = rVal1;
        if (rVal1) victoryCounter++;

        bool rVal2 = m_board[3] + m_board[4] + m_board[5] == 13;
        if (!miniVictory) miniVictory = rVal2;
        m_greenLightR2.visible = rVal2;
        if (rVal2) victoryCounter++;

        bool rVal3 = m_board[6] + m_board[7] + m_board[8] == 9;
        if (!miniVictory) miniVictory = rVal3;
        m_greenLightR3.visible = rVal3;
        if (rVal3) victoryCounter++;

        bool cVal1 = m_board[0] + m_board[3] + m_board[6] == 5;
        if (!miniVictory) miniVictory = cVal1;
        m_greenLightC1.visible = cVal1;
        if (cVal1) victoryCounter++;

        bool cVal2 = m_board[1] + m_board[4] + m_board[7] == 12;
        if (!miniVictory) miniVictory = cVal2;
        m_greenLightC2.visible = cVal2;
        if (cVal2) victoryCounter++;

        bool cVal3 = m_board[2] + m_board[5] + m_board[8] == 15;
        if (!miniVictory) miniVictory = cVal3;
        m_greenLightC3.visible = cVal3;
        if (cVal3) victoryCounter++;

        if (miniVictory) PlaySound("18/mg_lamp_on");

        // Victory is named as a string for Invoke, so renaming that method breaks the win
        // sequence.
        if (victoryCounter == 6)
        {
            m_victorious = true;
            Invoke("Victory", 1f);
        }
    }

    private void Victory()
    {
        m_animGong.Play();
        PlaySound("18/mg_win");
        m_animGong.onFinish = a => OnComplete();
    }

    public override void OnSkip()
    {
        // The guard keeps a repeated skip from laying out the solution twice; m_complete also
        // blocks further drags.
        if (m_complete) return;
        m_complete = true;

        // Every die is cleared before any is placed, so no placement is zeroed by a later removal
        // of the die that held that cell.
        var boardCells = GetChild("BoardCells");
        // take all dices from the board
        for (int i = 0; i < 9; i++)
        {
            var dice = GetObject<Sprite>("sp_dice" + (i + 1));
            RemoveDiceFromBoard(dice);
        }

        // put dices to the solution
        for (int i = 0; i < 9; i++)
        {
            var dice = GetObject<Sprite>("sp_dice" + (i + 1));
            // m_solution holds 0-based indices while cells are named from 1, so die 1 goes to
            // cell2.
            var cell = boardCells.GetComponentInChild<ActiveZone>("cell" + (m_solution[i] + 1));
            PlaceDiceToCell(dice, cell);
        }

        // By the time this check runs, the 0.25 moves are done; it lights all six lamps and
        // schedules Victory.
        AddTimer(1f, t => CheckForVictory());
    }
}
