/*
 * Turns the machine handle into a four-number combination lock. Dragging tracks the pointer angle
 * around the handle. Each release is compared with the target for the current step. Four correct
 * releases in a row reveal four indicator sprites and set "13_machine_code_entered", and any wrong
 * release resets the sequence. After that flag is set, later visits hide the drag zone and leave
 * the handle at the final angle.
 */
using UnityEngine;

public class Scene_13_zoom_machine : ZoomScene
{
    [SerializeField]
    Sprite m_handle;
    [SerializeField]
    ActiveZone m_zoneUseHandle;
    [SerializeField]
    Sprite m_right2;
    [SerializeField]
    Sprite m_right4;
    [SerializeField]
    Sprite m_right5;
    [SerializeField]
    Sprite m_right7;

    public override void Awake()
    {
        base.Awake();
        m_right2.Hide();
        m_right4.Hide();
        m_right5.Hide();
        m_right7.Hide();
    }

    /// <summary>
    /// A release is accepted when the angle is strictly within 2 degrees of the target, and step
    /// must be 0 to 3. For step 1 the target is -50.5, so -49 passes (1.5 off) and -48 fails (2.5
    /// off).
    /// </summary>
    bool HandleInRightPos(float angle, int step)
    {
        float[] angles = new float[4] { 73.7f, -50.5f, 26.5f, -1.5f };
        float target = angles[step];

        return Mathf.Abs(angle - target) < 2.0f;
    }

    public override void Start()
    {
        base.Start();

        if (!GameState.Has("13_machine_code_entered"))
        {
            // The closures capture step, so progress carries across separate drags during this
            // visit.
            int step = 0;

            m_zoneUseHandle.onMouseDown = delegate(MouseResponder handle)
            {
                float angle = 0.0f;
                Vector2 handlePos = m_handle.transform.position;

                Vector2 oldCoord = Vector2.zero;

                App.TrackMouse(delegate(Vector2 mp)
                {
                    // The click sound continues only while the pointer is moving.
                    if (mp != oldCoord)
                    {
                        ContinueSound("13/click");
                        oldCoord = mp;
                    }

                    // Vector2.Angle is unsigned, from 0 to 180, measured from straight up. It is
                    // negated left of the pivot, so a pointer directly right gives 90 and directly
                    // left gives -90.
                    angle = Vector2.Angle(mp - handlePos, Vector2.up);

                    if (mp.x < handlePos.x)
                    {
                        angle = -angle;
                    }

                    m_handle.angle = angle;
                },
                delegate(Vector2 mp)
                {
                    if (HandleInRightPos(angle, step))
                    {
                        PlaySound("common/button_click");
                        step++;

                        // Indicators appear in the order 7, 2, 5, 4, one per correct step.
                        switch (step)
                        {
                            case 1: m_right7.Show(); break;
                            case 2: m_right2.Show(); break;
                            case 3: m_right5.Show(); break;
                            case 4: 
                                m_right4.Show();
                                m_zoneUseHandle.ignoreMouse = true; 
                                GameState.Set("13_machine_code_entered", true);
                                DisableAt(0.5f);
                                break;
                        }
                    }
                    else
                    {
                        step = 0;
                        m_right2.Hide(); m_right4.Hide(); m_right5.Hide(); m_right7.Hide();
                    }
                });
            };
        }
        else
        {
            m_zoneUseHandle.Hide();
            // -1.5 is the last target angle, so the handle rests where the code ended.
            m_handle.angle = -1.5f;
        }

        if (GameState.Has("12_know_numbers"))
        {
            GetObject<ActiveZone>("tip_machine").Hide();
        }

        ShowTipOnClick("tip_machine", "13_machine");
        ShowTipOnClick("tip_machine_after_scheme", "13_machine_after_scheme");

        RecalcTasksFlag();
    }

    /// <summary>
    /// When the base class has no hint, the handle is suggested, but only once the player knows the
    /// numbers and until the code is entered.
    /// </summary>
    public override Vector2? HintCandidate()
    {
        Vector2? hintCandidate = base.HintCandidate();

        if (!hintCandidate.HasValue && GameState.Has("12_know_numbers") && !GameState.Has("13_machine_code_entered"))
        {
            hintCandidate = m_zoneUseHandle.globalPos;
        }

        return hintCandidate;
    }
}
