/*
 * Models one ring as an ordered list of slots, where each slot is a ball object and Type None
 * marks an empty place. Rotate shifts the list by one at once, animates the turn and holds
 * IsMoving until the animation ends. MoveBall trades a clicked ball with an empty placeholder on
 * the upper or lower neighbouring ring. The ball slides while the placeholder jumps to the ball's
 * old place, and the two slot lists swap entries. IsWinState compares the slot types with the
 * happy and sad sequences.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MG109_Ring : MonoBehaviourEx
{
    private const float ROTATE_TIME = 0.4f;
    private const float BALL_MOVE_TIME = 0.3f;

    [SerializeField] private bool m_isMovable;
    /// <summary>
    /// Number of steps in a full turn: each turn is 360 / m_size degrees in integer arithmetic, so
    /// size 8 turns 45 degrees and size 7 turns 51.
    /// </summary>
    [SerializeField] private int m_size = 1;
    [SerializeField] private MG109_Ring m_neighborUp;
    [SerializeField] private MG109_Ring m_neighborDown;
    [SerializeField] private bool m_rotateDirectionLeft = true;
    [SerializeField] private float m_radius;
    [SerializeField] private MG109_Gossamer.BallType[] m_happyWinSequence;
    [SerializeField] private MG109_Gossamer.BallType[] m_sadWinSequence;

    private bool m_isMoving;
    /// <summary>
    /// Index i lines up with index i of both win sequences; rotation and MoveBall both rewrite this
    /// list.
    /// </summary>
    [SerializeField] private List<MG109_Ball> m_slots = new List<MG109_Ball>();

    public MG109_Gossamer.BallType[] sadWinSequence
    {
        get { return this.m_sadWinSequence; }
    }

    public float Radius
    {
        get { return this.m_radius; }
    }

    public int SlotCount
    {
        get { return this.m_slots.Count; }
    }

    public bool IsMoving
    {
        get { return this.m_isMoving; }
    }

    public List<MG109_Ball> Slots
    {
        get
        {
            return this.m_slots;
        }
        set
        {
            this.m_slots = value;
        }
    }

    private void Start()
    {
        this.AttachBalls();
    }

    public void AttachBallToSlot(MG109_Ball ball, int slotIndex)
    {
        this.m_slots[slotIndex] = ball;
        this.AttachBall(ball);
    }

    public MG109_Ball GetEmptySlot()
    {
        int index;
        return this.GetEmptySlot(out index);
    }

    /// <summary>
    /// Returns the first placeholder whose Type is None, together with its index, or null with
    /// index -1 when the ring is full.
    /// </summary>
    public MG109_Ball GetEmptySlot(out int index)
    {
        for (int i = 0; i < this.m_slots.Count; i++)
        {
            if (this.m_slots[i].Type == MG109_Gossamer.BallType.None)
            {
                index = i;
                return this.m_slots[i];
            }
        }

        index = -1;
        return null;
    }

    /// <summary>
    /// Reparenting makes the ball turn with this ring, and it is set to a local z of -100 relative
    /// to the ring.
    /// </summary>
    private void AttachBall(MG109_Ball ball)
    {
        ball.transform.parent = this.transform;
        ball.transform.SetLocalZ(-100f);
    }

    private void AttachBalls()
    {
        foreach (MG109_Ball ball in this.m_slots)
            this.AttachBall(ball);
    }

    public bool IsFreeSlot(int index)
    {
        return index < this.m_slots.Count && m_slots[index].Type == MG109_Gossamer.BallType.None;
    }

    public PositionChanger MoveBall(MG109_Ball ball)
    {
        int ballIndex = -1;

        for (int i = 0; i < m_slots.Count; i++)
        {
            if (ReferenceEquals(ball, m_slots[i]))
                ballIndex = i;
        }

        if (ballIndex == -1)
            throw new Exception("ring \"" + this.name + "\" does not contains clicked ball \"" + ball.name + "\"");

        MG109_Ring freeSlotRing;
        // The upper neighbour is tried first; the lower one is used only when the upper one is
        // missing or has no empty slot.
        if (m_neighborUp != null && m_neighborUp.GetEmptySlot() != null)
            freeSlotRing = m_neighborUp;
        else if (m_neighborDown != null && m_neighborDown.GetEmptySlot() != null)
            freeSlotRing = m_neighborDown;
        else
            return null;

        PositionChanger changer = null;

        // A move is allowed in three cases: the neighbour's only slot is empty; this ring has a
        // single slot, whose ball goes to the neighbour's first empty place; or the neighbour's
        // slot at the clicked ball's index is empty. Otherwise null is returned and no sound
        // plays.
        if (freeSlotRing.SlotCount == 1 && freeSlotRing.Slots[0].Type == MG109_Gossamer.BallType.None)
        {
            // MoveBall runs before SwapBalls. That way the second GetEmptySlot call still finds
            // the same placeholder, and both positions are read before the swap reparents
            // anything.
            changer = MoveBall(m_slots[ballIndex], freeSlotRing.GetEmptySlot());
            SwapBalls(m_slots[ballIndex], freeSlotRing.GetEmptySlot());
        }
        else if (SlotCount == 1)
        {
            changer = MoveBall(m_slots[0], freeSlotRing.GetEmptySlot());
            SwapBalls(m_slots[0], freeSlotRing.GetEmptySlot());
        }
        else if (freeSlotRing.IsFreeSlot(ballIndex))
        {
            changer = MoveBall(m_slots[ballIndex], freeSlotRing.GetEmptySlot());
            SwapBalls(m_slots[ballIndex], freeSlotRing.GetEmptySlot());
        }
        else
            return null;

        AudioSystem.PlaySound("CE/109/mg_gossamer/move_chip");
        return changer;
    }

    private static PositionChanger MoveBall(MG109_Ball ball, MG109_Ball empty)
    {
        // The ball slides to the placeholder's position over BALL_MOVE_TIME, while the placeholder
        // jumps straight to the ball's starting position.
        PositionChanger positionChanger = ball.gameObject.AddComponent<PositionChanger>().Change(empty.transform.position, 0f, BALL_MOVE_TIME, ChangeType.StartToEnd);
        empty.transform.position = ball.transform.position;
        return positionChanger;
    }

    private static void SwapBalls(MG109_Ball ball1, MG109_Ball ball2)
    {
        // Each ring is found through its ball's transform parent, which AttachBall set.
        MG109_Ring ringOfBall1 = ball1.transform.parent.GetComponent<MG109_Ring>();
        MG109_Ring ringOfBall2 = ball2.transform.parent.GetComponent<MG109_Ring>();

        int ball1index = ringOfBall1.Slots.IndexOf(ball1);
        int ball2Index = ringOfBall2.Slots.IndexOf(ball2);

        // The balls trade indices and parents: ball2 takes ball1's slot on ball1's ring, and ball1
        // takes ball2's.
        ringOfBall1.AttachBallToSlot(ball2, ball1index);
        ringOfBall2.AttachBallToSlot(ball1, ball2Index);
    }

    public void Rotate()
    {
        // A fixed ring ignores clicks, and a turning ring ignores them until the rotation
        // animation clears m_isMoving.
        if (!this.m_isMovable || this.m_isMoving)
            return;

        this.m_isMoving = true;
        this.RotateLogic();
        this.RotateVisual();
        AudioSystem.PlaySound("CE/109/mg_gossamer/move_ring");
    }

    private void RotateLogic()
    {
        // Left rotation moves each entry one index down and wraps the first to the end, so [A, B,
        // C] becomes [B, C, A]; the other direction gives [C, A, B].
        if (this.m_rotateDirectionLeft)
        {
            MG109_Ball first = this.m_slots[0];
            for (int i = 0; i < this.m_slots.Count - 1; i++)
                this.m_slots[i] = this.m_slots[i + 1];
            this.m_slots[this.m_slots.Count - 1] = first;
        }
        else
        {
            MG109_Ball last = this.m_slots[this.m_slots.Count - 1];
            for (int i = this.m_slots.Count - 1; i != 0; i--)
                this.m_slots[i] = this.m_slots[i - 1];
            this.m_slots[0] = last;
        }
    }

    private void RotateVisual()
    {
        float finishRotation;
        // The target angle is taken from the current z angle, so each call turns exactly one step;
        // left rotation adds the step.
        if (!this.m_rotateDirectionLeft)
            finishRotation = this.transform.localEulerAngles.z - 360 / this.m_size;
        else
            finishRotation = this.transform.localEulerAngles.z + 360 / this.m_size;

        this.gameObject.AddComponent<LocalRotationChanger>().Change(finishRotation, 0f, ROTATE_TIME, ChangeType.StartToEnd).
            onFinish += () => this.m_isMoving = false;
    }

    public bool IsWinState(out bool isHappyState)
    {
        isHappyState = true;

        // A ring whose happy sequence length differs from its slot count (for example an
        // unconfigured one) always counts as won with the happy flag set.
        if (m_happyWinSequence.Length != m_slots.Count)
            return true;

        // Slots are checked in order. Once one slot misses the happy sequence, the happy flag
        // stays false, and any slot that also misses the sad sequence returns false. For example,
        // with happy A,B, sad B,A and slots B,A, both slots miss happy but match sad, so the ring
        // wins with the flag false.
        for (int i = 0; i < m_slots.Count; i++)
        {
            if (m_happyWinSequence[i] != m_slots[i].Type)
                isHappyState = false;

            if (m_sadWinSequence[i] != m_slots[i].Type && !isHappyState)
                return false;
        }

        return true;
    }
}
