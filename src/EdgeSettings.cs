/*
 * Holds two serialized float offsets, right and bottom, for Inspector editing.
 */
using UnityEngine;

[System.Serializable]
public class EdgeSettings { 
	[SerializeField]
	public float rightOffset;
	[SerializeField]
	public float bottomOffset;
}
