using UnityEngine;

public partial class Minigame_02_weights
{
    /// <summary>
    /// True when the dragged lock (its "handle" child, or the lock itself without one) runs into
    /// one of its MG_02_Lock barriers; pos is then the lock's local position that just touches the
    /// barrier. A left barrier stops the lock moving left, a right one moving right.
    /// </summary>
    private bool IsCollide(out Vector3 pos)
    {
        pos = Vector3.zero;
        if (mBindSprite == null)
            return false;

        MG_02_Lock lockData = mBindSprite.GetComponent<MG_02_Lock>();
        GameObject handle = GetHandle(mBindSprite);
        Collider body = (handle != null ? handle : mBindSprite.gameObject).GetComponent<Collider>();
        if (lockData == null || body == null)
            return false;

        GameObject[] barriers = { lockData.LeftBarrier, lockData.AdditionalLeftBarrier, lockData.RightBarrier, lockData.AdditionalRightBarrier };
        for (int i = 0; i < barriers.Length; i++)
        {
            Collider barrier = barriers[i] != null ? barriers[i].GetComponent<Collider>() : null;
            if (barrier == null || !body.bounds.Intersects(barrier.bounds))
                continue;

            // The first two are left barriers.
            float shift = i < 2 ? barrier.bounds.max.x - body.bounds.min.x : barrier.bounds.min.x - body.bounds.max.x;
            Transform t = mBindSprite.transform;
            Vector3 world = t.position + new Vector3(shift, 0f, 0f);
            pos = t.parent != null ? t.parent.InverseTransformPoint(world) : world;
            return true;
        }
        return false;
    }
}
