/*
 * Runs the ring-and-ball puzzle. Clicking a ring rotates it, and clicking a ball moves it into an
 * empty slot on a neighbouring ring; MG109_Ring does both. After each rotation, and after each
 * ball animation ends, CheckWinCondition asks every ring whether it has reached a win layout. When
 * all have, the scene sets a global flag if the win is happy, marks itself complete and calls
 * OnComplete one second later. Skipping fades the balls out and lays them onto the rings in
 * sad-sequence order.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ring-and-ball puzzle. Once every ring reaches a win layout it completes, and it sets the
/// happy-ending flag only when every sized ring matches its happy sequence.
/// </summary>
public class MG109_Gossamer : MinigameScene
{
    public enum BallType
    {
        None = 0,
        Blue = 1,
        White = 2
    }

    /// <summary>
    /// Set from the start of a ball move until its PositionChanger finishes; while it is set, ring
    /// and ball clicks are ignored.
    /// </summary>
    private bool m_isMovingBall;

    public MG109_Gossamer()
    {
    }

    public override void Awake()
    {
        base.Awake();

        m_returnLocationID = "109_cave";
    }

    public override void Start()
    {
        base.Start();

        // установка слушателей нажатия на сектора колец
        foreach (MG109_Ring ring in ComponentExtensions.GetObjects<MG109_Ring>(this, false))
        {
            // The ring is read from the responder rather than the loop variable. The win check can
            // run straight after Rotate because the slot list is rotated at once, before the
            // visual turn ends.
            ring.GetComponent<Sprite>().onMouseClick += (responder) =>
            {
                if (m_isMovingBall || m_complete)
                    return;
                responder.GetComponent<MG109_Ring>().Rotate();
                CheckWinCondition();
            };
        }

        // установка слушателей нажатия на шары
        foreach (MG109_Ball ball in ComponentExtensions.GetObjects<MG109_Ball>(this, true))
            ball.GetComponent<Sprite>().onMouseClick += (responder) =>
            {
                // Ball moves also wait for every ring's rotation to end, because a move reads the
                // world positions of balls that a turning ring is still carrying.
                if (m_isMovingBall || IsMovingRings() || m_complete)
                    return;
                PositionChanger changer = responder.GetComponent<MG109_Ball>().Move();
                if (changer == null)
                    return;
                m_isMovingBall = true;
                // The win check waits for the ball to arrive, although Move has already swapped
                // the slots.
                changer.onFinish += () =>
                {
                    m_isMovingBall = false;
                    CheckWinCondition();
                };
            };
    }

    private void CheckWinCondition()
    {
        bool isHappyWin;

        if (!IsWin(out isHappyWin))
            return;

        // The boat zoom scene later reads CE_HAPPY_ENDING to choose which outro level to load.
        if (isHappyWin)
        {
            Debug.Log("HAPPY END");
            GameState.Set("CE_HAPPY_ENDING", true);
        }

        Debug.Log("WIN!!!");
        m_complete = true;
        Invoke("OnComplete", 1f);
        return;
    }

    /// <summary>
    /// Returns false as soon as one ring is off layout. isHappyWin stays true only while every ring
    /// reports its happy state.
    /// </summary>
    private bool IsWin(out bool isHappyWin)
    {
        isHappyWin = true;

        foreach (MG109_Ring ring in this.GetObjects<MG109_Ring>(false))
        {
            bool inHappyState;
            if (!ring.IsWinState(out inHappyState))
                return false;

            Debug.Log("win state in ring: " + ring.name);

            // One ring outside its happy layout clears the flag, but the loop goes on because
            // every other ring must still reach a win layout.
            if (!inHappyState)
                isHappyWin = false;
        }

        return true;
    }

    private bool IsMovingRings()
    {
        foreach (MG109_Ring mg109Ring in this.GetObjects<MG109_Ring>(false))
        {
            if (mg109Ring.IsMoving)
                return true;
        }

        return false;
    }

    private void SkipAnimation()
    {
        m_complete = true;

        List<MG109_Ring> list = this.GetObjects<MG109_Ring>(true);
        MG109_Ring smallRing = list.Find(r => r.name == "ring_small");
        MG109_Ring bigRing = list.Find(r => r.name == "ring_big");
        MG109_Ring rimRing = list.Find(r => r.name == "ring_rim");
        MG109_Ring coreRing = list.Find(r => r.name == "ring_core");

        // генерация координат для шаров из "happy end" в соответствии с абстрактными точками, лежащими на кольцах
        Queue<Vector3> smallRingCoords = GetBallPoses(smallRing);
        // All four queues are filled before any ball moves, because each slot is a ball object
        // whose position RingFadeIn overwrites later.
        Queue<Vector3> bigRingCoords = GetBallPoses(bigRing);
        Queue<Vector3> coreRingCoords = GetBallPoses(coreRing);
        Queue<Vector3> rimRingCoords = GetBallPoses(rimRing);

        // установка итоговых координат шаров из "happy end"

        List<MG109_Ball> balls = this.GetObjects<MG109_Ball>(true);
        foreach (MG109_Ball ball in balls)
            ball.gameObject.AddComponent<OpacityChanger>().Change(1f, 0f, 0f, 0.2f, ChangeType.StartToEnd);

        // The 0.3 second delay outlasts the 0.2 second fade-out. All four rings draw from one
        // shared list, so this call order decides which ball of a given type goes to which ring.
        AddTimer(0.3f, (a) =>
        {
            RingFadeIn(bigRing, balls, bigRingCoords);
            RingFadeIn(rimRing, balls, rimRingCoords);
            RingFadeIn(coreRing, balls, coreRingCoords);
            RingFadeIn(smallRing, balls, smallRingCoords);
        });
    }

    private Queue<Vector3> GetBallPoses(MG109_Ring ring)
    {
        Queue<Vector3> resultQueue = new Queue<Vector3>();

        for (int i = 0; i < ring.SlotCount; i++)
            resultQueue.Enqueue(ring.Slots[i].transform.position);

        return resultQueue;
    }

    private void RingFadeIn(MG109_Ring ring, List<MG109_Ball> balls, Queue<Vector3> ringPoses)
    {
        // Each sad-sequence entry takes the first remaining ball of that type, placed at the next
        // queued slot position. For example, the sequence White, Blue puts the first White ball at
        // slot 0 and the first Blue ball at slot 1.
        for (int i = 0; i < ring.sadWinSequence.Length; i++)
        {
            MG109_Ball ball =
                balls.Find(
                    b =>
                    { return b.Type == ring.sadWinSequence[i]; });

            if (ball == null)
            {
                Debug.Log("WTF!");
                return;
            }

            // Removing the ball stops this ring and the rings filled after it from taking it
            // twice.
            balls.Remove(ball);

            ball.transform.position = ringPoses.Dequeue();
            // according desc appear order and positions
            ball.gameObject.ReplaceComponent<OpacityChanger>().Change(0f, 1f, 0f, 0.2f, ChangeType.StartToEnd);
        }
    }

    public override void OnSkip()
    {
        if (m_complete)
            return;

        m_complete = true;
        this.SkipAnimation();
        Invoke("OnComplete", 1f);
    }
}
