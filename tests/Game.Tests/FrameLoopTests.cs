using UnityEngine;
using Xunit;

public class FrameLoopTests
{
	[Fact]
	public void TimersAndChangersRunWithTheFrames()
	{
		EngineHost.Reset();
		GameElement element = new GameObject("item").AddComponent<GameElement>();
		int fired = 0;
		element.AddTimer(0.5f, (t) => { fired++; });
		element.gameObject.AddComponent<LocalPositionChanger>().Change(new Vector3(100, 0, 0), 0.2f, 1f);

		Host.Wait(0.6f);
		Assert.Equal(1, fired);
		Assert.InRange(element.x, 30f, 50f);

		Host.Wait(1);
		Assert.Equal(1, fired);
		Assert.Equal(100f, element.x);
		Assert.Null(element.GetComponent<LocalPositionChanger>());
		Assert.Null(element.GetComponent<Timer>());
	}

	[Fact]
	public void ACompositionPlaysItsElementsToTheEndAndCallsOnFinish()
	{
		EngineHost.Reset();
		CompositionSequence sequence = CompositionSequence.Create();
		sequence.duration = 1;
		CompositionElement element = CompositionElement.Create("tools/dummy_item");
		element.transform.parent = sequence.transform;
		Animator animator = element.GetComponent<Animator>();
		animator.SetKey(Animator.Trace.Opacity, 0, 0f);
		animator.SetKey(Animator.Trace.Opacity, 1, 1f);
		int finished = 0;
		sequence.onFinish = (s) => { finished++; };
		sequence.Play();

		Host.Wait(0.5f);
		Assert.InRange(element.opacity, 0.4f, 0.6f);
		Assert.Equal(0, finished);

		Host.Wait(0.6f);
		Assert.Equal(1f, element.opacity);
		Assert.Equal(1, finished);
	}
}
