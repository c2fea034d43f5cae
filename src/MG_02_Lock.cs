/*
 * Holds a lock's barriers, its side and the count of beams it grips.
 */
using UnityEngine;

public class MG_02_Lock : MonoBehaviourEx 
{

  public GameObject LeftBarrier;
  public GameObject RightBarrier;
  public GameObject AdditionalLeftBarrier;
  public GameObject AdditionalRightBarrier;
  public int CountOfBeams;
  public bool IsLeft;
}
