/*
 * Sets up the cave entrance with links back to the boat street and forward into the cave, two
 * click tips (the cave tip has three IDs), and MakeDaShake when CE_ShakeDaGround is set.
 */
using UnityEngine;

public class Scene_110_cave_entrance : QuestScene
{
    public Scene_110_cave_entrance()
    {
    }

    public override void Awake()
    {
        base.Awake();

        this.CreateLevelLink("portal_back", "111_boat_street", Cursor.Type.MoveDown);
        this.CreateLevelLink("portal_forward", "109_cave", Cursor.Type.MoveUp);

        this.ShowTipOnClick("tip_head", "110_tip_head");
        this.ShowTipOnClick("tip_cave", "110_cave_1", "110_cave_2", "110_cave_3");
    }

    public override void Start()
    {
        base.Start();

        if (GameState.Has("CE_ShakeDaGround"))
            this.MakeDaShake(true, true);
    }
}
