/*
 * Sets up the stairway with links forward to the boat street and right to the last boat. The
 * bridge animation is rewound with false and stopped in Awake, then rewound with true in Start, so
 * it is never played here.
 */
using UnityEngine;

public class Scene_112_stairway : QuestScene
{
    [SerializeField] private CompositionSequence m_animBridgeDown;

    public Scene_112_stairway()
    {
    }

    public override void Awake()
    {
        base.Awake();

        this.CreateLevelLink("portal_forward", "111_boat_street", Cursor.Type.MoveUp);
        this.CreateLevelLink("portal_right", "113_boat_last", Cursor.Type.MoveRightUp);

        m_animBridgeDown.Rewind(false);
        m_animBridgeDown.Stop();
    }

    public override void Start()
    {
        base.Start();
        m_animBridgeDown.Rewind(true);
    }
}
