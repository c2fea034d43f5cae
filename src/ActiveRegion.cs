/*
 * Makes a mesh-collider region that can duplicate itself: Clone builds a new GameObject under the
 * same parent with the same local transform, adds a fresh ActiveRegion and a MeshCollider sharing
 * this object's mesh, and CloneElement returns that copy.
 */
using UnityEngine;

public class ActiveRegion : ActiveZone {

	// Use this for initialization
	void Start () {

	}

    public override GameElement CloneElement()
    {
        return this.Clone();
    }

    public ActiveRegion Clone()
    {
        GameObject cloneGameObject = new GameObject(this.name + "(clone)");
        // The parent is set before the local values, so they are taken relative to the same parent
        // as the source.
        cloneGameObject.transform.parent = this.transform.parent;
        cloneGameObject.transform.localPosition = this.transform.localPosition;
        cloneGameObject.transform.localScale = this.transform.localScale;
        cloneGameObject.transform.localRotation = this.transform.localRotation;
        ActiveRegion clone = cloneGameObject.AddComponent<ActiveRegion>();
        MeshCollider cloneCollider = cloneGameObject.AddComponent<MeshCollider>();
        // This object must carry a MeshCollider, or GetComponent returns null and this line
        // throws.
        cloneCollider.sharedMesh = this.GetComponent<MeshCollider>().sharedMesh;

        return clone;
    }

    void OnDrawGizmos()
    {

    }
}
