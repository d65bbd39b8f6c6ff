/*
 * Scrolls the main texture offset of this renderer's materials by velocity each frame, a per-frame
 * rather than per-second speed. Several materials are cached at Start, and a single one is fetched
 * from Renderer.material every frame.
 */
using UnityEngine;

public class AnimateUVs : MonoBehaviour {

	public Vector2 velocity;
	
	private Material[] mats = null;

	void Start(){
		if(GetComponent<Renderer>().materials.Length > 1){
			mats = GetComponent<Renderer>().materials;
		}
	}
	
	void Update () {
		if(mats != null){
			foreach(Material m in mats){
				m.mainTextureOffset += velocity;
			}
		} else {
			GetComponent<Renderer>().material.mainTextureOffset += velocity;
		}
	}
}
