/*
 * Offers two tool pickups, the tape and a puzzle block, each of which hides its own zone and
 * sprite. The zoom disables itself only after both have been obtained.
 */
using UnityEngine;

public class Scene_20_zoom_barrel : ZoomScene
{
	[SerializeField]
	private ActiveZone	m_zoneTakeTape;
	
	[SerializeField]
	private Sprite		m_tape;
	
	[SerializeField]
	private ActiveZone	m_zoneTakePuzzle;
	
	[SerializeField]
	private Sprite m_puzzleBlock;
	/// <summary>
	/// This flag is set either by the block's own task callback or in OnToolFound when a found tool
	/// is named "23_puzzle_block".
	/// </summary>
	private bool m_puzzleBlockFound;
	
	public override void Awake()
	{
		base.Awake();
	}
	
	public override void Start()
	{
		base.Start();
		
		// Срезать изоленту
		AddFindToolTask("20_tape", m_zoneTakeTape, (task)=> {
			m_zoneTakeTape.Hide();
			m_tape.Hide();
		});
		
		AddFindToolTask("23_puzzle_block#1", m_zoneTakePuzzle, (task) => {
				 m_zoneTakePuzzle.Hide();
				 m_puzzleBlock.Hide();
				 m_puzzleBlockFound = true;
			 });
		
		// Контроль перехода заданий
		RecalcTasksFlag();
	}

	public override void OnToolFound(Task task)
	{
		base.OnToolFound(task);
		
		if (!m_puzzleBlockFound && (task as FindToolTask).toolName == "23_puzzle_block")
		{
			m_puzzleBlockFound = true;
		}

		// If only one of the two items is obtained, the zoom stays enabled.
		if (Tools.Have("20_tape") && m_puzzleBlockFound)
		{
			Disable();
		}
	}
}
