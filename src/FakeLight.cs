/*
 * Holds a colour, intensity and culling mask; it has no behaviour.
 */
using UnityEngine;

public class FakeLight : MonoBehaviour {

    public float intensity;
    public Color color;

    public LayerMask cullingMask;
	
}
