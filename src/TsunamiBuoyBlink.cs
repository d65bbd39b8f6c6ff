/*
 * Blinks a light by easing the shared material's _LightMapLerp between 0 and 1 every frame, driven
 * by game time ping-ponged back and forth.
 */
using UnityEngine;
using Holoville.HOTween;
public class TsunamiBuoyBlink : MonoBehaviour {

	Material lightMat;
	TweenVar t;
	float frequencyInSeconds = 1f;
	void Awake(){
		// This is sharedMaterial, so every renderer using this material blinks together.
		lightMat = GetComponent<Renderer>().sharedMaterial;
		t = new TweenVar(0f, 1f, 1f, EaseType.EaseInOutSine);
	}
	// Update is called once per frame
	void Update () {
		// 0 is when material is full on, 1 is when material is off, ping pongs back and forth for blink
		lightMat.SetFloat("_LightMapLerp", t.Update( Mathf.PingPong(Time.time, frequencyInSeconds) ));
	}
}
