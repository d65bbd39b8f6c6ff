/*
 * Component holding one public Surface field, editable in the Unity inspector.
 */
using UnityEngine;

public class Ground : MonoBehaviour {
	public Surface surface;
}
