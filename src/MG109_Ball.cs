/*
 * Ball with a serialized type; Move asks the MG109_Ring on its parent to move it.
 */
using UnityEngine;

public class MG109_Ball : MonoBehaviourEx {
	[SerializeField]
	MG109_Gossamer.BallType m_type;

	public MG109_Gossamer.BallType Type
	{
		get{ return m_type;}
	}

	public PositionChanger Move()
	{
		return gameObject.transform.parent.GetComponent<MG109_Ring> ().MoveBall (this);
	}

}
