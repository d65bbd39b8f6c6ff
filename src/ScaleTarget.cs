/*
 * Holds transforms with a target scale and a restore scale, both defaulting to one.
 */
using UnityEngine;

[System.Serializable]
public class ScaleTarget
{	
	public Transform[] targets;
	public Vector3 scaleTo = Vector3.one;
	public Vector3 scaleRestore = Vector3.one;	
	
	public ScaleTarget(){}
}
