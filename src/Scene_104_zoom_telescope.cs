/*
 * A zoom scene that adds no members to ZoomScene.
 */
using UnityEngine;

public class Scene_104_zoom_telescope : ZoomScene
{
	
}
