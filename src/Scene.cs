/*
 * Serves as the shared base for playable scenes: it registers find-tool, apply-tool and trigger
 * tasks under one global task and indexes them by trigger name in m_activeTasks, links clickable
 * zones to other levels and zoom screens, attaches sparkle stars to elements through
 * userInfo["sparkle"], and shows tips, postcards, dialogs and screen-shake effects. Awake must run
 * first, since it creates the global task and the fade plane that later calls use; Start then
 * records the scene as CurrentScene, binds right-click to dropping the active tool and writes the
 * "<name>_visited" flag. The Recalc* methods write "<name>_is_has_find_tools" and
 * "<name>_is_has_triggers" into GameState. The static IsHaveFindTools and IsHaveTriggers read
 * those flags back by zoom name, which lets HintCandidate decide which unfinished zoom to point
 * at.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Derived scenes add their content through the protected Create*Link, Add*Task and tip helpers
/// below, mostly from their own startup code. The virtual On* methods are the hooks they can
/// override.
/// </summary>
public class Scene : Screen
{
    /// <summary>
    /// Sets only the local z to -1 and keeps x and y. DoAddAttractionStar calls it after the star
    /// is parented to its element, so the value is relative to that element. Subclasses can
    /// override it to place stars differently.
    /// </summary>
    public virtual void CorrectSparkle(Sparkle sp)
    {
        Vector3 pos = sp.transform.localPosition;
        pos.z = -1;
        sp.transform.localPosition = pos;
    }

    /// <summary>
    /// Subscribed to onToggleVisible by DoAddAttractionStar, so the star follows its element's
    /// visibility. A null element, or one without a star, is ignored.
    /// </summary>
    protected void ToggleSparkleVisible(GameElement element)
    {
        if (element != null && element.userInfo.ContainsKey("sparkle"))
        {
            var go = element.userInfo["sparkle"] as GameObject;
            go.active = element.visible;
        }
    }

    /// <summary>
    /// Used by DragItem to hide the star while the element is being dragged. A null element or one
    /// without a star does nothing.
    /// </summary>
    protected void HideSparkle(GameElement element)
    {
        if (element != null && element.userInfo.ContainsKey("sparkle"))
        {
            var go = element.userInfo["sparkle"] as GameObject;
            go.active = false;
        }
    }

    /// <summary>
    /// Counterpart of HideSparkle, with the same null and missing-star guard. DragItem calls it
    /// when a drop is rejected.
    /// </summary>
    protected void ShowSparkle(GameElement element)
    {
        if (element != null && element.userInfo.ContainsKey("sparkle"))
        {
            var go = element.userInfo["sparkle"] as GameObject;
            go.active = true;
        }
    }

    /// <summary>
    /// Writes the delay straight into the pause field of the star's Sparkle component. Like the
    /// other helpers, it does nothing when the element has no "sparkle" entry.
    /// </summary>
    protected void SetSparkleDelay(GameElement element, float delay)
    {
        if (element != null && element.userInfo.ContainsKey("sparkle"))
        {
            var go = element.userInfo["sparkle"] as GameObject;
            var sparkle = go.GetComponent<Sparkle>();
            sparkle.pause = delay;
        }
    }

    /// <summary>
    /// Returns the live dictionary, not a copy. Callers that change it change what HintCandidate
    /// and the Recalc* methods see.
    /// </summary>
    public Dictionary<string, List<Task>> activeTasks
    {
        get { return m_activeTasks; }
    }

    /// <summary>
    /// Backed by the protected m_complete field, which derived scenes set.
    /// </summary>
    public bool complete
    {
        get { return m_complete; }
    }


    /// <summary>
    /// Static, so one instance with its three tip ids is shared by every scene. OnWrongToolEx asks
    /// it for the next id on each wrong-tool attempt.
    /// </summary>
    private static ShowTipInfo m_wrongTipInfo = new ShowTipInfo(
        new string[]
        {
            "wrong_tool_1",
            "wrong_tool_2",
            "wrong_tool_3"
        }
    );

    /// <summary>
    /// Runs from Start after base.Start. It clears any tip and hint left on the in-game panel from
    /// the previous screen, and the panel instance may be null.
    /// </summary>
    private void OnStart()
    {
        IngamePanel.HideTip();

        if (IngamePanel.instance != null)
        {
            IngamePanel.instance.HideHintIfNeeded();
        }
    }

    /// <summary>
    /// Plays the tip sound, then looks tipID up in the "tips" localization table and shows the
    /// resulting text on the in-game panel.
    /// </summary>
    private void DoShowTip(string tipID)
    {
        AudioSystem.PlaySound("common/tip");
        IngamePanel.ShowTip(Localization.GetString(tipID, "tips"));
    }

    private void DoAddAttractionStar(GameElement obj)
    {
        // Duplicate sparkles are prevented by the "sparkle" key, and game type Expert gets no
        // sparkles at all.
        if (obj == null || obj.userInfo.ContainsKey("sparkle") || Profiles.current.options.gameType == Options.Type.Expert) {
            return;
        }

        // Builds the star as its own GameObject carrying a sprite that uses the particle texture.
        var go = new GameObject("sparcle_" + obj.name);
        var ss = go.AddComponent<Sprite>();

        ss.Init(
            ShaderHelper.Find("Sprites/Normal"),
            Resources.Load("particles/textures/particles4") as Texture
        );

        // The hot spot is moved to the middle of the sprite. For example, a 64x64 sprite gets a
        // hot spot of (32,32).
        var centerHotSpot = new Vector2(ss.width / 2, ss.height / 2);

        var oldHotSpot = ss.hotSpot;
        ss.hotSpot = centerHotSpot;
        ss.transform.position += ss.transform.TransformPoint(ss.hotSpot) - ss.transform.TransformPoint(oldHotSpot);

        // Resize runs after the hot spot change so the sprite is rebuilt with the new anchor.
        ss.Resize();

        var sparkle = go.AddComponent<Sparkle>();

        // Parenting makes the star move with the element and be destroyed along with it. It is
        // then placed exactly at the element's position.
        go.transform.parent = obj.transform;
        go.transform.position = obj.transform.position;

        // Storing the star under "sparkle" is what the early return above checks, and it is also
        // how the Show, Hide, Toggle and SetSparkleDelay helpers find it.
        obj.userInfo.Add("sparkle", go);
        obj.onToggleVisible += ToggleSparkleVisible;
        // An element that is hidden when the star is added gets an inactive star, so the star does
        // not show before its element does.
        if (!obj.visible)
        {
            go.active = false;
        }

        // Called last, once parenting is done, so the local z it sets is relative to the element.
        CorrectSparkle(sparkle);
    }

    /// <summary>
    /// Reached only through OnWrongTool, after the active tool has already been dropped.
    /// </summary>
    private void OnWrongToolEx(ApplyToolTask task)
    {
        ShowTip(m_wrongTipInfo.GetNext());
        AudioSystem.PlaySound("common/wrong_tool_apply");
    }

    /// <summary>
    /// Escape opens the in-game menu only when this scene is on top of the screen stack, so a zoom
    /// or menu above it keeps its own Escape handling. Opening the menu also drops any tool in
    /// hand.
    /// </summary>
    private void OnUpdate(float timeDelta)
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            var stack = m_screenStack;
            if (stack != null && stack.Top() == this)
            {
                IngameMenuScreen.DoShow();
                if (InventoryPanel.instance != null)
                {
                    InventoryPanel.instance.DropActiveTool(true);
                }
            }
        }
    }

    /// <summary>
    /// The star is hidden for the length of the drag. The wrapper shows it again only when
    /// onDragFinish returns false, meaning the drop was rejected. onDragAbort is passed through
    /// unchanged, so on an abort, restoring the star is left to that callback.
    /// </summary>
    protected void DragItem(GameElement item, Func<Vector2, bool> onDragFinish, System.Action<Vector2> onDragAbort = null)
    {
        HideSparkle(item);

        App.DragItem(
            item,
            (mp) =>
                {
                    bool finished = onDragFinish(mp);
                    if (!finished)
                    {
                        ShowSparkle(item);
                    }
                    return finished;
                },
            onDragAbort
            );
    }

    /// <summary>
    /// After the dialog is built, each frame gets a voice clip looked up as "dialogs/&lt;frame
    /// tag&gt;". For example, a frame tagged "intro_1" plays "dialogs/intro_1".
    /// </summary>
    protected CharacterDialog CreateDialog(params object[] dialogData)
    {
        var dialog = CharacterDialog.Create( this, dialogData);
        var frames = dialog.frames;
        foreach (var frame in frames)
        {
            frame.voice = audioHost.GetVoiceItem("dialogs/" + frame.tag);
        }
        return dialog;
    }

    /// <summary>
    /// onFinish is set before Play, so a dialog that finishes at once still calls it.
    /// </summary>
    protected CharacterDialog ShowDialog(Action onFinish, params object[] dialogData)
    {
        var dialog = CreateDialog(dialogData);
        dialog.onFinish = onFinish;
        dialog.Play();
        return dialog;
    }

    #region Post cards (памятные открытки)

    /// <summary>
    /// Holds the postcard element and the callback to run when it closes. The scene keeps at most
    /// one of these at a time, in m_currentPostCard.
    /// </summary>
    public class PostCard
    {
        public GameElement card;
        public Action onFinish;

        public void Close()
        {
        }

        public void Close(MouseResponder mrsp)
        {
            Close();
        }
    }

    /// <summary>
    /// Replaces any current postcard record without closing it. The card and the dimming fade both
    /// close it on click. Clearing onMouseDown and onMouseUp leaves the click as the card's only
    /// response.
    /// </summary>
    protected virtual void ShowPostCard(GameElement postcard, Action onFinish)
    {
        m_currentPostCard = new PostCard();
        m_currentPostCard.card = postcard;
        m_currentPostCard.onFinish = onFinish;

        PlaySound("common/zoom_open");

        postcard.FadeIn(1f);
        postcard.gameObject.layer=0;
        postcard.Show();
        postcard.onMouseClick = ClosePostCard;
        postcard.cursor = Cursor.Type.HandAnimated;
        postcard.onMouseDown = null;
        postcard.onMouseUp = null;

        m_fade.FadeIn(0.5f);
        m_fade.Show();
        m_fade.ignoreMouse = false;
        m_fade.onMouseClick = ClosePostCard;
    }

    /// <summary>
    /// Both the fade and the card stop taking mouse input before they fade out, so extra clicks
    /// during the fade cannot close the card twice. If no postcard is open, the call does nothing.
    /// </summary>
    public void ClosePostCard(MouseResponder mrsp)
    {
        if (m_currentPostCard != null)
        {
            m_fade.ignoreMouse = true;
            m_currentPostCard.card.ignoreMouse = true;
            m_currentPostCard.card.FadeOutAndHide();
            m_fade.FadeOutAndHide(0.5f);
            Action onFinish = m_currentPostCard.onFinish;
            // Cleared before onFinish, so a postcard opened from inside onFinish stays open.
            m_currentPostCard = null;
            if (onFinish != null)
            {
                onFinish();
            }
        }
    }

    #endregion

    #region Diary

    /// <summary>
    /// Sends a picked-up item along a curve toward the diary corner while shrinking it. When the
    /// flight ends, it destroys the item and adds storyPage to the journal.
    /// </summary>
    public virtual void FlyToDiary(GameElement item, string storyPage)
    {
        var opacityChanger = item.gameObject.GetComponent<OpacityChanger>();

        // DestroyImmediate removes the component at once. With a deferred Destroy, GetComponent
        // would keep returning the same component and the loop would not end. Opacity is reset to
        // 1 so the item flies fully visible.
        while (opacityChanger != null)
        {
            DestroyImmediate(opacityChanger);
            opacityChanger = item.gameObject.GetComponent<OpacityChanger>();
            item.opacity = 1;
        }

        var timer = item.gameObject.GetComponent<Timer>();
        if (timer != null)
        {
            timer.enabled = false; // выключаем таймер какой мог быть вспух пока предмет лежал на сцене
        }

        AudioSystem.PlaySound("common/paper_fly");

        // A z of -999 and Detach keep the item in front and free of its old parent while it flies.
        item.z = -999;
        item.Detach();
        float flyTime = 1.0f;

        // The curve starts at the item's current position and ends at (0, ScreenHeight), keeping
        // the item's own z. Position and scale changers both run for flyTime, which is 1 second.
        var posSpline = BezierSpline.MakeSimpleSpline(item.transform.position,
                                                      new Vector3(App.ScreenWidth, App.ScreenHeight, item.transform.position.z),
                                                      new Vector3(50, 50, item.transform.position.z),
                                                      new Vector3(0, App.ScreenHeight, item.transform.position.z), 200);
        item.gameObject.AddComponent<PositionChanger>().Change(posSpline, 0f, flyTime, ChangeType.StartToEnd);
        item.gameObject.AddComponent<ScaleChanger>().Change(new Vector3(0.2f, 0.2f, 1), 0f, flyTime, ChangeType.StartToEnd);

        item.gameObject.layer = 0;

        // Fires once the flight ends. An empty storyPage destroys the item but adds no journal
        // page.
        item.AddTimer(flyTime, (t) =>
        {
            Destroy(t.gameObject);
            if (storyPage.Length > 0)
            {
                Profiles.current.journal.AddPage(storyPage);
            }
        });
    }

    #endregion

    #region DaShake

    /// <summary>
    /// A single field shared by every pending repeat. A later MakeDaShake call with randomRepeat
    /// overwrites it for all repeats.
    /// </summary>
    private bool m_shouldMakeDustOnNextDaShake;

    /// <summary>
    /// With randomRepeat, nothing shakes now. A timer is scheduled 4 to 10 seconds out, and each
    /// time it fires RestartDaShake shakes the screen and re-rolls the next delay. Without
    /// randomRepeat, the shake happens immediately.
    /// </summary>
    protected void MakeDaShake(bool showDust, bool randomRepeat)
    {
        if (randomRepeat)
        {
            // Запоминаем флаг так ка AddTimer не умеет передавать параметры таймеру
            m_shouldMakeDustOnNextDaShake = showDust;
            AddTimer(Randomizer.Float(4, 10), new Action<Timer>(RestartDaShake), true);
        }
        else
        {
            MakeDaShake(showDust);
        }
    }

    /// <summary>
    /// Re-rolls the timer's delay to a new 4 to 10 second value before shaking, so repeats never
    /// come at a fixed rhythm.
    /// </summary>
    private void RestartDaShake(Timer timer)
    {
        if (timer != null)
        {
            timer.timeToFire = Randomizer.Float(4, 10);
        }
        MakeDaShake(m_shouldMakeDustOnNextDaShake);
    }

    /// <summary>
    /// Picks one of the three shake variants at random.
    /// </summary>
    protected void MakeDaShake(bool showDust)
    {
        MakeDaShake(Randomizer.Select(new[] { 1, 2, 3 }), showDust);
    }

    /// <summary>
    /// Variants 3 and 2 map to their animators. Any other value, including 1 and out-of-range
    /// numbers, uses variant 1. Each call adds a new Animator component to the scene's GameObject.
    /// </summary>
    protected void MakeDaShake(int variant, bool showDust)
    {
        Animator anim = null;
        switch (variant)
        {
            case 3:
                anim = MakeDaShakeAnimator3();
                break;
            case 2:
                anim = MakeDaShakeAnimator2();
                break;
            default:
                anim = MakeDaShakeAnimator1();
                break;
        }
        anim.Play();

        // The dust composition is looked up by name and built only once, then reused on later
        // shakes. Setting cyclic to false here overrides the cyclic=true set inside
        // MakeDaShakeDust, so each shake plays the dust once.
        if (showDust)
        {
            var dust = this.GetObject<CompositionSequence>("DaShakeDustAnim", false);
            if (dust == null)
            {
                dust = MakeDaShakeDust();
                dust.name = "DaShakeDustAnim";
                dust.transform.parent = transform;
                dust.z = -550f;
                dust.cyclic = false;
            }
            dust.Play();
        }
    }

    /// <summary>
    /// The shortest variant, lasting 1.03 s. Position wobbles around (512,384) and ends exactly
    /// there, scale peaks at 1.03 and returns to 1, and rotation swings between 0.27 s and 0.93 s,
    /// starting and ending at 0.
    /// </summary>
    private Animator MakeDaShakeAnimator1()
    {
        var anim = gameObject.AddComponent<Animator>();

        anim.SetKey(Animator.Trace.Position, 0, new Vector2(512, 384));
        anim.SetKey(Animator.Trace.Position, 0.03f, new Vector2(512.22f, 383.79f));
        anim.SetKey(Animator.Trace.Position, 0.07f, new Vector2(511.38f, 383.58f));
        anim.SetKey(Animator.Trace.Position, 0.13f, new Vector2(512.15f, 384.26f));
        anim.SetKey(Animator.Trace.Position, 0.17f, new Vector2(510.77f, 382.9f));
        anim.SetKey(Animator.Trace.Position, 0.23f, new Vector2(513.55f, 383.58f));
        anim.SetKey(Animator.Trace.Position, 0.27f, new Vector2(512.31f, 381.65f));
        anim.SetKey(Animator.Trace.Position, 0.3f, new Vector2(511.07f, 383.12f));
        anim.SetKey(Animator.Trace.Position, 0.33f, new Vector2(509.82f, 382.26f));
        anim.SetKey(Animator.Trace.Position, 0.4f, new Vector2(512.62f, 383.94f));
        anim.SetKey(Animator.Trace.Position, 0.43f, new Vector2(514.01f, 382.79f));
        anim.SetKey(Animator.Trace.Position, 0.47f, new Vector2(513.27f, 381.65f));
        anim.SetKey(Animator.Trace.Position, 0.53f, new Vector2(511.79f, 384.68f));
        anim.SetKey(Animator.Trace.Position, 0.63f, new Vector2(514.26f, 382.26f));
        anim.SetKey(Animator.Trace.Position, 0.67f, new Vector2(510.91f, 382.92f));
        anim.SetKey(Animator.Trace.Position, 0.73f, new Vector2(513.16f, 384.26f));
        anim.SetKey(Animator.Trace.Position, 0.8f, new Vector2(511.79f, 383.96f));
        anim.SetKey(Animator.Trace.Position, 0.83f, new Vector2(511.93f, 383.81f));
        anim.SetKey(Animator.Trace.Position, 0.9f, new Vector2(512.22f, 383.9f));
        anim.SetKey(Animator.Trace.Position, 0.93f, new Vector2(512.11f, 383.94f));
        anim.SetKey(Animator.Trace.Position, 0.97f, new Vector2(512, 383.82f));
        anim.SetKey(Animator.Trace.Position, 1, new Vector2(512.22f, 383.7f));
        anim.SetKey(Animator.Trace.Position, 1.03f, new Vector2(512, 384));

        anim.SetKey(Animator.Trace.Scale, 0, new Vector2(1, 1));
        anim.SetKey(Animator.Trace.Scale, 0.07f, new Vector2(1.01f, 1.01f));
        anim.SetKey(Animator.Trace.Scale, 0.33f, new Vector2(1.03f, 1.03f));
        anim.SetKey(Animator.Trace.Scale, 0.43f, new Vector2(1.01f, 1.01f));
        anim.SetKey(Animator.Trace.Scale, 0.73f, new Vector2(1.01f, 1.01f));
        anim.SetKey(Animator.Trace.Scale, 1.03f, new Vector2(1, 1));

        anim.SetKey(Animator.Trace.Rotation, 0.27f, 0f);
        anim.SetKey(Animator.Trace.Rotation, 0.37f, 0.636f);
        anim.SetKey(Animator.Trace.Rotation, 0.5f, 0.5f);
        anim.SetKey(Animator.Trace.Rotation, 0.63f, -0.136f);
        anim.SetKey(Animator.Trace.Rotation, 0.93f, 0f);

        return anim;
    }

    /// <summary>
    /// A longer variant, lasting 1.47 s. It follows the same pattern: position starts and ends at
    /// (512,384), scale returns to 1, and rotation returns to 0 by 1.32 s.
    /// </summary>
    private Animator MakeDaShakeAnimator2()
    {
        var anim = gameObject.AddComponent<Animator>();

        anim.SetKey(Animator.Trace.Position, 0, new Vector2(512, 384));
        anim.SetKey(Animator.Trace.Position, 0.03f, new Vector2(512.44f, 383.62f));
        anim.SetKey(Animator.Trace.Position, 0.07f, new Vector2(512.88f, 383.92f));
        anim.SetKey(Animator.Trace.Position, 0.1f, new Vector2(512.02f, 384.22f));
        anim.SetKey(Animator.Trace.Position, 0.13f, new Vector2(511.16f, 383.96f));
        anim.SetKey(Animator.Trace.Position, 0.17f, new Vector2(514.14f, 383.69f));
        anim.SetKey(Animator.Trace.Position, 0.23f, new Vector2(512.5f, 383.17f));
        anim.SetKey(Animator.Trace.Position, 0.3f, new Vector2(510.86f, 384.56f));
        anim.SetKey(Animator.Trace.Position, 0.33f, new Vector2(510.04f, 383.8f));
        anim.SetKey(Animator.Trace.Position, 0.37f, new Vector2(509.23f, 384.56f));
        anim.SetKey(Animator.Trace.Position, 0.43f, new Vector2(514.79f, 383.44f));
        anim.SetKey(Animator.Trace.Position, 0.5f, new Vector2(510.96f, 382.33f));
        anim.SetKey(Animator.Trace.Position, 0.53f, new Vector2(512.58f, 381.77f));
        anim.SetKey(Animator.Trace.Position, 0.6f, new Vector2(515.81f, 384.34f));
        anim.SetKey(Animator.Trace.Position, 0.63f, new Vector2(512.46f, 385.63f));
        anim.SetKey(Animator.Trace.Position, 0.67f, new Vector2(513.7f, 384.58f));
        anim.SetKey(Animator.Trace.Position, 0.7f, new Vector2(514.93f, 384.86f));
        anim.SetKey(Animator.Trace.Position, 0.77f, new Vector2(509.54f, 381.71f));
        anim.SetKey(Animator.Trace.Position, 0.8f, new Vector2(510.43f, 380.13f));
        anim.SetKey(Animator.Trace.Position, 0.87f, new Vector2(512.2f, 385.46f));
        anim.SetKey(Animator.Trace.Position, 0.9f, new Vector2(511.08f, 388.12f));
        anim.SetKey(Animator.Trace.Position, 0.97f, new Vector2(514.14f, 384.92f));
        anim.SetKey(Animator.Trace.Position, 1.03f, new Vector2(509.21f, 381.73f));
        anim.SetKey(Animator.Trace.Position, 1.07f, new Vector2(510.45f, 382.13f));
        anim.SetKey(Animator.Trace.Position, 1.1f, new Vector2(511.69f, 382.12f));
        anim.SetKey(Animator.Trace.Position, 1.13f, new Vector2(510.8f, 384.11f));
        anim.SetKey(Animator.Trace.Position, 1.17f, new Vector2(511.38f, 386.1f));
        anim.SetKey(Animator.Trace.Position, 1.23f, new Vector2(512.53f, 382.65f));
        anim.SetKey(Animator.Trace.Position, 1.3f, new Vector2(511.69f, 385.63f));
        anim.SetKey(Animator.Trace.Position, 1.37f, new Vector2(512.2f, 383.62f));
        anim.SetKey(Animator.Trace.Position, 1.4f, new Vector2(511.94f, 384.22f));
        anim.SetKey(Animator.Trace.Position, 1.43f, new Vector2(511.69f, 383.62f));
        anim.SetKey(Animator.Trace.Position, 1.47f, new Vector2(512, 384));

        anim.SetKey(Animator.Trace.Scale, 0, new Vector2(1, 1));
        anim.SetKey(Animator.Trace.Scale, 0.09f, new Vector2(1.01f, 1.01f));
        anim.SetKey(Animator.Trace.Scale, 0.43f, new Vector2(1.01f, 1.01f));
        anim.SetKey(Animator.Trace.Scale, 0.62f, new Vector2(1.02f, 1.02f));
        anim.SetKey(Animator.Trace.Scale, 0.8f, new Vector2(1.01f, 1.01f));
        anim.SetKey(Animator.Trace.Scale, 1.47f, new Vector2(1, 1));

        anim.SetKey(Animator.Trace.Rotation, 0.38f, 0f);
        anim.SetKey(Animator.Trace.Rotation, 0.57f, -0.136f);
        anim.SetKey(Animator.Trace.Rotation, 0.71f, -0.018f);
        anim.SetKey(Animator.Trace.Rotation, 0.95f, 0.071f);
        anim.SetKey(Animator.Trace.Rotation, 1.32f, 0f);

        return anim;
    }

    /// <summary>
    /// The longest variant, lasting 2 s. Reserve(…, 33) matches the 33 position keys that follow,
    /// so adding a key means raising that count.
    /// </summary>
    private Animator MakeDaShakeAnimator3()
    {
        var anim = gameObject.AddComponent<Animator>();

        anim.Reserve(Animator.Trace.Position, 33);
        anim.SetKey(Animator.Trace.Position, 0, new Vector2(512, 384));
        anim.SetKey(Animator.Trace.Position, 0.05f, new Vector2(512.44f, 383.62f));
        anim.SetKey(Animator.Trace.Position, 0.09f, new Vector2(512.88f, 383.92f));
        anim.SetKey(Animator.Trace.Position, 0.14f, new Vector2(512.02f, 384.22f));
        anim.SetKey(Animator.Trace.Position, 0.18f, new Vector2(511.16f, 383.96f));
        anim.SetKey(Animator.Trace.Position, 0.23f, new Vector2(514.14f, 383.69f));
        anim.SetKey(Animator.Trace.Position, 0.32f, new Vector2(512.5f, 383.17f));
        anim.SetKey(Animator.Trace.Position, 0.41f, new Vector2(510.86f, 384.56f));
        anim.SetKey(Animator.Trace.Position, 0.45f, new Vector2(510.04f, 383.8f));
        anim.SetKey(Animator.Trace.Position, 0.5f, new Vector2(509.23f, 384.56f));
        anim.SetKey(Animator.Trace.Position, 0.59f, new Vector2(514.79f, 383.44f));
        anim.SetKey(Animator.Trace.Position, 0.68f, new Vector2(510.96f, 382.33f));
        anim.SetKey(Animator.Trace.Position, 0.73f, new Vector2(512.58f, 381.77f));
        anim.SetKey(Animator.Trace.Position, 0.82f, new Vector2(515.81f, 384.34f));
        anim.SetKey(Animator.Trace.Position, 0.86f, new Vector2(512.46f, 385.63f));
        anim.SetKey(Animator.Trace.Position, 0.91f, new Vector2(513.7f, 384.58f));
        anim.SetKey(Animator.Trace.Position, 0.95f, new Vector2(514.93f, 384.86f));
        anim.SetKey(Animator.Trace.Position, 1.05f, new Vector2(509.54f, 381.71f));
        anim.SetKey(Animator.Trace.Position, 1.1f, new Vector2(511.43f, 383.13f));
        anim.SetKey(Animator.Trace.Position, 1.18f, new Vector2(512.2f, 385.46f));
        anim.SetKey(Animator.Trace.Position, 1.23f, new Vector2(511.08f, 384.12f));
        anim.SetKey(Animator.Trace.Position, 1.33f, new Vector2(514.14f, 383.92f));
        anim.SetKey(Animator.Trace.Position, 1.41f, new Vector2(509.21f, 381.73f));
        anim.SetKey(Animator.Trace.Position, 1.47f, new Vector2(510.45f, 384.13f));
        anim.SetKey(Animator.Trace.Position, 1.5f, new Vector2(511.69f, 384.12f));
        anim.SetKey(Animator.Trace.Position, 1.55f, new Vector2(510.8f, 384.11f));
        anim.SetKey(Animator.Trace.Position, 1.59f, new Vector2(511.38f, 386.1f));
        anim.SetKey(Animator.Trace.Position, 1.68f, new Vector2(512.53f, 382.65f));
        anim.SetKey(Animator.Trace.Position, 1.77f, new Vector2(511.69f, 385.63f));
        anim.SetKey(Animator.Trace.Position, 1.86f, new Vector2(512.2f, 383.62f));
        anim.SetKey(Animator.Trace.Position, 1.91f, new Vector2(511.94f, 384.22f));
        anim.SetKey(Animator.Trace.Position, 1.95f, new Vector2(511.69f, 383.62f));
        anim.SetKey(Animator.Trace.Position, 2f, new Vector2(512, 384));

        anim.SetKey(Animator.Trace.Scale, 0, new Vector2(1, 1));
        anim.SetKey(Animator.Trace.Scale, 0.13f, new Vector2(1.01f, 1.01f));
        anim.SetKey(Animator.Trace.Scale, 0.53f, new Vector2(1, 1));
        anim.SetKey(Animator.Trace.Scale, 0.84f, new Vector2(1.02f, 1.02f));
        anim.SetKey(Animator.Trace.Scale, 1.47f, new Vector2(1.01f, 1.01f));
        anim.SetKey(Animator.Trace.Scale, 2f, new Vector2(1, 1));

        anim.SetKey(Animator.Trace.Rotation, 0.52f, 0f);
        anim.SetKey(Animator.Trace.Rotation, 0.77f, -0.136f);
        anim.SetKey(Animator.Trace.Rotation, 0.97f, 0.053f);
        anim.SetKey(Animator.Trace.Rotation, 1.43f, -0.034f);
        anim.SetKey(Animator.Trace.Rotation, 1.81f, 0f);

        return anim;
    }

    /// <summary>
    /// Builds a screen-sized, 2-second composition from three copies of the same 60-frame debris
    /// animation. At 30 FPS, 60 frames also take 2 s, which matches compDuration.
    /// </summary>
    private static CompositionSequence MakeDaShakeDust()
    {
        var comp = CompositionSequence.Create();

        comp.manualUpdate = false;

        float compDuration = 2.0f;
        comp.duration = compDuration;
        comp.width = App.ScreenWidth;
        comp.height = App.ScreenHeight;
        comp.hotSpot = comp.pos/2;

        comp.cyclic = true;

        CompositionElement images = null;
        Animator anim = null;
        // Each element takes the current elemZs as its z. The value then drops by the number of
        // CompositionElements found under that element plus one, so later elements are drawn at
        // lower z.
        float elemZs = -1f;

        var parentInfo = new Dictionary<string, string>();

        #region derbis1_00_59_3

        images = CompositionElement.Create("texture/common/derbis_anim");
        images.name = "derbis1_00_59_3";
        images.transform.parent = comp.transform;
        images.z = elemZs;
        elemZs -= images.GetObjects<CompositionElement>(true).Count + 1;

        images.framesCount = 60;
        images.autoPlaytype = ChangeType.StartToEnd;
        images.FPS = 30f;

        images.width = 170;
        images.height = 400;
        images.hotSpot = new Vector2(85, 200);
        images.Resize();

        images.pos = new Vector2(827f, 386f);
        images.scale = new Vector2(2.12f, 1.94f);
        images.opacity = 0.46f;

        // Uses the Animator that CompositionElement.Create put on the element, and limits it to a
        // lifetime of 0 to compDuration.
        anim = images.gameObject.GetComponent<Animator>();
        anim.SetLifeTime(0, compDuration);
        anim.Play();

        #endregion

        #region derbis1_00_59_2

        images = CompositionElement.Create("texture/common/derbis_anim");
        images.name = "derbis1_00_59_2";
        images.transform.parent = comp.transform;
        images.z = elemZs;
        elemZs -= images.GetObjects<CompositionElement>(true).Count + 1;

        images.framesCount = 60;
        images.autoPlaytype = ChangeType.StartToEnd;
        images.FPS = 30f;

        images.width = 170;
        images.height = 400;
        images.hotSpot = new Vector2(85, 200);
        images.Resize();

        // The negative x scale mirrors this copy horizontally.
        images.pos = new Vector2(143, 398);
        images.scale = new Vector2(-1.07f, 2.02f);
        images.opacity = 0.46f;

        anim = images.gameObject.GetComponent<Animator>();
        anim.SetLifeTime(0, compDuration);
        anim.Play();

        #endregion

        #region derbis1_00_59_1

        images = CompositionElement.Create("texture/common/derbis_anim");
        images.name = "derbis1_00_59_1";
        images.transform.parent = comp.transform;
        images.z = elemZs;
        elemZs -= images.GetObjects<CompositionElement>(true).Count + 1;

        images.framesCount = 60;
        images.autoPlaytype = ChangeType.StartToEnd;
        images.FPS = 30f;

        images.width = 170;
        images.height = 400;
        images.hotSpot = new Vector2(85, 200);
        images.Resize();

        images.pos = new Vector2(985, 367);
        images.scale = new Vector2(0.94f, 2.02f);
        images.opacity = 0.46f;

        anim = images.gameObject.GetComponent<Animator>();
        anim.SetLifeTime(0, compDuration);
        anim.Play();

        #endregion

        // parentInfo gets no entries before it is passed here.
        comp.ResolveParentInfo(parentInfo);
        comp.Play();

        return comp;
    }

    #endregion

    #region Hints

    /// <summary>
    /// Holds the name of the zone most recently returned by HintCandidate. When there are several
    /// candidates, the Select predicate leaves out this name so the same zone is not hinted twice
    /// in a row.
    /// </summary>
    protected string m_lastHintedName = string.Empty;

    #endregion

    /// <summary>
    /// The root task. Every Add*Task call registers its task here, and MakeCompositeTask moves
    /// tasks from it into a composite.
    /// </summary>
    private Task m_globalTask;

    /// <summary>
    /// Set in Start, so it points to the most recently started scene.
    /// </summary>
    public static Scene CurrentScene;

    private PostCard m_currentPostCard;
    /// <summary>
    /// Maps levelID to its portal zone. Dictionary.Add throws on a duplicate key, so linking two
    /// zones to the same levelID throws.
    /// </summary>
    private Dictionary<string, ActiveZone> m_portals = new Dictionary<string, ActiveZone>();
    /// <summary>
    /// Maps trigger name to its tasks. Tasks whose triggers share a name share one list. A task is
    /// added only if it is incomplete at registration, nothing here removes entries, and readers
    /// skip finished ones by checking complete.
    /// </summary>
    private Dictionary<string, List<Task>> m_activeTasks = new Dictionary<string, List<Task>>();
    /// <summary>
    /// Maps each zone to the tool names that make it a hint candidate (see
    /// RegisterClosesApplyTool).
    /// </summary>
    private Dictionary<MouseResponder, List<string>> m_closesApplyTools = new Dictionary<MouseResponder, List<string>>();
    private List<MouseResponder> m_zonesForHint = new List<MouseResponder>();// zone's, for which, hint has been added by RegisterZoneForHint
    protected List<ActiveZone> m_zooms = new List<ActiveZone>();
    private List<ActiveZone> m_hiddenObjects = new List<ActiveZone>();
    private List<ActiveZone> m_miniGames = new List<ActiveZone>();
    /// <summary>
    /// Holds the levelIDs of zooms opened by OpenZoom whose screens have not started yet.
    /// ScreenStarted removes each one when it matches.
    /// </summary>
    private List<string> m_requestedZooms = new List<string>();
    protected bool m_complete;
    /// <summary>
    /// Reset to true at the start of each HintCandidate run. It turns false only when stage 2 finds
    /// a clickable zoom or minigame that has not been visited.
    /// </summary>
    private bool m_isAllZoomsVisited = true;
    /// <summary>
    /// Static, so it outlives the scene. OpenZoom sets it to true.
    /// </summary>
    public static bool m_dontDropTool;
    protected ColorPlane m_fade;

    /// <summary>
    /// The global task is created before base.Awake runs. The fade plane is screen-sized, black, at
    /// half opacity and hidden. Subtracting the scene's own local position puts it at the screen
    /// centre, with z -700.
    /// </summary>
    public override void Awake()
    {
        m_globalTask = new Task(name + "_global");
        base.Awake();
        NotificationCenter.AddObserver("ScreenStarted", ScreenStarted);
        GameObject fade = new GameObject("__fade");

        m_fade = fade.AddComponent<ColorPlane>();
        m_fade.hotSpot = new Vector2(App.ScreenWidth/2, App.ScreenHeight/2);
        m_fade.Init(new Vector2(App.ScreenWidth, App.ScreenHeight));

        fade.transform.parent = transform;
        fade.transform.localPosition = new Vector3(App.ScreenWidth/2, App.ScreenHeight/2, -700f) - transform.localPosition;
        fade.renderer.material.color = Color.black;
        m_fade.opacity = 0.5f;
        m_fade.Hide();
    }

    /// <summary>
    /// Right-click dropping is bound only to the MouseResponders that exist when Start runs.
    /// SetIfNot writes "&lt;name&gt;_visited" only the first time, and IsHaveFindTools and
    /// IsHaveTriggers read that flag.
    /// </summary>
    public override void Start()
    {
        base.Start();

        CurrentScene = this;

        MouseResponder[] responders = GetComponentsInChildren<MouseResponder>();
        foreach (var responder in responders)
        {
            responder.onRightMouseDown = DropActiveTool;
        }

        OnStart();

        GameState.SetIfNot(name + "_visited", true);
    }

    /// <summary>
    /// Recomputes the GameState task flags on the way out, so the parent scene's IsHaveFindTools
    /// and IsHaveTriggers see the final state of this scene. It also stops listening for
    /// ScreenStarted.
    /// </summary>
    public virtual void OnDestroy()
    {
        RecalcTasksFlag();
        NotificationCenter.RemoveObserver(ScreenStarted);
    }

    /// <summary>
    /// Runs base updates first, then the Escape check, then the inventory panel. The panel is
    /// updated through the scene, not on its own.
    /// </summary>
    public override void DoUpdate(float timeDelta)
    {
        base.DoUpdate(timeDelta);
        OnUpdate(timeDelta);

        if (InventoryPanel.instance != null)
        {
            InventoryPanel.instance.DoUpdate(timeDelta);
        }
    }

    public Task globalTask
    {
        get { return m_globalTask; }
    }

    /// <summary>
    /// Загоняем анимацию сверкания звездочки на объект.
    /// </summary>
    protected void AddAttractionStar(GameElement obj)
    {
        // The star is added at most once per element, and never in Expert mode (see
        // DoAddAttractionStar).
        DoAddAttractionStar(obj);
    }

    #region Links between scenes

    /// <summary>
    /// Связывает зону со сценой, для загрузки этой сцены по клику мыши.
    /// </summary>
    public void CreateLevelLink(ActiveZone portal, string levelID, Cursor.Type? cursor = null)
    {
        // A null portal is ignored. "levelID" is added with Add, so linking the same zone twice
        // throws, as does reusing a levelID in m_portals. Without an explicit cursor, MoveUp is
        // used.
        if (portal != null)
        {
            portal.onMouseClick += GoToLevel;
            portal.userInfo.Add("levelID", levelID);
            portal.cursor = cursor ?? Cursor.Type.MoveUp;
            m_portals.Add(levelID, portal);
        }
    }

    /// <summary>
    /// Вызывает CreateLevelLink использую объект сцены с заданым именем как ActiveZone.
    /// </summary>
    public void CreateLevelLink(string activeZoneName, string levelID, Cursor.Type? cursor = null)
    {
        // The name lookup may return null, in which case the call does nothing.
        CreateLevelLink(this.GetObject<ActiveZone>(activeZoneName, false), levelID, cursor);
    }

    private void GoToLevel(MouseResponder portal)
    {
        // If a tool is in hand, the first click only drops it; the level loads on the next click.
        if (InventoryPanel.instance != null && InventoryPanel.instance.DropActiveTool(true)) return; //make first click just drop tool, if any
        // The input blocker is shown before the level starts loading. The portal then ignores the
        // mouse so repeated clicks cannot start a second load.
        m_inputBlocker.Show();
        App.LoadLevel(portal.userInfo["levelID"] as string);
        portal.ignoreMouse = true;
    }

    /// <summary>
    /// A hidden-object link uses the Zoom cursor. It is also listed in m_hiddenObjects, which stage
    /// 3 of HintCandidate points to first.
    /// </summary>
    public void CreateHOLink(ActiveZone portal, string levelID)
    {
        CreateLevelLink(portal, levelID, Cursor.Type.Zoom);
        if (portal != null)
        {
            m_hiddenObjects.Add(portal);
        }

    }
    public void CreateHOLink(string activeZoneName, string levelID)
    {
        CreateHOLink(this.GetObject<ActiveZone>(activeZoneName, false), levelID);
    }

    /// <summary>
    /// Also listed in m_miniGames, which stages 2 and 3 of HintCandidate check.
    /// </summary>
    public void CreateMGLink(ActiveZone portal, string levelID, Cursor.Type? cursor = null)
    {
        CreateLevelLink(portal, levelID, cursor);
        if (portal != null)
        {
            m_miniGames.Add(portal);
        }
    }
    public void CreateMGLink(string activeZoneName, string levelID, Cursor.Type? cursor = null)
    {
        CreateMGLink(this.GetObject<ActiveZone>(activeZoneName, false), levelID, cursor);
    }

    /// <summary>
    /// Loads through GoToLevel like any level link, but is also listed in m_zooms, so the hint
    /// stages treat it as a zoom.
    /// </summary>
    public void CreateFSZoomLink(ActiveZone portal, string levelID, Cursor.Type? cursor = null)
    {
        CreateLevelLink(portal, levelID, cursor);
        if (portal != null)
        {
            m_zooms.Add(portal);
        }
    }
    public void CreateFSZoomLink(string activeZoneName, string levelID, Cursor.Type? cursor = null)
    {
        CreateFSZoomLink(this.GetObject<ActiveZone>(activeZoneName, false), levelID, cursor);
    }

    /// <summary>
    /// Вызывает создание линк на сцену зума по клику, достует и сохраняет в зоне имя вызываемой зум сцены.
    /// </summary>
    public void CreateZoomLink(ActiveZone portal, string levelID)
    {
		
        // If GameState has "<levelID>_disabled", the portal is hidden and gets no click handler,
        // levelID entry or star, yet it is still listed in m_zooms and m_portals. Stage 3 of
        // HintCandidate skips it because it has no "levelID" entry.
        if (portal != null)
        {
            if (!GameState.Has(levelID + "_disabled"))
            {
                portal.onMouseClick += OpenZoom;
                portal.userInfo.Add("levelID", levelID);
                portal.cursor = Cursor.Type.Zoom;
                AddAttractionStar(portal);
				
            }
            else
            {
                portal.Hide();
            }
            m_zooms.Add(portal);
            m_portals.Add(levelID, portal);
        }
    }


    /// <summary>
    /// Вызывает CreateZoomLink используя объект сцены с заданым именем как ActiveZone.
    /// </summary>
    public void CreateZoomLink(string activeZoneName, string levelID)
    {
        CreateZoomLink(this.GetObject<ActiveZone>(activeZoneName, false), levelID);
    }
	
    /// <summary>
    /// A hook run from ScreenStarted once a zoom opened by this scene has started.
    /// </summary>
    protected virtual void OnZoomOpen(ZoomScene zoom)
    {
    }

    /// <summary>
    /// Opens the zoom as a screen over this scene, rather than loading a level. The levelID is
    /// recorded so ScreenStarted can recognise the zoom when it starts.
    /// </summary>
    private void OpenZoom(MouseResponder portal)
    {
        string levelID = portal.userInfo["levelID"] as string;
        App.LoadScreen(levelID);

        m_requestedZooms.Add(levelID);
        m_dontDropTool = true;
    }

    /// <summary>
    /// Does the same for event-driven clicks, and marks the event as processed.
    /// </summary>
    private void OpenZoom(GameEvent gameEvent)
    {
        gameEvent.processed = true;
        string levelID = gameEvent.author.userInfo["levelID"] as string;
        App.LoadScreen(levelID);

        m_requestedZooms.Add(levelID);
        m_dontDropTool = true;
    }

    /// <summary>
    /// If the zoom reports itself disabled when it closes, its portal is hidden. This relies on the
    /// zoom screen's name matching the levelID its portal was registered under.
    /// </summary>
    public virtual void OnZoomClose(ZoomScene zoom)
    {
        if (!zoom.enabled && m_portals.ContainsKey(zoom.name))
        {
            ActiveZone activeZone = m_portals[zoom.name];
            activeZone.Hide();
        }
    }

    /// <summary>
    /// Runs for every started screen and reacts only to names waiting in m_requestedZooms. The
    /// break after Remove is needed because changing a list in the middle of a foreach makes the
    /// next step throw. Only the first match is removed.
    /// </summary>
    private void ScreenStarted(Notification notify)
    {
        Screen screen = notify.sender as Screen;
        foreach (var zoomName in m_requestedZooms)
        {
            if (zoomName == screen.name)
            {
                ZoomScene zoomScene = screen as ZoomScene;
                OnZoomOpen(zoomScene);
                zoomScene.onClose += OnZoomClose;
                m_requestedZooms.Remove(zoomName);
                break;
            }
        }
    }

    #endregion

    #region FindTools and Triggers tasks

    /// <summary>
    /// Sets "&lt;name&gt;_is_has_find_tools" to true if some incomplete FindToolTask still has its
    /// reference object and its trigger can be clicked or is flagged
    /// "&lt;trigger&gt;_trigger_active". Otherwise it sets the flag to false. Passing true skips
    /// every check, so the flag becomes false.
    /// </summary>
    protected void RecalcFindToolsFlag(bool taskComplete = false)
    {
        foreach (var taskList in activeTasks)
        {
            foreach (var task in taskList.Value)
            {
                var fdTask = task as FindToolTask;

                if (!taskComplete)
                    if ((fdTask != null) && (fdTask.reference != null))
                        if (!fdTask.complete)
                            if (!fdTask.trigger.ignoreMouse || (bool)GameState.Get(fdTask.trigger.name + "_trigger_active", false))
                            {
                                GameState.Set(name + "_is_has_find_tools", true);
                                return;
                            }
            }
        }

        GameState.Set(name + "_is_has_find_tools", false);
    }

    /// <summary>
    /// Works like RecalcFindToolsFlag but checks TriggerTasks and ignores reference objects. The
    /// key it writes is "&lt;name&gt;_is_has_triggers".
    /// </summary>
    protected void RecalcTriggersFlag(bool taskComplete = false)
    {
        foreach (var taskList in activeTasks)
        {
            foreach (var task in taskList.Value)
            {
                var trigTask = task as TriggerTask;

                if (!taskComplete)
                    if (trigTask != null)
                        if (!trigTask.complete)
                            if (!trigTask.trigger.ignoreMouse || (bool)GameState.Get(trigTask.trigger.name + "_trigger_active", false))
                            {
                                GameState.Set(name + "_is_has_triggers", true);
                                return;
                            }
            }
        }

        GameState.Set(name + "_is_has_triggers", false);
    }

    /// <summary>
    /// Recomputes both flags with full checks. OnDestroy calls it.
    /// </summary>
    public void RecalcTasksFlag()
    {
        RecalcFindToolsFlag(taskComplete: false);
        RecalcTriggersFlag(taskComplete: false);
    }

    /// <summary>
    /// Handlers run in the order they were subscribed: OnToolFound first, then clearing the
    /// trigger-active flag and recomputing, and the caller's callback last. The star is added even
    /// when the task is already complete, but only incomplete tasks go into m_activeTasks. A null
    /// trigger returns null.
    /// </summary>
    public FindToolTask AddFindToolTask(string toolName, GameElement trigger, Action<Task> callback = null)
    {
        if (trigger != null)
        {
            trigger.cursor = Cursor.Type.HandAnimated;

            var task = new FindToolTask(toolName, trigger.gameObject, trigger);
            task.onComplete += OnToolFound;
            task.onComplete += completedTask =>
            {
                GameState.Remove(trigger.name + "_trigger_active");
                RecalcFindToolsFlag(true);
            };
            if (callback != null)
            {
                task.onComplete += callback;
            }
            m_globalTask.AddSubtask(task);

            AddAttractionStar(trigger);

            if (!task.complete)
            {
                List<Task> taskList = null;
                if (m_activeTasks.ContainsKey(trigger.name))
                {
                    taskList = m_activeTasks[trigger.name];
                }
                else
                {
                    taskList = new List<Task>();
                    m_activeTasks.Add(trigger.name, taskList);
                }

                taskList.Add(task);
            }

            return task;
        }

        return null;
    }

    /// <summary>
    /// Returns null when no child has that name. If the child has no GameElement, the null trigger
    /// also leads to null.
    /// </summary>
    public FindToolTask AddFindToolTask(string toolName, string refObject, Action<Task> callback = null)
    {
        var go = this.GetChild(refObject, false);
        if (go != null)
        {
            return AddFindToolTask(toolName, go.GetComponent<GameElement>(), callback);
        }
        else
        {
            return null;
        }
    }

    public FindToolTask AddFindToolTask(string toolName, string refObject, ActiveZone proxy, Action<Task> callback)
    {
        return null;
    }

    /// <summary>
    /// The complete branch only destroys the reference object. Otherwise the tool is created or
    /// fetched, and a multi-piece tool counts one more piece (for example, with pieces 3 and
    /// piecesFound 1, the count becomes 2) and sets the task's tag in GameState. The found-tool
    /// screen then reloads the inventory and calls OnToolFoundFinish when it closes.
    /// </summary>
    public virtual void OnToolFound(Task task)
    {
        var fdTask = task as FindToolTask;

        bool taskComplete = fdTask.complete;

        if (taskComplete)
        {
            if (fdTask.reference != null)
            {
                Destroy(fdTask.reference);
                fdTask.reference = null;
            }
        }
        else
        {
            if (fdTask.reference != null)
            {
                Destroy(fdTask.reference);
                fdTask.reference = null;
            }
                      

            Tool newTool = null;

            if (!Tools.Have(fdTask.toolName))
            {
                newTool = Tools.Add(fdTask.toolName);
            }
            else
            {
                newTool = Tools.Get(fdTask.toolName);
            }

            if (newTool.pieces > 1)
            {
                ++newTool.piecesFound;
                GameState.Set(fdTask.tag, true);
            }

            ToolFoundScreen.Show(newTool,
                    (scr) =>
                    {
                        InventoryPanel.Reload();
                        OnToolFoundFinish(newTool);
                    });
        }
    }

    /// <summary>
    /// A hook that runs after the found-tool screen closes and the inventory has reloaded.
    /// </summary>
    protected virtual void OnToolFoundFinish(Tool tool)
    {
    }

    #endregion

    #region ApplyTools tasks

    /// <summary>
    /// The task's name is built from the scene name. A wrong tool goes to OnWrongTool. Unlike
    /// find-tool tasks, a star is added only while the task is incomplete. A null trigger returns
    /// null.
    /// </summary>
    public ApplyToolTask AddApplyToolTask(string toolName, GameElement trigger, Action<Task> callback, bool multiuse = false)
    {
        if (trigger != null)
        {
            var apply = new ApplyToolTask(name, toolName, trigger, multiuse);
            if (callback != null)
            {
                apply.onComplete += callback;
            }
            apply.onWrongTool += OnWrongTool;
            m_globalTask.AddSubtask(apply);

            if (!apply.complete)
            {
                List<Task> taskList = null;
                if (m_activeTasks.ContainsKey(trigger.name))
                {
                    taskList = m_activeTasks[trigger.name];
                }
                else
                {
                    taskList = new List<Task>();
                    m_activeTasks.Add(trigger.name, taskList);
                }

                taskList.Add(apply);

                AddAttractionStar(trigger);
            }

            return apply;
        }

        return null;
    }

    public ApplyToolTask AddApplyToolTask(string toolName, string triggerName, Action<Task> callback, bool multiuse = false)
    {
        return AddApplyToolTask(toolName, this.GetObject<GameElement>(triggerName, true), callback, multiuse);
    }

    /// <summary>
    /// Drops the tool before showing the tip, so the tip appears with no tool in hand.
    /// </summary>
    public virtual void OnWrongTool(ApplyToolTask task)
    {
        DropActiveTool(null);

        OnWrongToolEx(task);
    }

    /// <summary>
    /// Пробует убрать в сторону активный инструмент, если какой-то инструмент есть.
    /// </summary>
    /// <param name="obj">Тот объект который был нажат, что привело к отпусканию активного инструмента.</param>
    private void DropActiveTool(MouseResponder obj)
    {
        if (InventoryPanel.instance != null)
        {
            // Start also binds this method as every child responder's right-click handler.
            InventoryPanel.instance.DropActiveTool(true); // сбрасываем активный инструмент
        }
    }

    #endregion

    #region TriggerTask

    public TriggerTask AddTriggerTask(MouseResponder trigger, Action<Task> callback, Cursor.Type? cursor = null)
    {
        if (trigger != null)
        {
            // The task name joins the scene name, the trigger name and "_trg". For example, scene
            // "hall" with trigger "door" gives "halldoor_trg".
            var triggerTask = new TriggerTask(name + trigger.name + "_trg", trigger);
            // This handler is subscribed before the caller's callback, so the flag is cleared and
            // recomputed before that callback runs.
            triggerTask.onComplete += task =>
            {
                GameState.Remove(trigger.name + "_trigger_active");
                RecalcTriggersFlag(true);
            };

            if (callback != null)
            {
                triggerTask.onComplete += callback;
            }
            m_globalTask.AddSubtask(triggerTask);

            if (!triggerTask.complete)
            {
                List<Task> taskList = null;
                if (m_activeTasks.ContainsKey(trigger.name))
                {
                    taskList = m_activeTasks[trigger.name];
                }
                else
                {
                    taskList = new List<Task>();
                    m_activeTasks.Add(trigger.name, taskList);
                }

                taskList.Add(triggerTask);
            }

            // The cursor is changed only when one is given. Unlike the other Add*Task methods,
            // this one adds no star.
            if (cursor != null)
            {
                trigger.cursor = cursor.Value;
            }

            return triggerTask;
        }

        return null;
    }

    #endregion

    #region Composite tasks

    /// <summary>
    /// Each given task leaves the global task and joins the new composite, and the composite is
    /// then added to the global task. For example, MakeCompositeTask("x", a, b) leaves the global
    /// task holding x, which holds a and b. Calling it with no tasks returns null and changes
    /// nothing.
    /// </summary>
    public Task MakeCompositeTask(string taskName, params Task[] tasks)
    {
        if (tasks.Length < 1)
        {
            return null;
        }
        else
        {
            var composite = new Task(taskName);
            foreach (var task in tasks)
            {
                m_globalTask.RemoveSubtask(task);
                composite.AddSubtask(task);
            }
            m_globalTask.AddSubtask(composite);

            return composite;
        }
    }

    #endregion

    #region Closes apply tools

    /// <summary>
    /// A null zone is ignored, and a tool name is stored only once per zone. Stage 1 of
    /// HintCandidate hints at the zone once any listed tool is alive and all its pieces have been
    /// found.
    /// </summary>
    protected void RegisterClosesApplyTool(string toolName, MouseResponder zone)
    {
        if (zone == null)
        {
            return;
        }

        if (!m_closesApplyTools.ContainsKey(zone))
        {
            m_closesApplyTools.Add(zone, new List<string>() { toolName });
        }
        else
        {
            var tools = m_closesApplyTools[zone];
            if (!tools.Contains(toolName))
            {
                tools.Add(toolName);
            }
        }
    }

    protected void RegisterClosesApplyTool(string toolName, string zoneName)
    {
        RegisterClosesApplyTool(toolName, this.GetObject<MouseResponder>(zoneName, true));
    }

    /// <summary>
    /// The tool name is removed, but the zone keeps its entry, even if its list becomes empty. An
    /// unknown zone does nothing.
    /// </summary>
    protected void RemoveClosesApplyTool(string toolName, MouseResponder zone)
    {
        if (zone == null)
        {
            return;
        }

        List<string> tools = null;

        if (m_closesApplyTools.TryGetValue(zone, out tools))
        {
            tools.Remove(toolName);
        }
    }

    protected void RemoveClosesApplyTool(string toolName, string zoneName)
    {
        RemoveClosesApplyTool(toolName, this.GetObject<MouseResponder>(zoneName, true));
    }

    #endregion

    #region Zones for hint

    /// <summary>
    /// Registered zones become stage-1 hint candidates whenever they are clickable. Null zones and
    /// duplicates are ignored.
    /// </summary>
    protected void RegisterZoneForHint(MouseResponder zone)
    {
        if (zone == null)
        {
            return;
        }

        if (!m_zonesForHint.Contains(zone))
        {
            m_zonesForHint.Add(zone);
        }
    }

    protected void RemoveZoneForHint(MouseResponder zone)
    {
        if (zone == null)
        {
            return;
        }

        m_zonesForHint.Remove(zone);
    }

    #endregion

    /// <summary>
    /// НУ, УЖЕ,  КАКАЯ  ЖЕ КОСТЫЛИЩА!!!!!!!!!!!!!!!!!
    /// </summary>
    public bool isAllZoomsVisited
    {
        // Reflects the last HintCandidate run: it is false when that run stopped at stage 2 on an
        // unvisited zoom or minigame.
        get { return m_isAllZoomsVisited; }
    }

    #region Zoom utilites

    /// <summary>
    /// A zoom the player has never visited counts as having find-tool tasks. Once visited, the
    /// stored flag is returned, or false if the zoom never wrote one.
    /// </summary>
    public static bool IsHaveFindTools(string zoomName)
    {
        if (!GameState.Has(zoomName + "_visited"))
        {
            return true;
        }
        else
        {
            object value = GameState.Get(zoomName + "_is_has_find_tools");

            return value == null ? false : (bool)value;
        }
    }

    /// <summary>
    /// Same rule as IsHaveFindTools, using the "_is_has_triggers" flag.
    /// </summary>
    public static bool IsHaveTriggers(string zoomName)
    {
        if (!GameState.Has(zoomName + "_visited"))
        {
            return true;
        }
        else
        {
            object value = GameState.Get(zoomName + "_is_has_triggers");

            return value == null ? false : (bool)value;
        }
    }

    #endregion

    /// <summary>
    /// Returns the world position to hint at, or null. Stage 1 looks at ready apply-tool zones,
    /// closes-tool zones and registered zones, falling back to incomplete find-tool or trigger
    /// zones. Stage 2 returns null as soon as a clickable zoom or minigame is still unvisited.
    /// Stage 3 prefers hidden-object portals and ready minigames, then zooms whose flags say work
    /// remains.
    /// </summary>
    public virtual Vector2? HintCandidate()
    {
        #region UpdateFindToolsState

        m_isAllZoomsVisited = true;

        var activeZones = this.GetObjects<MouseResponder>(true);

#region  Build Zone's for hint(стадия 1)
        //////////////////////////////////////напихиваем в zonesForHint все подходящие зоны для показа подсказки

        var zonesForHint = new List<MouseResponder>();

        //Добавляем в zonesForHint все подподходщие зоны, исходя из незавершенных заданий, требующих ApplyTools
        foreach (var zone in activeZones)
        {
            // Zones that ignore the mouse are never hinted in any stage.
            if (zone.ignoreMouse)
            {
                continue;
            }

            List<Task> taskList = null;
            if (m_activeTasks.TryGetValue(zone.name, out taskList))
            {
                foreach (var task in taskList)
                {
                    if (!task.complete)
                    {
                        if (task is ApplyToolTask)
                        {
                            // Skips an apply task whose own trigger ignores the mouse, even when
                            // the zone it is listed under can be clicked.
                            if (((ApplyToolTask) task).trigger.ignoreMouse)
                            {
                                continue;
                            }
                            var tools = Tools.GetAllAlive();
                            foreach (var tool in tools)
                            {
                                if (((ApplyToolTask) task).toolName == tool.name)
                                {
                                    // A tool counts as ready when it has at most one piece or all
                                    // its pieces are found. For example, with pieces 3 it is ready
                                    // at piecesFound 3 but not at 2. One zone can be added once
                                    // per ready task, and the registered-zone loop below does not
                                    // check for duplicates either.
                                    if (tool.pieces <= 1 || tool.piecesFound >= tool.pieces)
                                    {
                                        zonesForHint.Add(zone);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        //Добавляем в zonesForHint все подходящие зоны, исходя из тех, для которых помечен котеж ApplyTool
        foreach (var appTool in m_closesApplyTools)
        {
            foreach (var tool in Tools.GetAllAlive())
            {
                if (appTool.Value.Contains(tool.name))
                {
                    if (tool.pieces <= 1 || tool.piecesFound >= tool.pieces)
                    {
                        if (!zonesForHint.Contains(appTool.Key) && !appTool.Key.ignoreMouse)
                        {
                            zonesForHint.Add(appTool.Key);
                        }
                    }

                }
            }
        }

        //Добавляем все зоны для которых было вызвано RegisterZoneForHint
        foreach (var zone in m_zonesForHint)
        {
            if (!zone.ignoreMouse)
            {
                zonesForHint.Add(zone);
            }
        }

        //Если кандидатов на подходящие зоны не было найдено, то добавляем все возможные незавершенные задания для FindTools.
        if (zonesForHint.Count == 0)
        {
            List<MouseResponder> taskZones = new List<MouseResponder>();
            foreach (var zone in activeZones)
            {
                if (zone.ignoreMouse)
                {
                    continue;
                }

                List<Task> taskList = null;
                if (m_activeTasks.TryGetValue(zone.name, out taskList))
                {
                    foreach (var task in taskList)
                    {
                        if (!task.complete)
                        {
                            if (task is FindToolTask || task is TriggerTask)
                            {
                                taskZones.Add(zone);
                                break;
                            }
                        }
                    }
                }
            }

            if (taskZones.Count != 0)
            {
                // With one candidate, it is returned directly. With more, the predicate leaves out
                // the last hinted name. For example, with candidates A and B after A was hinted, B
                // is chosen.
                if (taskZones.Count == 1)
                {
                    m_lastHintedName = taskZones[0].name;
                    return taskZones[0].transform.position;
                }
                var selectedZone = Randomizer.Select(taskZones, (zone) => zone.name != m_lastHintedName);
                m_lastHintedName = selectedZone.name;
                return selectedZone.transform.position;
            }
        }
        else
        {
            #region if zonesForHint.Count != 0
            if (zonesForHint.Count == 1)
            {
                m_lastHintedName = zonesForHint[0].name;
                return zonesForHint[0].transform.position;
            }
            var selectedZone = Randomizer.Select(zonesForHint, (zone) => zone.name != m_lastHintedName);
            m_lastHintedName = selectedZone.name;
            return selectedZone.transform.position;
            #endregion
        }



#endregion
        #region Point to Zooms (стадия 2)
        foreach (var portal in m_portals)
        {
            // A portal counts as unvisited until its target scene has set "<levelID>_visited" in
            // its own Start.
            if (!GameState.Has(portal.Key + "_visited"))
            {
                if (m_zooms.Contains(portal.Value) || m_miniGames.Contains(portal.Value))
                {
                    if (!portal.Value.ignoreMouse)
                    {
                        m_isAllZoomsVisited = false;
                        // Returns null, with no position to hint at, as soon as there is an
                        // unvisited clickable zoom or minigame. Callers can tell this case apart
                        // through isAllZoomsVisited.
                        return null;
                    }
                }
            }
        }

#endregion
        #region Point to Zones including hidden objects (стадия 3)

        var hiddenObjects = new List<ActiveZone>();
        foreach (var hiddenObject in m_hiddenObjects)
        {
            if (!hiddenObject.ignoreMouse)
            {
                hiddenObjects.Add(hiddenObject);
            }
        }
        // A minigame is added only if it has a "levelID" and MinigameScene reports that level as
        // ready to play.
        foreach (var miniGame in m_miniGames)
        {
            if (!miniGame.ignoreMouse)
            {
                object lvlid = string.Empty;
                if (miniGame.userInfo.TryGetValue("levelID", out lvlid))
                {
                    string lvlidStr = lvlid as string;

                    if (MinigameScene.GetReadyToPlayState(lvlidStr))
                    {
                        hiddenObjects.Add(miniGame);
                    }
                }


            }
        }

        if (hiddenObjects.Count == 0)
        {

#region arbitary zone selecting
            List<ActiveZone> zoomsToSelect = new List<ActiveZone>();
            List<ActiveZone> toCheck = new List<ActiveZone>(m_zooms);
            toCheck.AddRange(m_miniGames);
            foreach (var zoom in toCheck)
            {
                // The value is overwritten by TryGetValue and read only when the lookup succeeds.
                object levelID = string.Empty;
                if (zoom == null)
                {
                    LOG.Log("your manul management with m_zooms are not correctly.");
                    continue;
                }
                if (zoom.userInfo.TryGetValue("levelID", out levelID) && (!zoom.ignoreMouse))
                {
                    // An unvisited zoom always qualifies here, because both checks return true for
                    // it.
                    if (IsHaveFindTools(levelID as string) || IsHaveTriggers(levelID as string))
                    {
                        zoomsToSelect.Add(zoom);
                    }
                }
            }

            #endregion

            if (zoomsToSelect.Count != 0)
            {
                if (zoomsToSelect.Count == 1)
                {
                    m_lastHintedName = zoomsToSelect[0].name;
                    return zoomsToSelect[0].transform.position;
                }
                var selectedZone = Randomizer.Select(zoomsToSelect, (zone) => zone.name != m_lastHintedName);
                m_lastHintedName = selectedZone.name;
                return selectedZone.transform.position;
            }

            // Null here means no stage found anything to point at.
            return null;
        }
        else
        {
            if (hiddenObjects.Count == 1)
            {
                m_lastHintedName = hiddenObjects[0].name;
                return hiddenObjects[0].transform.position;
            }
            var selectedZone = Randomizer.Select(hiddenObjects, (zone) => zone.name != m_lastHintedName);
            m_lastHintedName = selectedZone.name;
            return selectedZone.transform.position;
        }

#endregion

        #endregion
    }

    /// <summary>
    /// An incomplete task's item fades out over 1 second and stops taking clicks. A completed
    /// task's item is hidden at once.
    /// </summary>
    protected void HideItemForTask(GameElement item, Task task)
    {
            if (!task.complete)
            {
                item.FadeOut(1);
                item.ignoreMouse = true;
            }
            else
            {
                item.Hide();
            }
       
    }

    /// <summary>
    /// The item is always shown and fades in only while the task is incomplete. The ignoreMouse set
    /// by HideItemForTask is not reset here.
    /// </summary>
    protected void ShowItemForTask(GameElement item, Task task)
    {
            item.Show();

            if (!task.complete)
            {
                item.FadeIn(1);
            }
       
    }

    /// <summary>
    /// Вешает на объект обработку клика, которая выводит случайный тип из списка tip.
    /// </summary>
    /// <param name="trigger">объект клика, но всех кликах на который выводится подсказка</param>
    /// <param name="tip">набор id подсказок, один из которых будет выведен</param>
    public void ShowTipOnClick(GameElement trigger, params string[] tip)
    {
        // An empty tip list throws ArgumentException. An existing tip set is replaced, and each
        // call subscribes ShowTip to the click once more.
        if (tip.Length < 1)
        {
            throw new System.ArgumentException();
        }
        else
        {
            if (trigger != null)
            {
                if (trigger.userInfo.ContainsKey("tip_info"))
                {
                    trigger.userInfo["tip_info"] = new ShowTipInfo(tip);
                }
                else
                {
                    trigger.userInfo.Add("tip_info", new ShowTipInfo(tip));
                }

                trigger.onMouseClick += ShowTip;
            }
        }
    }

    /// <summary>
    /// Only replaces tips on a trigger already set up by ShowTipOnClick. Otherwise it does nothing
    /// and adds no click handler.
    /// </summary>
    public void OverrideTip(GameElement trigger, params string[] tips)
    {
        if (tips.Length < 1)
        {
            throw new System.ArgumentException();
        }
        else
        {
            if (trigger != null)
            {
                if (trigger.userInfo.ContainsKey("tip_info"))
                {
                    trigger.userInfo["tip_info"] = new ShowTipInfo(tips);
                }
            }
        }
    }

    /// <summary>
    /// Removes one ShowTip subscription along with the stored tips. A trigger that has no tips is
    /// left unchanged.
    /// </summary>
    public void RemoveTip(GameElement trigger)
    {
        if (trigger != null)
        {
            if (trigger.userInfo.ContainsKey("tip_info"))
            {
                trigger.onMouseClick -= ShowTip;
                trigger.userInfo.Remove("tip_info");
            }
        }
    }

    public void ShowTipOnClick(string triggerName, params string[] tip)
    {
        ShowTipOnClick(this.GetObject<GameElement>(triggerName, true), tip);
    }

    public void OverrideTip(string triggerName, params string[] tips)
    {
        OverrideTip(this.GetObject<GameElement>(triggerName, true), tips);
    }

    public void RemoveTip(string triggerName)
    {
        RemoveTip(this.GetObject<GameElement>(triggerName, true));
    }

    /// <summary>
    /// Shows the next tip from the event author's stored tip set, with no check for a tool in hand.
    /// </summary>
    private void ShowTip(GameEvent gameEvent)
    {
        var tipInfo = gameEvent.author.userInfo["tip_info"] as ShowTipInfo;
        ShowTip(tipInfo.GetNext());
    }

    private void ShowTip(MouseResponder responder)
    {
        // While a tool is in hand, clicking a tip zone shows nothing, so the click is left to the
        // tool logic.
        if (InventoryPanel.instance.activeTool != null) return;

        var tipInfo = responder.userInfo["tip_info"] as ShowTipInfo;
        ShowTip(tipInfo.GetNext());
    }

    /// <summary>
    /// Public entry point for showing any tip by id, with sound and localization handled in
    /// DoShowTip.
    /// </summary>
    public void ShowTip(string tipID)
    {
        DoShowTip(tipID);
    }

    /// <summary>
    /// An empty hook that derived scenes override to act when the scene is skipped.
    /// </summary>
    public virtual void OnSkip()
    {
    }
}
