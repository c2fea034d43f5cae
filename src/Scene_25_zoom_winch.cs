/*
 * Shows the winch close-up off the bridge and keeps its layers in line with GameState flags set
 * elsewhere, such as 25_wire_fixed from Scene_25_zoom_wire. Applying the rope sets 25_rope_inplace
 * and swaps the rope layers. Once 25_winch_active is present, the first zoom close plays the diver
 * movie and returns to the bridge.
 */
using UnityEngine;

public class Scene_25_zoom_winch : QuestScene
{
	[SerializeField] private Sprite m_background;
	[SerializeField] private Sprite m_layerWireTaped;
	[SerializeField] private Sprite m_layerNoRope;
	[SerializeField] private Sprite m_layerRope1;
	[SerializeField] private Sprite m_layerRope2;
	[SerializeField] private Sprite m_layerRemoteControl;
	[SerializeField] private Sprite m_layerNoButtons;
	[SerializeField] private Sprite m_scubaReadyMovie;
	[SerializeField] private ActiveZone m_zoneApplyRope;

	public override void Awake()
	{
		base.Awake();
		RegisterClosesApplyTool("31_button", "zone_zoom_button");
		RegisterClosesApplyTool("20_tape", "zone_zoom_wire");

		CreateLevelLink("portal_back", "25_bridge", Cursor.Type.MoveDown);
		CreateZoomLink("zone_zoom_wire", "25_zoom_wire");
		CreateZoomLink("zone_zoom_button", "25_zoom_button");

		m_background.PlayVideo(loop: true);
		m_layerWireTaped.Hide();
		m_layerRope1.Hide();
		m_layerRope2.Hide();
		m_layerRemoteControl.Hide();
		m_scubaReadyMovie.Hide();

		ShowTipOnClick(m_zoneApplyRope, "25_need_rope_1", "25_need_rope_2");

		Profiles.current.journal.GoalsAdd("goals_page_25_0");

		AudioSystem.StopMusic();
		AudioSystem.PlayInternoise("25/idle");
	}

	public override void Start()
	{
		base.Start();

		ValidateLayers();

		AddApplyToolTask("20_rope", m_zoneApplyRope, delegate(Task task)
		{
			// The sound plays only when task.complete is false; the flag and layer swaps run
			// either way.
			if (!task.complete)
				PlaySound("25/insert_rope");

			Profiles.current.journal.GoalsRemove("goals_page_25_0");

			GameState.Set("25_rope_inplace", true);
			m_zoneApplyRope.Hide();
			HideItemForTask(m_layerNoRope, task);
			ShowItemForTask(m_layerRope1, task);
			ShowItemForTask(m_layerRope2, task);
		});
	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);

		ValidateLayers();

		if (GameState.Has("25_winch_active") && !GameState.Has("25_scuba_ready_movie"))
		{
			GameState.Set("25_scuba_ready_movie", true);
			ShowScubaReadyMovie();
		}
	}

	private void ValidateLayers()
	{
		if (GameState.Has("25_wire_fixed"))
			m_layerWireTaped.Show();

		if (GameState.Has("25_button_inplace"))
			m_layerRemoteControl.Show();

		if (GameState.Has("25_button_inplace"))
			m_layerNoButtons.Hide();
	}

	private void ShowScubaReadyMovie()
	{
		// Timeline: at 0 s the panel and cursor hide; at 0.5 s the sound and video start and the
		// layer turns opaque; at 0.5 + 6 - 0.5 = 6 s the UI returns and the bridge loads.
		float movieDuration = 6;
		float movieStart = 0;
		float diverSplashDelay = 0.5f;

		m_scubaReadyMovie.Show();
		// Kept invisible until the video starts on the 0.5 s timer.
		m_scubaReadyMovie.opacity = 0;

		AddTimer(movieStart, delegate(Timer timer)
		{
			IngamePanel.HideDynamically();
			App.OverrideCursor(Cursor.Type.None);
		});

		AddTimer(movieStart + diverSplashDelay, delegate(Timer timer)
		{
			PlaySound("25/diver");
			m_scubaReadyMovie.PlayVideo(loop: false);
			m_scubaReadyMovie.opacity = 1;
		});

		AddTimer(movieStart + diverSplashDelay + movieDuration - 0.5f, delegate(Timer timer)
		{
			IngamePanel.ShowDynamically();
			App.OverrideCursor(null);
			App.LoadLevel("25_bridge");
		});
	}

	public override Vector2? HintCandidate()
	{
		// The base hint wins; the button zone is offered only when the base finds none.
		Vector2? pos = base.HintCandidate();

		// scuba on bridge was activated and wire was nailed => highlight button here
		if ((pos == null) && 
			GameState.Has("25_rope_attached_to_scuba") &&
			GameState.Has("25_wire_fixed") &&
			!GameState.Has("25_winch_active"))
		{
			pos = this.GetObject<ActiveZone>("zone_zoom_button").globalPos;
		}

		return pos;
	}
}
