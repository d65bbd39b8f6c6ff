using System.Collections.Generic;
using UnityEngine;

// A route through node transforms; leg 0 runs from a start position to node 0, leg i from node i-1 to node i.
public class GameObjectPaths : MonoBehaviour
{
	public List<Transform> nodes = new List<Transform> ();

	// Length of leg idx as a share of the whole route (the shares sum to 1).
	public float GetNodeDistanceNormalized (int idx, Vector3 startPos)
	{
		float total = 0f, leg = 0f;
		Vector3 prev = startPos;
		for (int i = 0; i < nodes.Count; i++)
		{
			float d = Vector3.Distance (prev, nodes[i].position);
			if (i == idx)
				leg = d;
			total += d;
			prev = nodes[i].position;
		}
		return (total > 0f) ? leg / total : (nodes.Count > 0 ? 1f / nodes.Count : 0f);
	}
}
