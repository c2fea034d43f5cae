/*
 * A zoom holding one findable item, 18_ship; the scene disables itself as soon as that tool is
 * found.
 */
using UnityEngine;

public class Scene_18_zoom_stash : ZoomScene
{
    [SerializeField] private Sprite m_ship;
	
	// Use this for initialization
	public override void Start()
    {
        base.Start();

        AddFindToolTask("18_ship", m_ship);

        RecalcTasksFlag();
	}
	
	public override void OnToolFound(Task task)
    {
		base.OnToolFound(task);
        Disable();
	}

}
