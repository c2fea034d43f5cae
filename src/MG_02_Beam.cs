/*
 * Runs one beam that stays pinned while any holder still grips it and becomes a free physics body
 * once CountOfHolder falls to zero. When the beam's bottom edge passes below the water's touch
 * line, it plays the drop animation and sound and raises the water sprite by an amount set by its
 * size. The water line, the last water position and the last rise are static, so every beam in the
 * minigame shares them and each new drop builds on the rise before it. The minigame's Victory is
 * called when a rise ends with the water at or above WIN_BAR.
 */
using UnityEngine;

public class MG_02_Beam : MonoBehaviourEx 
{
  /// <summary>
  /// Local y the water must reach at the end of a rise for the minigame to be won.
  /// </summary>
  const float WIN_BAR = 59;

  public BeamSize Size;
  private bool mIsReleased = false;
  private bool mIsUpWater = false;
  public bool IsDeactivate;
  /// <summary>
  /// Raised and lowered by MG_02_CollideObj as lock triggers grip or let go of this beam; zero
  /// releases the beam.
  /// </summary>
  public int CountOfHolder;

  /// <summary>
  /// Only read when a rise is still in progress, and by then an earlier drop has already set it.
  /// </summary>
  private static float mLastWaterPos = -1f;

  [SerializeField]
  private Sprite _dropAnim;

  private Sprite mWater;
  private static float mWaterTouchPos;
  private Sprite mBeam;
  private static float mLastAddValue = 0f;

  // Use this for initialization
  void Start () 
  {
    mWater = Scene.CurrentScene.GetObject<Sprite>("sp_Water");
    // The touch line is the water's centre y plus half its height, so beams are tested against the
    // top of the water.
    mWaterTouchPos = mWater.transform.localPosition.y + (mWater.height / 2f);
    mBeam = gameObject.GetComponent<Sprite>();
  }
  void ActivateBeam(GameObject beam)
  {
    // Locks movement to the XY plane and rotation to the Z axis, so the falling beam stays in the
    // 2D scene.
    beam.rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
    beam.GetComponent<BoxCollider>().isTrigger = false;
    beam.rigidbody.useGravity = true;
    beam.GetComponent<ConstantForce>().enabled = true;
    // After 0.4 s the push is damped: vertical force drops to a tenth and torque is cleared, which
    // stops the spin from the first kick.
    gameObject.AddComponent<TimeBomb>().Initialize(0.4f).OnTime += delegate()
    {
      ConstantForce constantForce = beam.GetComponent<ConstantForce>();
      constantForce.force = new Vector3(constantForce.force.x, constantForce.force.y / 10, constantForce.force.z);
      constantForce.torque = new Vector3(0, 0, 0);    
      IsDeactivate = true;
    };

    // After 5 s the constant force is switched off, leaving the beam to gravity alone.
    gameObject.AddComponent<TimeBomb>().Initialize(5f).OnTime += delegate()
    {
      ConstantForce constantForce = beam.GetComponent<ConstantForce>();
      if(constantForce != null)
        constantForce.enabled = false;
    };
  }

  public override void DoUpdate (float timeDelta) 
  {
    // mIsReleased makes the release happen once, even if the holder count stays at zero on later
    // frames.
    if(!mIsReleased && CountOfHolder == 0)
    {
      mIsReleased = true;      
      ActivateBeam(gameObject);
    }

    if(mBeam == null)
      Debug.Log("Beam equl null");

    // mIsUpWater lets each beam raise the water only once.
    if (!mIsUpWater)
    {
      // Compares the beam's bottom edge, centre minus half its height, with the shared touch line.
      if (mBeam.transform.localPosition.y - mBeam.height / 2f < mWaterTouchPos)
      {
        _dropAnim.PlayAnimation(ChangeType.StartToEnd).onFinish += delegate () {
          Destroy(_dropAnim.gameObject);
        };
        transform.root.GetComponent<Screen>().PlaySoundMultiShot("02/MG/beam_drop");
        // The rise and its duration are 36 over 0.8 s for Big, 24 over 0.4 s for Normal and 12
        // over 0.2 s for Small.
        float adding = 36f;
        float time = 0.8f;
        if (Size == BeamSize.Small)
        {
          adding = 12;
          time = 0.2f;
        }
        else
        if (Size == BeamSize.Normal)
        {
          adding = 24;
          time = 0.4f;
        }

        LocalPositionChanger lp = mWater.GetComponent<LocalPositionChanger> ();
        if (lp != null)
        {
          // If a rise is still running, its unfinished part is carried over before it is
          // cancelled. Example: a Big drop while a Normal rise has covered 10 of its 24 gives 36 +
          // (24 − 10) = 50.
          adding += (mLastAddValue-(mWater.transform.localPosition.y - mLastWaterPos));
          DestroyImmediate (lp);
        }
        // Stored for the next drop, which may cut this rise short.
        mLastAddValue = adding;
        mLastWaterPos = mWater.transform.localPosition.y;

        mWater.gameObject.AddComponent<LocalPositionChanger>().Change(
          new Vector3(mWater.transform.localPosition.x, mWater.transform.localPosition.y + adding, mWater.transform.localPosition.z), 0, time, ChangeType.StartToEnd
        ).onFinish += delegate()
        {
          // Checked only once the rise finishes, against the water's final position.
          if(mWater.transform.localPosition.y >= WIN_BAR)
          {
            Minigame_02_weights mg = transform.root.GetComponent<MinigameScene>() as Minigame_02_weights;
            if(mg != null)
              mg.Victory();
          }
        };
 
        // The touch line moves at once to the top of the water's final level, so later beams are
        // tested against that level.
        mWaterTouchPos = mWater.transform.localPosition.y + adding + (mWater.height / 2f);

        mIsUpWater = true;
      }
    }
  }

  public enum BeamSize
  {
    Small,
    Normal,
    Big
  }
}
