/*
 * Runs the weights minigame, in which the player drags lock sprites sideways with the mouse. Start
 * collects the locks among this object's children, hooks their mouse and destroy events and raises
 * global gravity. Each DoUpdate then moves the grabbed lock by the horizontal mouse offset and
 * picks a new lock with a raycast plus alpha test. It also places the lock where IsCollide reports
 * a collision and returns it to its start position on release. The grabbed sprite and its start
 * coordinates are state shared by the event delegates and DoUpdate. Victory and OnSkip end the
 * game by setting m_complete, which stops DoUpdate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class Minigame_02_weights : MinigameScene
{
    public CompositionSequence m_animMechanism;

    private Sprite _clickSprite;
    private Sprite mBindSprite;
    /// <summary>
    /// Locks that can currently be picked by IsCastLock, in the order Start found them.
    /// </summary>
    private List<Sprite> mLocks = new List<Sprite>();
    /// <summary>
    /// Mouse position at grab time; DoUpdate measures the drag offset from it.
    /// </summary>
    private Vector3 mBindCoords = default(Vector3);
    /// <summary>
    /// Local position of the grabbed lock at grab time, restored whenever a drag is cancelled or
    /// released.
    /// </summary>
    private Vector3 mStarBindSpriteCoords = Vector3.zero;
    /// <summary>
    /// True while the grabbed lock is colliding, so the wrong-move sound plays once per contact
    /// rather than every frame.
    /// </summary>
    private bool mIsCollideBindSprite;
    private Cursor.Type mCursorType;

    public override void Awake()
    {
        base.Awake();

        m_returnLocationID = "02_stairway";

        // The mechanism animation stays stopped until Victory plays it.
        m_animMechanism.Stop();
    }

    public override void Start()
    {
        Tutorial.ClearActiveResponders();
        Tutorial.Init();
        Tutorial.InitSkipBtn(this);
        Tutorial.SetCurrent(TutorialWindow.Create(this));
        Tutorial.CloseTutorialIfNeeded();
        base.Start();

        GameState.Set("mg2_isBlockGame", false);
        Tutorial.Help();
        // Physics.gravity is global in Unity, so this stronger pull lasts until
        // ReturnToParentLocation sets it back to -9.8.
        Physics.gravity = new Vector3(0f, -100f, 0f);
        // Enumerating a Transform visits only direct children, so locks must sit directly under
        // this scene object with "sp_Lock" in their name.
        foreach (Transform t in transform)
        {
            if (t.gameObject.name.Contains("sp_Lock"))
            {
                Sprite lockSp = t.GetComponent<Sprite>();

                // When the lock's collide object begins destroying, the currently grabbed sprite
                // is taken out of mLocks and the cursor binding is cleared.
                GetGM(lockSp).GetComponent<MG_02_CollideObj>().OnBeginDestroy += delegate
                {
                    mLocks.Remove(mBindSprite);
                    UnbindFromCursor();
                };
                mLocks.Add(lockSp);

            }
        }
        for (int i = 0; i < mLocks.Count; i++)
        {
            mLocks[i].GetObject<Sprite>().onMouseLeave += delegate(MouseResponder responder)
               {
                   App.OverrideCursor(null);
               };
            // The zone ignores the mouse until a press lands on the lock sprite (see onMouseDown
            // below), so leaving it cancels a drag by restoring the start position.
            if (mLocks[i].GetObject<ActiveZone>() != null)
            {
                mLocks[i].GetObject<ActiveZone>().onMouseLeave += delegate(MouseResponder responder)
                {
                    responder.ignoreMouse = true;
                    if (mBindSprite != null)
                    {
                        mBindSprite.transform.localPosition = mStarBindSpriteCoords;
                        UnbindFromCursor();
                    }
                };
                // Releasing over the zone switches its mouse input off again and restores the
                // normal cursor.
                mLocks[i].GetObject<ActiveZone>().onMouseUp += delegate(MouseResponder responder)
                {
                    responder.ignoreMouse = true;
                    App.OverrideCursor(null);
                };
            }

            mLocks[i].GetObject<Sprite>().onMouseDown += delegate(MouseResponder responder)
            {
                // Re-enables the parent's ActiveZone so its leave and up handlers can react for
                // this drag.
                if (responder.transform.parent.GetObject<ActiveZone>() != null)
                {
                    responder.transform.parent.GetObject<ActiveZone>().ignoreMouse = false;
                }
                App.OverrideCursor(Cursor.Type.Hand);
            };
        }
    }

    /// <summary>
    /// Stores what dragging sp needs: the grab mouse position and the start local position. It also
    /// clears the collision flag so that the first contact plays the sound again.
    /// </summary>
    private void BindToCursor(Sprite sp)
    {
        mBindSprite = sp;
        mBindCoords = App.mousePosition;
        mStarBindSpriteCoords = sp.transform.localPosition;    
        mIsCollideBindSprite = false;
    }

    /// <summary>
    /// Clears only the reference; the stored coordinates stay until the next BindToCursor
    /// overwrites them.
    /// </summary>
    private void UnbindFromCursor()
    {
        mBindSprite = null;
    }

    /// <summary>
    /// Returns the first direct child named "handle", or null if there is none.
    /// </summary>
    public static GameObject GetHandle(Sprite sp)
    {
        foreach (Transform t in sp.transform)
        {
            if (t.gameObject.name == "handle")
                return t.gameObject;
        }
        return null;
    }

    /// <summary>
    /// Returns the first direct child named "GameObject", which Start expects to carry
    /// MG_02_CollideObj, or null if there is none.
    /// </summary>
    private GameObject GetGM(Sprite sp)
    {
        foreach (Transform t in sp.transform)
        {
            if (t.gameObject.name == "GameObject")
                return t.gameObject;
        }
        return null;
    }
    /// <summary>
    /// Tests whether the mouse is over an opaque part of castSprite. A ray from the mouse along +z
    /// must hit its MeshCollider within 1500 units, and the texture at the hit UV must pass
    /// AlphaTest with alphaFactor. While mg2_isBlockGame is true, every cast fails, which blocks
    /// all picking.
    /// </summary>
    private bool AlphaCast(Sprite castSprite, float alphaFactor = 0.3f)
    {
        // The null check covers the flag being absent before its value is cast to bool.
        if ((GameState.Get("mg2_isBlockGame") != null) && (bool)GameState.Get("mg2_isBlockGame"))
            return false;

        MeshCollider collider = castSprite.GetComponent<MeshCollider>();
        if (collider != null)
        {
            RaycastHit hit;
            Ray ray = new Ray(App.mousePosition, new Vector3(0f, 0f, 1f));

            if (collider.Raycast(ray, out hit, 1500f))
            {
                if (castSprite.AlphaTest(hit.textureCoord, alphaFactor))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first lock in mLocks order whose sprite passes AlphaCast, so where locks overlap
    /// the earlier one wins.
    /// </summary>
    private bool IsCastLock(out Sprite sp)
    {
        for (int i = 0; i < mLocks.Count; i++)
        {
            if (AlphaCast(mLocks[i].GetObject<Sprite>(), 0.3f))
            {
                sp = mLocks[i];
                return true;
            }
        }

        sp = null;
        return false;
    }

    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);

        // After completion, no dragging or picking happens.
        if (m_complete)
            return;

        if (mBindSprite != null)
        {
            // Only x follows the mouse, while y and z keep their grab values. For example, a lock
            // grabbed at local x 100 with the mouse at x 300 moves to x 140 when the mouse reaches
            // 340.
            mBindSprite.transform.localPosition = new Vector3(mStarBindSpriteCoords.x + (App.mousePosition.x - mBindCoords.x), mStarBindSpriteCoords.y, mStarBindSpriteCoords.z);
        }

        Sprite castSprite;
        if (IsCastLock(out castSprite))
        {
            // A left press over a different lock returns the held one to its start, unless the
            // start is still Vector3.zero, and then moves the binding to the new lock.
            if (mBindSprite != castSprite)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    if (mBindSprite != null && mStarBindSpriteCoords != Vector3.zero)
                    {
                        mBindSprite.transform.localPosition = mStarBindSpriteCoords;
                    }
                    UnbindFromCursor();
                    BindToCursor(castSprite);
                }
            }
        }
        else
        {
            // With no lock under the mouse and mCursorType at Default, a held lock is snapped back
            // and released.
            if (mCursorType == Cursor.Type.Default)
            {
                if (mBindSprite)
                {
                    mBindSprite.transform.localPosition = mStarBindSpriteCoords;
                    UnbindFromCursor();
                }
            }
        }
        Vector3 pos;
        // The grabbed lock is placed at the position IsCollide reports, overriding the
        // mouse-driven x set above, so this step has to come after that one.
        if (IsCollide(out pos))
        {
            if (!mIsCollideBindSprite)
            {
                PlaySound("02/MG/removed_wrong");
            }
            mIsCollideBindSprite = true;
            mBindSprite.transform.localPosition = pos;
        }
        else
        {
            mIsCollideBindSprite = false;
        }
        if (mBindSprite != null)
        {
            // Releasing either the left or the right button returns the lock to where it was
            // grabbed.
            if (Input.GetMouseButtonUp(1) || Input.GetMouseButtonUp(0))
            {
                mBindSprite.transform.localPosition = mStarBindSpriteCoords;
                UnbindFromCursor();
            }
        }
    }

    /// <summary>
    /// Restores standard gravity and the cursor before leaving, since both are global and were
    /// changed for this minigame.
    /// </summary>
    protected override void ReturnToParentLocation()
    {
        Physics.gravity = new Vector3(0f, -9.8F, 0f);

        App.OverrideCursor(null);
        base.ReturnToParentLocation();
    }

    /// <summary>
    /// Ends the game: m_complete stops DoUpdate, the mechanism animation and sound start, the back
    /// portal stops taking mouse input, and OnComplete runs after 2 seconds.
    /// </summary>
    public void Victory()
    {
        m_complete = true;

        if (m_returnPortal != null) m_returnPortal.Hide();

        m_animMechanism.Play();
        PlaySound("02/MG/mechanism_work", true);

        if (this.GetObject<ActiveZone>("portal_back", false))
            this.GetObject<ActiveZone>("portal_back", false).ignoreMouse = true;
        else
            Debug.Log("portal back is null");
        Invoke("OnComplete", 2.0f);
    }

    /// <summary>
    /// Skipping fades out each MG_02_Lock that still has beams, one after another. The n-th such
    /// lock starts at n/3 seconds (0.33, 0.67, 1.0 and so on) and is moved to (-999, -999, 10000)
    /// once its OpacityChanger finishes.
    /// </summary>
    public override void OnSkip()
    {
        // This guard makes a repeated skip, or a skip after Victory, do nothing.
        if (m_complete) return;
        m_complete = true;

        if (m_returnPortal != null) m_returnPortal.Hide();

        List<MG_02_Lock> locks = this.GetObjects<MG_02_Lock>(false);

        int visibleLocksCount = 0;

        for (int i = 0; i < locks.Count; i++)
        {
            if (locks[i].CountOfBeams != 0)
            {
                visibleLocksCount++;
                // lockSprite is declared inside the loop, so each delegate captures its own lock.
                Sprite lockSprite = locks[i].GetComponent<Sprite>();
                gameObject.AddComponent<TimeBomb>().Initialize(visibleLocksCount / 3f).OnTime += delegate
                {
                    lockSprite.gameObject.AddComponent<OpacityChanger>().Change(0f, 0f, 0.5f, ChangeType.StartToEnd).onFinish += delegate
                    {
                        lockSprite.transform.position = new Vector3(-999f, -999f, 10000f);
                    };
                };
            }
        }
    }

    /// <summary>
    /// Fades the tutorial in if needed, wakes its responders and focuses the tutorial window on
    /// this scene.
    /// </summary>
    public override void OnBecameTop()
    {
        Tutorial.FadeInIfNeeded();
        Tutorial.ResumeActiveResponders();
        Tutorial.WindowFocus(base.name);
        base.OnBecameTop();
    }

    /// <summary>
    /// Puts the tutorial responders back to sleep while another scene is on top.
    /// </summary>
    public override void OnResignTop()
    {
        Tutorial.SleepActiveResponders();
        base.OnResignTop();
    }

    /// <summary>
    /// Reinstates Tutorial.s_tmpHelpAction as the help button's click handler when both exist,
    /// before the base teardown.
    /// </summary>
    public override void OnDestroy()
    {
        if (Tutorial.s_tmpHelpAction != null && Tutorial.s_helpBtn != null)
        {
            Tutorial.s_helpBtn.onMouseClick = Tutorial.s_tmpHelpAction;
        }
        base.OnDestroy();
    }
}
