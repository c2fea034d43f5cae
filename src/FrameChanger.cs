using UnityEngine;

/// <summary>
/// Steps a Sprite through its frames; each frame is shown for the same share of the time.
/// </summary>
public class FrameChanger : ChangeKey<int>
{
	override protected int Value
	{
		get { return GetComponent<Sprite>().frame; }
		set { GetComponent<Sprite>().frame = value; }
	}

	override protected int Interpolate(int v0, int v1, float amount)
	{
		int step = v1 >= v0 ? 1 : -1;
		int frame = v0 + (int)((v1 - v0 + step) * amount);
		return Mathf.Clamp(frame, Mathf.Min(v0, v1), Mathf.Max(v0, v1));
	}

	override protected ChangeKey<int> GetPreviousKey()
	{
		return GetComponent<FrameChanger>();
	}

	public FrameChanger Change(int from, int to, float wait, float time, ChangeType type)
	{
		Initialize(from, to, wait, time, type);
		return this;
	}
}
