/*
 * Serializable pairing of a grid cell with a time value, editable in the Unity inspector.
 */
using UnityEngine;

[System.Serializable]
public class Frame {
	public Vector2 cell;
	public float time;
}
