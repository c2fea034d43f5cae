/*
 * Drives one ring of a rotating-ring puzzle, where each ring holds an ordered list of colors and
 * an index to the one in the active position. Init must run first, because it picks the color
 * list, the win color and the two neighbor rings from the object's name. Rotate animates one step
 * of 360 / count degrees, advances the index and turns both neighbors once without letting them
 * turn their own neighbors. Skip animates straight to the win color, and IsWinState compares the
 * active color with the win color.
 */
using System.Collections.Generic;
using UnityEngine;

public class MG5_Ring : MonoBehaviourEx
{
    /// <summary>
    /// Index into _circles of the active color. It starts at 0, so the first color added in Init is
    /// active, and it wraps back to 0 after the last color.
    /// </summary>
    int _indexOfActiveCircle;
    Sprite _self;
    MG5_Ring _neighbor1;
    MG5_Ring _neighbor2;
    public Sprite winBall;
    public Sprite otherWinBall;
    Color _winColor;

    List<Color> _circles = new List<Color>();
    public const float ANIM_TIME = 0.5f;
    public bool isBlockRotation = false;


    /// <summary>
    /// Returns false and does nothing while a RotationChanger is still attached or rotation is
    /// blocked, so a ring cannot start a second turn mid-animation. isAddive is true only for calls
    /// made by a neighbor, so one click turns at most three rings. A busy neighbor skips its own
    /// turn without stopping this ring.
    /// </summary>
    public bool Rotate(bool isAddive = false)
    {
        
        if (gameObject.GetComponent<RotationChanger>() != null || isBlockRotation)
        {
            return false;
        }

        transform.root.GetComponent<Screen>().PlaySound("13/mg_rotate_ring");

        int count = _circles.Count;
        float rotation;
        rotation = _self.transform.localRotation.eulerAngles.z;
        // The step uses integer division: 3 colors give 120 degrees, 5 give 72 and 2 give 180,
        // always subtracted from the current z angle.
        gameObject.AddComponent<RotationChanger>().Change(new Vector3(0, 0, 1), rotation, rotation - (360 / count), 0.0f, ANIM_TIME, ChangeType.StartToEnd);
        foreach (Sprite child in _self.GetObjects<Sprite>())
        {
            child.gameObject.AddComponent<RotationChanger>().Change(new Vector3(0, 0, 1), 0, 0.0f, ANIM_TIME, ChangeType.StartToEnd);
        }
        
        ++_indexOfActiveCircle;
        if (_indexOfActiveCircle >= count)
        {
            _indexOfActiveCircle = 0;
        }

        if (!isAddive)
        {
            _neighbor1.Rotate(true);
            _neighbor2.Rotate(true);
        }
        return true;
    }

    // Use this for initialization
    public void Init()
    {
        // With index 0, sp_LeftDown starts on green and needs one step to reach red. sp_LeftUp
        // starts on red and needs three steps to reach grey.
        _self = gameObject.GetComponent<Sprite>();
        if (name == "sp_LeftDown")
        {
            _neighbor1 = Scene.CurrentScene.GetObject<MG5_Ring>("sp_LeftUp");
            _neighbor2 = Scene.CurrentScene.GetObject<MG5_Ring>("sp_RightDown");
            _winColor = Color.red;
            
            _circles.Add(Color.green);
            _circles.Add(Color.red);
            _circles.Add(Color.grey);
        }
        else if (name == "sp_LeftUp")
        {
            _neighbor1 = Scene.CurrentScene.GetObject<MG5_Ring>("sp_RightUp");
            _neighbor2 = Scene.CurrentScene.GetObject<MG5_Ring>("sp_LeftDown");
            _winColor = Color.grey;

            _circles.Add(Color.red);
            _circles.Add(Color.green);
            _circles.Add(Color.yellow);
            _circles.Add(Color.grey);
            _circles.Add(Color.blue);

        }
        else if (name == "sp_RightDown")
        {
            _neighbor1 = Scene.CurrentScene.GetObject<MG5_Ring>("sp_LeftDown");
            _neighbor2 = Scene.CurrentScene.GetObject<MG5_Ring>("sp_RightUp");
            _winColor = Color.yellow;

            _circles.Add(Color.green);
            _circles.Add(Color.yellow);
        }
        else if (name == "sp_RightUp")
        {
            _neighbor1 = Scene.CurrentScene.GetObject<MG5_Ring>("sp_LeftUp");
            _neighbor2 = Scene.CurrentScene.GetObject<MG5_Ring>("sp_RightDown");
            _winColor = Color.blue;

            _circles.Add(Color.blue);
            _circles.Add(Color.green);
            _circles.Add(Color.red);
        }
    }

    /// <summary>
    /// Returns null when the ring is already on its win color. Otherwise it counts forward steps i,
    /// with wrap, from the active index to the win index and turns by step times i in one
    /// animation. For sp_LeftUp at index 0, grey is at index 3, so i = 3 and the angle drops by 72
    /// * 3 = 216. The returned changer lets the caller react when it finishes.
    /// </summary>
    public LocalRotationChanger Skip()
    {
        if (IsWinState())
        {
            return null;
        }

        int indexOfWinColor = _circles.IndexOf(_winColor);
        int i = 0;
        int index = _indexOfActiveCircle;

        while (index != indexOfWinColor)
        {    
            ++i;
            if (++index == _circles.Count)
            {
                index = 0;
            }
        }

        int count = _circles.Count;
        float rotation;
        rotation = _self.transform.localRotation.eulerAngles.z;
        LocalRotationChanger lrot = gameObject.AddComponent<LocalRotationChanger>().Change(rotation, rotation - (360 / count) * i, 0.0f, ANIM_TIME, ChangeType.StartToEnd);
        foreach (Sprite child in _self.GetObjects<Sprite>())
        {
            child.gameObject.AddComponent<RotationChanger>().Change(new Vector3(0, 0, 1), 0, 0.0f, ANIM_TIME, ChangeType.StartToEnd);
        }
        // The index is set straight to the win position rather than stepped, matching the single
        // combined turn.
        _indexOfActiveCircle = indexOfWinColor;
        return lrot;
    }

    public bool IsWinState()
    {
        if (_circles[_indexOfActiveCircle] == _winColor)
        {
            return true;
        }
        return false;
    }
}
