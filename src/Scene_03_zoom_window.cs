/*
 * Breaks the window with three stone throws; each throw destroys the current glass sprite and
 * shows the next. The last throw saves 03_glass_broken, moves the boat street hidden-object scene
 * to state 1 and closes the zoom after half a second.
 */
using UnityEngine;

public class Scene_03_zoom_window : ZoomScene
{
	public Sprite m_glass1;
	public Sprite m_glass2;
	public Sprite m_glass3;
	public Sprite m_glass4;

	public override void Awake()
	{
		base.Awake();

		m_glass2.Hide();
		m_glass3.Hide();
		m_glass4.Hide();

		// No task assigned, just tip
		ShowTipOnClick("glass_1", "03_glass_zoom", "03_sign");
	}

	public override void Start()
	{
		base.Start();

		AddApplyToolTask("01_stone", m_glass1, task => {
			if (!task.complete) PlaySound("03/rock_glass");
			Destroy(m_glass1.gameObject);
			m_glass2.Show();
		}, true);

		AddApplyToolTask("01_stone", m_glass2, task => {
			if (!task.complete) PlaySound("03/rock_glass");
			Destroy(m_glass2.gameObject);
			m_glass3.Show();
		}, true);

		AddApplyToolTask("01_stone", m_glass3, task => {
			if (!task.complete) PlaySound("03/drop_glass_rock");
			Destroy(m_glass3.gameObject);
			m_glass4.Show();
			GameState.Set("03_glass_broken", true);
			HOState.ProgressTo("03_boat_street_ho", 1);
			DisableAt(0.5f);
		}, false);
	}
}
