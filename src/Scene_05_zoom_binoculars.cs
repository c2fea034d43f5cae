/*
 * Binoculars zoom with a link on to the buoy zoom. Applying "07_binoculars" shows the binoculars,
 * hides the zone and sets "05_binoculars_inplace", and the fade-in and sound play only when the
 * task was not already complete.
 */
using UnityEngine;

public class Scene_05_zoom_binoculars : ZoomScene
{
    public ActiveZone m_applyBinoculars;
    public Sprite m_binoculars;

    public override void Awake()
    {
        base.Awake();

        CreateZoomLink("zone_zoom_buoy", "05_zoom_buoy");

        m_binoculars.Hide();
        ShowTipOnClick("zone_apply_binoculars", new string[] { "05_binoculars_zoom" });
    }

    public override void Start()
    {
        base.Start();

        AddApplyToolTask("07_binoculars", m_applyBinoculars, delegate(Task task)
        {
            m_binoculars.Show();
            m_applyBinoculars.Hide();

            GameState.SetIfNot("05_binoculars_inplace", true);

            if(!task.complete)
            {
                m_binoculars.FadeIn(1.0f);
                PlaySound("05/insert_binoculars");
            }
        });
    }
}
