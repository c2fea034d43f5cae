/*
 * Sets up the lighthouse underground room: level, zoom, minigame and hidden-object links, an idle
 * rat animation replayed after random delays, and state restored from GameState flags. Completing
 * the dice minigame opens the safe and the stash zoom. Hitting the chain enables taking a note,
 * which goes to the journal. Closing the hasp zoom after the door flag is set fades out the closed
 * door, and the ship layer is removed once the ship tool is held.
 */
using UnityEngine;

public class Scene_18_lighthouse_underground : QuestScene
{
	#region Inspector Variables

	[SerializeField] private Sprite m_layerDoorClosed;
	[SerializeField] private ActiveZone m_portalMG;
	[SerializeField] private ActiveZone m_zoneZoomStash;
	[SerializeField] private HOPortal m_portalHO;
	[SerializeField] private CompositionSequence m_ratRunAnim;
	[SerializeField] private CompositionSequence m_doorOpenGlow;
	[SerializeField] private CompositionSequence m_doorClosedGlow;
	[SerializeField] private CompositionSequence m_safeOpenAnim;
	[SerializeField] private CompositionSequence m_animChain;
	[SerializeField] private ActiveZone m_zoneHitChain;
	[SerializeField] private Sprite m_layerShip;
	[SerializeField] private Sprite m_layerNote;
	[SerializeField] private Sprite m_layerNoteBig;
	[SerializeField] private ActiveZone m_zoneTakeNote;

	#endregion
	
	#region Unity Meassages

	/// <summary>
	/// Tracks whether the closed door still shows, so the opening sequence in OnZoomClose runs only
	/// once.
	/// </summary>
	bool m_layerDoorClosedVisible = true;

	public override void Awake()
	{
		base.Awake();
		RegisterClosesApplyTool("14_mug_of_water", "zone_zoom_stove");
		RegisterClosesApplyTool("18_stove_handle", "zone_zoom_stove");
		RegisterClosesApplyTool("18_bolt", "zone_zoom_hasp");
		RegisterClosesApplyTool("10_dice", m_portalMG);
		HOState.ProgressTo("18_lighthouse_underground_ho", 1);
		CreateLevelLink("portal_back", "17_living_room", Cursor.Type.MoveDown);
		CreateLevelLink("portal_forward", "19_room_underground", Cursor.Type.MoveUp);
		CreateMGLink(m_portalMG, "18_mg_dice");
		CreateZoomLink("zone_zoom_hasp", "18_zoom_hasp");
		CreateZoomLink("zone_zoom_stove", "18_zoom_stove");
		CreateZoomLink(m_zoneZoomStash, "18_zoom_stash");
		CreateHOLink(m_portalHO, "18_lighthouse_underground_ho");
		m_zoneZoomStash.Hide();
		m_safeOpenAnim.Stop();
		m_safeOpenAnim.Rewind(false);
		m_ratRunAnim.Stop();
		// Each finished run schedules the next one 4.5 to 9 seconds later, and the direct call
		// below starts the first run.
		m_ratRunAnim.onFinish += RestartManualCycledAnim;
		RestartManualCycledAnim(m_ratRunAnim);
		m_animChain.Stop();
		m_zoneTakeNote.Hide();
		AudioSystem.ContinueMusic();
	}

	public override void Start()
	{
		base.Start();
		m_portalHO.ShowIfNeeded();
		if (GameState.Has("18_door_open"))
		{
			m_layerDoorClosed.Hide();
			m_layerDoorClosedVisible = false;
			m_doorClosedGlow.Stop();
			m_doorClosedGlow.Hide();
		}
		else
		{
			m_doorOpenGlow.Stop();
			m_doorOpenGlow.Hide();
		}

		if (GameState.Has("18_mg_dice_complete"))
		{
			m_portalMG.Hide();
			m_zoneZoomStash.Show();
			// The safe animation plays once, one second after entering. "18_safe_anim" makes later
			// visits rewind it instead.
			if (GameState.Has("18_safe_anim"))
			{
				m_safeOpenAnim.Rewind(true);
			}
			else
			{
				AddTimer(1.0f, (timer) =>
				{
					PlaySound("18/open_safe");
					m_safeOpenAnim.Play();
					GameState.Set("18_safe_anim", true);
				});
			}
		}
		
		AddTriggerTask(m_zoneHitChain, (task) =>
		{
			m_zoneHitChain.Hide();
			if (!task.complete)
			{
				PlaySound("18/chain");
				m_animChain.Play();
				// On first play the note can only be taken after the chain animation finishes. On
				// replay it is enabled at once.
				m_animChain.onFinish = (seq) =>
				{
					m_zoneTakeNote.Activate();
				};
			}
			else
			{
				m_animChain.Rewind(true);
				m_zoneTakeNote.Activate();
			}
		});
		
		AddTriggerTask(m_zoneTakeNote, (task) =>
		{
			m_zoneTakeNote.Hide();
			// The small note layer is destroyed in both branches. Only the first completion shows
			// the big card and flies it to the journal.
			Object.Destroy(m_layerNote.gameObject);
			if (!task.complete)
			{
					ShowPostCard(m_layerNoteBig, ()=>
				{
					FlyToDiary(m_layerNoteBig, "story_page_29_Note");
				});
			}
			else
			{
				Profiles.current.journal.AddPage("story_page_29_Note");
			}
		});
		
		HideShipIfNeeded();
	}

	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		HideShipIfNeeded();
		if (zoom.name == "18_zoom_hasp" && GameState.Has("18_door_open") && m_layerDoorClosedVisible)
		{
			m_layerDoorClosedVisible = false;
			// The door fades out half a second after the zoom closes, and the glow sprites switch
			// from closed to open at the same moment.
			AddTimer(0.5f, (timer) =>
			{
				m_layerDoorClosed.FadeOut(1.0f);
				PlaySound("18/open_door");
				m_doorClosedGlow.Stop();
				m_doorClosedGlow.Hide();
				m_doorOpenGlow.Show();
				m_doorOpenGlow.Play();
				
			});
			AddTimer(0.75f, (timer) =>
			{
				m_layerDoorClosed.Hide();
			});
		}
	}

	#endregion

	#region Private Methods

	private void RestartManualCycledAnim(CompositionSequence seq)
	{
		seq.PlayAt(Randomizer.Float(4.5f, 9.0f));
	}

	private void HideShipIfNeeded()
	{
		if (Tools.Have("18_ship") && m_layerShip)
		{
			Object.Destroy(m_layerShip.gameObject);
			// Clearing the field makes later calls skip, since the Unity null check then fails.
			m_layerShip = null;
		}
	}
	
	#endregion


}
