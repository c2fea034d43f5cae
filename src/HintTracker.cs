/*
 * Animates IngamePanel.instance.hintTarget as a ChangeKey of Vector2, interpolating linearly. The
 * Change overloads start the animation and return this so calls can be chained.
 */
using UnityEngine;

public class HintTracker : ChangeKey<Vector2>
{
	protected override Vector2 Value
	{
		get
		{
			return IngamePanel.instance.hintTarget;
		}
		set
		{
			IngamePanel.instance.hintTarget = value;
		}
	}
	
	protected override Vector2 Interpolate( Vector2 v0, Vector2 v1, float amount )
    {
        return Vector2.Lerp(v0, v1, amount);
    }
	
	protected override ChangeKey<Vector2> GetPreviousKey()
	{
		return gameObject.GetComponent<HintTracker>();
	}
	
	public HintTracker Change( Vector2 from, Vector2 to, float wait, float time, ChangeType type )
    {
        Initialize(from, to, wait, time, type);
        return this;
    }
	
	public HintTracker Change( Vector2 to, float wait, float time, ChangeType type )
    {
        // Starts from the current hint target instead of a given start value.
        Initialize(Value, to, wait, time, type);
        return this;
    }

    public HintTracker Change(System.Collections.Generic.List<Vector2> keyValues, float wait, float time, ChangeType type)
    {
        Initialize(keyValues, wait, time, type);
        return this;
    }
}
