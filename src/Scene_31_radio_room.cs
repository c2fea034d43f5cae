/*
 * Sets up the radio room: links back, to the vertex minigame and to two zooms, plus a first-visit
 * tip. Start shows either the broken remote animation or a ready remote, depending on the
 * minigame's completion flag; the ready remote is then collected through a find-tool task. The
 * radio's open and lamp layers are recomputed at start and after any zoom closes, so changes made
 * in a zoom show here.
 */
using UnityEngine;

// Radio room
public class Scene_31_radio_room : QuestScene
{
	[SerializeField] private CompositionSequence m_animRemoteControlBroken;
	[SerializeField] private Sprite m_remoteControlReady;
	[SerializeField] private Sprite m_layerRadioOpen;
	[SerializeField] private Sprite m_layerRadioLamp;

	[SerializeField] private ActiveZone m_portalMG;
	[SerializeField] private ActiveZone m_zoneTakeRemoteControl;

	public override void Awake()
	{
		base.Awake();

		CreateLevelLink("portal_back", "13_captain_room", Cursor.Type.MoveDown);
		CreateLevelLink(m_portalMG, "31_mg_vertex", Cursor.Type.Zoom);
		CreateZoomLink("zone_zoom_radio", "31_zoom_radio");
		CreateZoomLink("zone_zoom_note", "31_zoom_note");
		RegisterClosesApplyTool("24_screwdriver", "zone_zoom_radio");

		m_remoteControlReady.Hide();
		m_layerRadioOpen.Hide();
		m_layerRadioLamp.Hide();

		AddAttractionStar(m_portalMG);
		AudioSystem.ContinueMusic();
		// The tip appears one second after entering, only while the visited flag is unset.
		if (!GameState.Has(name + "_visited"))
		{
			AddTimer(1, t =>
			{
				ShowTip("31_first_in");
			});
		}
	}

	public override void Start()
	{
		base.Start();

		AudioSystem.PlayInternoise("31/interNoise");

		if (GameState.Has("31_mg_vertex_complete"))
		{
			m_animRemoteControlBroken.Stop();
			m_animRemoteControlBroken.Hide();
			m_remoteControlReady.Show();

			m_portalMG.Hide();
		}
		else
		{
			// Before the minigame is solved, the take-remote zone is hidden, so the remote can
			// only be collected afterwards.
			m_zoneTakeRemoteControl.Hide();
		}

		AddFindToolTask("31_button", m_zoneTakeRemoteControl, task =>
		{
			m_zoneTakeRemoteControl.Hide();
			HideItemForTask(m_remoteControlReady, task);
		});

		ValidateRadioLayers();
	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);

		ValidateRadioLayers();
	}

	private void ValidateRadioLayers()
	{
		// Order matters: the lamp layer is shown with the open radio, then hidden again once the
		// lamp is among the tools.
		if (GameState.Has("31_unscrew_radio"))
		{
			m_layerRadioOpen.Show();
			m_layerRadioLamp.Show();
		}

		if (Tools.Have("31_lamp"))
		{
			m_layerRadioLamp.Hide();
		}
	}
}
