/*
 * Scrolls the rain texture by velocity every frame. After TurnOn or TurnOff, it fades the shader's
 * _RainAlpha between 0 and 1 over fadeInSeconds.
 */
using UnityEngine;

public class AnimateRain : MonoBehaviour {

	public Vector2 velocity;

	private Material[] mats = null;

	private float t = 0f;
	public float fadeInSeconds = 3f;
	private float targetAlpha = 0f;
	private float fromAlpha = 0f;

	void Start(){
		// The material array is cached only when there are several materials. A single material is
		// reached through Renderer.material each frame.
		if(GetComponent<Renderer>().materials.Length > 1){
			mats = GetComponent<Renderer>().materials;
		}
	}

	public void TurnOn(){
		t = 0f;
		fromAlpha = 0f;
		targetAlpha = 1f;
	}

	public void TurnOff(){
		t = 0f;
		fromAlpha = 1f;
		targetAlpha = 0f;
	}

	void Update () {
		// The divisor is kept at 0.1 or more. Mathf.Lerp clamps t, so once t passes 1 the target
		// alpha holds: with 3 seconds at 60 fps, alpha moves about 0.0056 per frame.
		t += Time.deltaTime / Mathf.Max(fadeInSeconds, 0.1f);

		if(mats != null){
			foreach(Material m in mats){
				// Velocity is applied per frame, not per second, so scroll speed follows the frame
				// rate.
				m.mainTextureOffset += velocity;
				m.SetColor("_RainAlpha",new Color(0,0,0,Mathf.Lerp(fromAlpha, targetAlpha, t)));
			}
		} else {
			GetComponent<Renderer>().material.mainTextureOffset += velocity;
			GetComponent<Renderer>().material.SetColor("_RainAlpha",new Color(0,0,0,Mathf.Lerp(fromAlpha, targetAlpha, t)));
		}
	}
}
