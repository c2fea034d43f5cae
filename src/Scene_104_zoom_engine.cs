/*
 * Shows a close-up of the engine, where the screw is applied and the cube piece, the tap and
 * finally the engine are taken. ValidateLayers makes the engine takeable only once the starter,
 * fuel and screw flags are all set and the engine is not yet held. It runs in Start, after the
 * screw is first applied and whenever a zoom closes. The screwdriver rule on the cover zoom is
 * removed once the cover is open.
 */
using UnityEngine;

public class Scene_104_zoom_engine : QuestScene {

	[SerializeField] private Sprite m_layerScrew;
	[SerializeField] private Sprite m_layerCube;
	[SerializeField] private Sprite m_layerTap;
	[SerializeField] private Sprite m_layerEngineCover;
	[SerializeField] private Sprite m_layerEngine;

	[SerializeField] private ActiveZone m_zoneApplyScrew;
	[SerializeField] private ActiveZone m_zoneTakeCube;
	[SerializeField] private ActiveZone m_zoneTakeTap;
	[SerializeField] private ActiveZone m_zoneTakeEngine;
	[SerializeField] private ActiveZone m_tipEngine;

	public override void Awake()
	{
		base.Awake();

		CreateLevelLink("portal_back", "104_lightroom", Cursor.Type.MoveDown);
		CreateZoomLink("zone_zoom_cover", "104_zoom_engine_cover");
		// The cover may have been opened on an earlier visit, so the screwdriver rule follows the
		// saved flag.
		if(GameState.Has("104_engine_cover_open"))
		{
			RemoveClosesApplyTool("106_screwdriver", "zone_zoom_cover");
		}
		else
		{
			RegisterClosesApplyTool("106_screwdriver", "zone_zoom_cover");
		}
		RegisterClosesApplyTool("113_cord", "zone_zoom_cover");
		RegisterCloseTaskForCoverEngine();

		ShowTipOnClick(m_zoneApplyScrew, "104_screw_missing");
		m_layerScrew.Hide();

		m_zoneTakeEngine.Hide();

		ShowTipOnClick(m_tipEngine, "104_engine");
	}

	public override void Start()
	{
		base.Start();

		Profiles.current.journal.AddPage("story_page_104_3");

		AddApplyToolTask("111_propeller_screw", m_zoneApplyScrew,
		  delegate(Task task) {
				m_zoneApplyScrew.Hide();
				ShowItemForTask(m_layerScrew, task);
				GameState.Set("104_screw_ready", true);
				// On first apply the engine may now be ready; on a later visit the ValidateLayers
				// call at the end of Start covers this.
				if(!task.complete)
				{
					ValidateLayers();
				}
		});

		AddFindToolTask("102_cube#2", m_zoneTakeCube,
		        delegate(Task task) {
			m_zoneTakeCube.Hide();
			HideItemForTask(m_layerCube, task);
		});

		AddFindToolTask("104_tap", m_zoneTakeTap,
		        delegate(Task task) {
			m_zoneTakeTap.Hide();
			HideItemForTask(m_layerTap, task);
		});

		AddFindToolTask("104_engine", m_zoneTakeEngine,
		        delegate(Task task) {
			m_zoneTakeEngine.Hide();
			HideItemForTask(m_layerEngineCover, task);
			HideItemForTask(m_layerEngine, task);
			HideItemForTask(m_layerScrew, task);
		});

		ValidateLayers();

		RecalcTasksFlag();
	}

	private void RegisterCloseTaskForCoverEngine()
	{
		if(GameState.Has("104_plug_taked"))
		{
			RegisterClosesApplyTool("108_funnel", "zone_zoom_cover");
		}
		if(GameState.Has("104_funnel_placed"))
		{
			RegisterClosesApplyTool("105_fuel", "zone_zoom_cover");
		}
	}

	/// <summary>
	/// Progress made in a zoom that has just closed is picked up here by rechecking the cover rules
	/// and the layers.
	/// </summary>
	public override void OnZoomClose (ZoomScene zoom)
	{
		base.OnZoomClose (zoom);

		if(GameState.Has("104_engine_cover_open"))
		{
			RemoveClosesApplyTool("106_screwdriver", "zone_zoom_cover");
		}
		RegisterCloseTaskForCoverEngine();

		ValidateLayers();
	}

	private void ValidateLayers()
	{
		if(GameState.Has("104_starter_ready") &&
		   GameState.Has("104_fuel_ready") &&
		   GameState.Has("104_screw_ready") && !Tools.Have("104_engine"))
		{
			ShowTip("104_engine_ready");
			m_zoneTakeEngine.Activate();
			Profiles.current.journal.GoalsRemove("goals_113_0");
			m_tipEngine.Hide();
		}
		if(GameState.Has("104_engine_cover_open"))
		{
			m_layerEngineCover.Hide();
		}
	}
}
