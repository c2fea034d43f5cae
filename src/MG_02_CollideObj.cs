/*
 * Trigger attached under a lock that raises enter and exit events for any collider and counts
 * beams passing through it. Entering beams are counted only after IsActive has been set by a first
 * exit. An exit by a "GameObject" trigger lowers both the beam's and the lock's counts. When the
 * lock's count drops to zero, OnBeginDestroy fires and the lock sprite is spun and dropped out of
 * view.
 */
using UnityEngine;
using System;

public class MG_02_CollideObj : MonoBehaviourEx 
{
  /// <summary>
  /// False until the first beam leaves this trigger, so beams resting in it at start are not
  /// counted on entry.
  /// </summary>
  private bool IsActive;

  public event EventHandler OnHandleEnter;
  public event EventHandler OnHandleExit;
  public event EventHandler OnBeginDestroy;

  void OnTriggerEnter(Collider other)
  {
    if (OnHandleEnter != null)
      OnHandleEnter(this, new EventArgs());    

    if(!other.name.Contains("Beam"))
      return;

    if(transform.parent.name.Contains("Lock") && other.name.Contains("Beam"))
    {
      // Once the lock's count is zero, new beams no longer add to it, so a lock that has been let
      // go stays released.
      if(IsActive && gameObject.transform.parent.GetComponent<MG_02_Lock>().CountOfBeams <= 0)        
        return;

      if(IsActive)
      {
        // The lock and the beam are counted together, so the beam stays held while any lock counts
        // it.
        transform.parent.GetComponent<MG_02_Lock> ().CountOfBeams++;      
        other.gameObject.GetComponent<MG_02_Beam>().CountOfHolder++;
      }
    }
  }
  
  static OpacityChanger HideSprite(Sprite sp)
  {
    return sp.gameObject.AddComponent<OpacityChanger>().Change(1, 0, 0f, 0.3f, ChangeType.StartToEnd); 
  }

  void OnTriggerExit(Collider other)
  {
    if (OnHandleExit != null)
            OnHandleExit(this, new EventArgs());    

    if(!other.name.Contains("Beam"))
      return;
    
    if(name.Contains("GameObject") && transform.parent.name.Contains("Lock") && other.name.Contains("Beam"))
    {      
      other.gameObject.GetComponent<MG_02_Beam>().CountOfHolder--;      
      IsActive = true;
      MG_02_Lock lc = transform.parent.GetComponent<MG_02_Lock> ();
      // The count is lowered first, and the lock goes only when exactly zero beams remain.
      if ((--lc.CountOfBeams) == 0)
      {
        if (OnBeginDestroy != null)
          OnBeginDestroy (this, new EventArgs ());
        
        if (transform.parent.GetComponent<Sprite> () != null)
        {
          transform.root.GetComponent<Screen>().PlaySound("02/MG/removed_lock");
          
          Sprite lock1 = transform.parent.GetComponent<Sprite> ();
          MG_02_Lock mg_lock = lock1.gameObject.GetComponent<MG_02_Lock> ();
          // Left locks spin −140 degrees and right locks 140, so each falls away from its own
          // side.
          float rotate = 140;
          if (mg_lock.IsLeft)
            rotate = -140;
          
          // Moves the lock 800 units back along z, then rotates it over 1 s and slides it to y
          // −300 over 1.5 s.
          lock1.transform.localPosition -= new Vector3 (0, 0, 800);      
          
          lock1.gameObject.AddComponent<LocalRotationChanger>().Change(rotate, 0, 1f, ChangeType.StartToEnd);
          lock1.gameObject.AddComponent<LocalPositionChanger>().Change(
            new Vector3(lock1.transform.localPosition.x, -300, lock1.transform.localPosition.z), 0, 1.5f, ChangeType.StartToEnd
          );
        }
      }
    }
  }
}
