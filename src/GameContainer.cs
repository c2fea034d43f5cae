/*
 * Makes visibility cascade: setting visible on the container sets the same value on each Sprite
 * returned by GetObjects<Sprite>(true).
 */
using UnityEngine;


public class GameContainer : GameElement {
    //------------------------------------------------------
    public override bool visible {
        get { return base.visible; }
        set {
            base.visible = value;
            foreach (Sprite spr in this.GetObjects<Sprite>(true)) {
                spr.visible = value;
            }
        }
    }
}
