/*
 * Sets up the boat street with links to the stairway, the cave entrance and a hidden-object scene.
 * On the first visit, a bridge collapse plays one second after start and then reveals the
 * broken-ladder tip and the hidden-object portal; later visits go straight to that state.
 */
using UnityEngine;

public class Scene_111_boat_street : QuestScene
{
    [SerializeField] private CompositionSequence m_bridgeFallingAnim;
    [SerializeField] private ActiveZone m_tipBrokenLadder;
    [SerializeField] private HOPortal m_hoPortal;

    public Scene_111_boat_street()
    {
    }

    public override void Awake()
    {
        base.Awake();

        this.CreateLevelLink("portal_back", "112_stairway", Cursor.Type.MoveDown);
        this.CreateLevelLink("portal_forward", "110_cave_entrance", Cursor.Type.MoveUp);

        this.CreateHOLink(m_hoPortal, "111_boat_street_ho");

        this.m_bridgeFallingAnim.Stop();
        this.m_bridgeFallingAnim.Rewind();

        this.ShowTipOnClick(m_tipBrokenLadder, "111_broken_ladder");
        this.m_tipBrokenLadder.Hide();

        this.m_hoPortal.Hide();
    }

    public override void Start()
    {
        base.Start();


        // Moves the hidden-object scene to state 1, which is the state that scene builds its first
        // task set for.
        HOState.ProgressTo("111_boat_street_ho", 1);

        if (!GameState.Has("111_bridge_fell"))
        {
            this.AddTimer(1f, (timer) =>
            {
                // The flag is stored when the collapse starts, so leaving during the animation
                // still counts it as seen.
                GameState.Set("111_bridge_fell");
                this.PlaySound("CE/111/stones_fall");
                m_bridgeFallingAnim.Play();

                m_bridgeFallingAnim.onFinish += (anim) =>
                {
                    m_tipBrokenLadder.Show();
                    ShowTip("111_collapse");

                    m_hoPortal.ShowIfNeeded();
                };
            });
        }
        else
        {
            this.m_hoPortal.ShowIfNeeded();
            m_tipBrokenLadder.Show();
            m_bridgeFallingAnim.Rewind(true);
            m_bridgeFallingAnim = null;
        }
    }
}
