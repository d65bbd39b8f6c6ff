/*
 * Fades wind and ocean ambience in and out while flying, and sets their mix from the camera's
 * height above the ocean. Update keeps this object on the main camera and writes both volumes into
 * each source's ManagedSound every frame. ToggleFlyingSounds starts a fade coroutine that moves
 * the shared fadeVolumeFactor toward 1 or 0. While flyingSoundsEnabled is false, Update forces
 * both volumes to zero. The fading flag tells ToggleFlyingSounds whether a fade is still running.
 */
using UnityEngine;
using System.Collections;

public class FlyingSoundsControl : MonoBehaviour {

	public bool flyingSoundsEnabled;
	bool fading;

	public AudioSource windSource;
	ManagedSound windSourceManagedSound;
	public AudioSource oceanSource;
	ManagedSound oceanSourceManagedSound;

	public float toggleFadeTime = 3;

	public float currentVelocity, maxVelocity = 20, overallVolume,
	fadeVolumeFactor, velocityVolumeFactor;

	Vector3 previousPosition;

	public Transform ocean;
	public float oceanHeight, currentHeight, maxHeight = 100, heightVolumeFactor,
	windVolume;
	float _windVolume;
	public float windVolumeMin = 0.2f;
	float windVolumeRange = 0.8f;
	public float oceanVolume;
	float _oceanVolume;
	public float oceanVolumeMin = 0.1f;
	float oceanVolumeRange = 0.9f;

	// Use this for initialization
	void Start () {

		//initialize
		previousPosition = transform.position;
		if(windSource != null){windSourceManagedSound = windSource.gameObject.GetComponent<ManagedSound>();}
		if(oceanSource != null){oceanSourceManagedSound = oceanSource.gameObject.GetComponent<ManagedSound>();}
		// The ocean level is read once here, so later moves of the ocean transform do not change
		// currentHeight.
		oceanHeight = ocean.position.y;
	}
	
	// Update is called once per frame
	void Update () {

		if (flyingSoundsEnabled) {
			//position / parenting fix
			gameObject.transform.position = Camera.main.transform.position;

			//height volume
			currentHeight = transform.position.y - oceanHeight;
			// The factor is 1 at ocean level and falls to 0 at maxHeight above or below it. For
			// example, a height of 50 with maxHeight 100 gives 0.5.
			heightVolumeFactor = Mathf.Clamp01(1 - Mathf.Abs(currentHeight / maxHeight));

			//overall volume
			windVolume = (windVolumeMin + Mathf.Pow(1 - heightVolumeFactor, 1.5f) * windVolumeRange) * fadeVolumeFactor;
			oceanVolume = (oceanVolumeMin + Mathf.Pow(heightVolumeFactor, 4) * oceanVolumeRange) * fadeVolumeFactor;
			windSourceManagedSound.externalVolumeFactor = windVolume;
			oceanSourceManagedSound.externalVolumeFactor = oceanVolume;
		}
		else{
			windSourceManagedSound.externalVolumeFactor = 0;
			oceanSourceManagedSound.externalVolumeFactor = 0;
		}
	}

	public void ToggleFlyingSounds(int value){
		Debug.Log("toggleFlyingSounds");
		if(value == 0 && flyingSoundsEnabled == true){
			// StopAllCoroutines can leave fading true from the interrupted fade. It is reset here
			// so the new coroutine's fading == false check passes.
			StopAllCoroutines();
			fading = false;
			StartCoroutine(FadeOutFlyingSounds());
		}
		else if(value == 1 && (flyingSoundsEnabled == false || fading == true)){
			StopAllCoroutines();
			fading = false;
			StartCoroutine(FadeInFlyingSounds());
		}
	}

	IEnumerator FadeInFlyingSounds(){

		// Enabling happens before the fade starts, so Update mixes volumes while fadeVolumeFactor
		// climbs from its current value.
		flyingSoundsEnabled = true;
		if(fading == false){
			fading = true;
			
			float start = fadeVolumeFactor;
			float t = 0f;
			while(t <= toggleFadeTime && fading == true){
				t += Time.deltaTime;

				// The fade starts from the current factor, so a fade-in that interrupts a fade-out
				// continues from the volume already reached. The 1.5 exponent makes the change
				// slow at first.
				fadeVolumeFactor = Mathf.Lerp(start, 1, Mathf.Pow(t / toggleFadeTime, 1.5f));

				yield return 0;
			}
		}

		fading = false;
		
		yield return null;
	}

	IEnumerator FadeOutFlyingSounds(){

		if(fading == false){
			fading = true;
			
			float start = fadeVolumeFactor;
			float t = 0f;
			while(t <= toggleFadeTime && fading == true){
				t += Time.deltaTime;
				
				fadeVolumeFactor = Mathf.Lerp(start, 0, Mathf.Pow(t / toggleFadeTime, 1.5f));
				
				yield return 0;
			}
		}
		
		fading = false;
		// Disabling comes only after the fade ends, so Update keeps applying the falling factor
		// until it reaches 0.
		flyingSoundsEnabled = false;
		
		yield return null;
	}
}
