/*
 * Clicking the object's collider flips isActive and swaps its renderer between onMat and offMat.
 */
using UnityEngine;

public class RadiationSample : MonoBehaviour {
	
	public bool isActive = false;
	public Material onMat, offMat;
	
	void Start() {
		SetMaterial();
	}
	
	void OnMouseDown() {
		isActive = !isActive;
		
		SetMaterial();
	}
	
	void SetMaterial() {
		if(isActive) {
			GetComponent<Renderer>().material = onMat;
		} else {
			GetComponent<Renderer>().material = offMat;
		}
	}
	
}
