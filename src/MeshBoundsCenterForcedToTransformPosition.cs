/*
 * Each frame fits an optional cube to the skinned renderer's world bounds, then forces the
 * renderer's local bounds to a box of extents 1 centered on this transform's local position.
 */
using UnityEngine;

public class MeshBoundsCenterForcedToTransformPosition : MonoBehaviour {
	SkinnedMeshRenderer r;
	Bounds b;
	public Transform cube;
	// Use this for initialization
	void Start () {
		r = GetComponent<SkinnedMeshRenderer>();
	}
	
	// Update is called once per frame
	void Update () {
		if (r != null) {
			if (cube != null) {
				cube.localScale = r.bounds.extents;
				cube.localPosition = r.bounds.center;
			}
			b = r.localBounds;
			b.center = transform.localPosition;
			b.extents = Vector3.one * 1f;
			r.localBounds = b;
		}
	}
}
