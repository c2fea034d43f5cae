/*
 * Torch zoom whose flame animation replays from its own onFinish handler; taking the burning torch
 * disables the zoom.
 */
using UnityEngine;

public class Scene_103_zoom_torch : ZoomScene
{
	[SerializeField] private CompositionSequence m_animTorch;
	[SerializeField] private ActiveZone m_zoneTakeTorch;

	public override void Awake()
	{
		base.Awake();

		m_animTorch.onFinish = animTorch =>
		{
			animTorch.Play();
			animTorch.Rewind(2f);
		};
	}

	public override void Start()
	{
		base.Start();

		AddFindToolTask("103_burning_torch", m_zoneTakeTorch, task => Disable());
	}
}
