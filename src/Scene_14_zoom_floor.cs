/*
 * Plays a water idle loop. Applying the empty mug gives the mug of water once and sends another HO
 * scene to state 4. After the fill animation, it stops the loop and shows the found-tool screen.
 */
using UnityEngine;

public class Scene_14_zoom_floor : ZoomScene
{
    [SerializeField]
    ActiveZone m_zoneApplyMug;
    [SerializeField]
    CompositionSequence m_animCup;
    public override void Awake()
    {
        base.Awake();

        PlayInternoise( "14/zoom_water_idle" );

        // Stopped, hidden and rewound so the animation starts from its first frame when played.
        m_animCup.Stop();
        m_animCup.Hide();
        m_animCup.Rewind( false );

        ShowTipOnClick( "tip_water", "14_water_zoom" );
    }

    public override void Start()
    {
        base.Start();

        AddApplyToolTask( "14_empty_mug", m_zoneApplyMug, delegate(Task task)
        {
            // Everything here runs only on a fresh completion; a restored task changes nothing.
            if( !task.complete )
            {
                Tools.Add( "14_mug_of_water" );

                HOState.ProgressTo( "18_lighthouse_underground_ho", 4 );
                PlaySound( "14/collect_water" );
                m_animCup.Show();
                m_animCup.Play();
                // The zoom disables itself after the animation's duration, when onFinish also
                // runs.
                DisableAt( m_animCup.duration );
                m_animCup.onFinish = delegate
                {
                    // The loop is released and the reference cleared, so it is not used again.
                    m_internoise.WillDestroy();
                    m_internoise = null;
                    ToolFoundScreen.Show( Tools.Get( "14_mug_of_water" ), delegate( ToolFoundScreen tfs ){ InventoryPanel.Reload(); });
                };
            }
        }, false );

        RecalcTasksFlag();

    }
}
