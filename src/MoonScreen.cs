/*
 * While the moon is growing, advances t from 0 to 1 over lerpInSeconds and applies it to the
 * TransformLerp's move, rotation and scale, holding at 1 once reached.
 */
using UnityEngine;

public class MoonScreen : MonoBehaviour {
	public MoonGrow moon; 
	TransformLerp lerp;
	public float lerpInSeconds = 1.0f;
	float t = 1.0f;
	bool wasMoonGrowing = false;

	void Awake () {
		lerp = GetComponent<TransformLerp>();
	}

	void Update () {
		if(moon.growing) {
			if(!wasMoonGrowing) {
				t = 0;
				wasMoonGrowing = true;
			}
			t += Time.deltaTime / lerpInSeconds;
			if(t < 1.0f) {
				lerp.LerpMove(t);
				lerp.LerpRotation(t);
				lerp.LerpScale(t);
			}
			else {
				lerp.LerpMove(1.0f);
				lerp.LerpRotation(1.0f);
				lerp.LerpScale(1.0f);
			}
		}
	}
}
