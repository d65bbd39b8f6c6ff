/*
 * Drives a storm through sound intensities on a StormSoundController, rain-cone material alpha,
 * lightning flashes and fog distance. StartStorm tweens wind, rain and thunder up over
 * stormSoundTimeLength, with rain alpha following rain intensity; StormLerp sets the same values
 * directly. After StartCloseLightning, Update fires close lightning at random intervals. Once
 * foghornDriverValue reaches 1, it runs a timed transition that shortens the lightning gaps, fades
 * the storm sounds into the foghorn and closes the fog.
 */
using UnityEngine;
using Holoville.HOTween;

public class StormManager : MonoBehaviour {
	public SceneLighting sceneLighting;
	public StormSoundController stormSound;
	
	public AnimationCurve stormWindSoundCurve;
	public AnimationCurve stormRainSoundCurve;
	public AnimationCurve stormLightningSoundCurve;
	
	public float stormSoundTimeLength = 100;
	[HideInInspector]
	public float stormThunderLerp;//used by HOTween to control storm thunder sound intensity
	
	public GameObject rainCone;
	public Renderer[] rainConeRends;
	
	public bool shouldUseCloseLightning = false;
	
	float closeLightningWaitTime = 7;
	float closeLightningWaitMin = 5f;
	float closeLightningWaitMax = 16f;
	float closeLightningTimer = 0f;
	
	public float foghornDriverValue = 0; //sync with Foghorn script
	public AnimationCurve lightningFoghornCurve;	
	public float lightningFoghornTransitionLength = 15;
	float lightningFoghornTime;
	float lightningFoghornLerp;
	public bool hasFinishedFoghornTransition = false;
	
	
	// Use this for initialization
	void Start () {
		if (sceneLighting == null) {
			sceneLighting = FindObjectOfType(typeof(SceneLighting)) as SceneLighting;
		}
		
		if (stormSound == null) { //allow for editor addition
			stormSound = FindObjectOfType(typeof(StormSoundController)) as StormSoundController;
		}
		
		RenderSettings.fog = true;
	}
	
	// Update is called once per frame
	void Update () {
		if (shouldUseCloseLightning) {			
			closeLightningTimer += Time.deltaTime;
			if (closeLightningTimer >= closeLightningWaitTime) {
				// Strikes lengthen from 0.4 s to 1.2 s as the foghorn transition advances.
				float lightningLength = Mathf.Lerp(0.4f,1.2f,lightningFoghornLerp);
				CloseLightning(lightningLength);
				closeLightningTimer = 0;
				if (foghornDriverValue >= 1) { //lightning is in the foghorn section
					//make close thunder rumbles longer
					stormSound.Foghorn(lightningLength*0.5f);	
					// Both bounds move toward 7 as the transition advances: at 0 the wait is 5–16
					// s, at 0.5 it is 6–11.5 s, and at 1 it is always 7 s.
					closeLightningWaitTime = Random.Range(Mathf.Lerp(closeLightningWaitMin, 7, lightningFoghornLerp),Mathf.Lerp(closeLightningWaitMax, 7, lightningFoghornLerp));
				} else {
					closeLightningWaitTime = Random.Range(closeLightningWaitMin,closeLightningWaitMax);
				}
			}
			
			//use the foghorn lerp value here and do it each frame because the sound takes precedent over the lightning
			if (foghornDriverValue >= 1) {
				stormSound.lightningIntensity = Mathf.Lerp(1,0,lightningFoghornLerp);
				stormSound.rainIntensity = Mathf.Lerp(1,0.1f,lightningFoghornLerp);
				stormSound.windIntensity = Mathf.Lerp(1,0,lightningFoghornLerp);
				stormSound.foghornCloseness = lightningFoghornLerp;
			}
			
			// Fog follows foghornDriverValue only while its end distance is inside 0.13..0.25;
			// once it reaches 0.13, the transition below takes over.
			if ((RenderSettings.fogEndDistance <= 0.25f) && (RenderSettings.fogEndDistance > 0.13f)) {
				RenderSettings.fogEndDistance = Mathf.Lerp(0.25f,0.13f,foghornDriverValue);
			}
		}
		
		if (foghornDriverValue >= 1 && !hasFinishedFoghornTransition) {
			if (lightningFoghornTransitionLength != 0) {
				// With the default 15 s length, time grows by deltaTime/15 and reaches 1 after 15
				// s; a zero length leaves it unchanged.
				lightningFoghornTime += Time.deltaTime/lightningFoghornTransitionLength;
			}
			
			if (RenderSettings.fogEndDistance <= 0.13f) {
				RenderSettings.fogEndDistance = Mathf.Lerp(0.13f,0,lightningFoghornTime);
			}
			
			// Clamping and latching the flag ends this block for good, leaving the lerp at the
			// curve's end value.
			if (lightningFoghornTime >= 1) {	
				lightningFoghornTime = 1;
				hasFinishedFoghornTransition = true;
			}
			
			lightningFoghornLerp = lightningFoghornCurve.Evaluate(lightningFoghornTime);
		}
	}
	
	public void StartStorm () {
		//wind
		TweenParms windTParms = new TweenParms();
		// The curve is the ease itself, so wind follows its shape over stormSoundTimeLength.
		windTParms.Prop("windIntensity",1f).Ease(stormWindSoundCurve);
		HOTween.To(stormSound,stormSoundTimeLength,windTParms);
		
		//rain
		TweenParms rainTParms = new TweenParms();
		// SetRainAlpha runs on each tween update so the rain visuals track rain intensity.
		rainTParms.Prop("rainIntensity",1f).Ease(stormRainSoundCurve).OnUpdate(SetRainAlpha);
		HOTween.To(stormSound,stormSoundTimeLength,rainTParms);
		
		//lightning
		TweenParms lightningSoundTParms = new TweenParms();
		// The tween is linear; SetStormThunderSound maps it through the lightning curve on each
		// update.
		lightningSoundTParms.Prop("stormThunderLerp",1f).Ease(EaseType.Linear).OnUpdate(SetStormThunderSound);
		HOTween.To(this,stormSoundTimeLength,lightningSoundTParms);
	}
	
	public void StormLerp (float lerpValue) {
		// Mathf.Lerp(0,1,x) clamps each curve output to 0..1.
		stormSound.windIntensity = Mathf.Lerp(0,1,stormWindSoundCurve.Evaluate(lerpValue));
		stormSound.rainIntensity = Mathf.Lerp(0,1,stormRainSoundCurve.Evaluate(lerpValue));
		stormSound.lightningIntensity = Mathf.Lerp(0,1,stormLightningSoundCurve.Evaluate(lerpValue));
	}
	
	void SetStormThunderSound () {
		stormSound.lightningIntensity = stormLightningSoundCurve.Evaluate(stormThunderLerp);
	}
	
	public void SetRainAlpha () {
		SetRainAlpha(stormSound.rainIntensity);
	}
	
	public void SetRainAlpha (float newValue) {
		// The first positive alpha turns the cone on, and nothing here turns it off again.
		if (newValue > 0 && !rainCone.activeSelf) {
			rainCone.SetActive(true);
		}
		Color newRainAlpha = new Color(0,0,0,newValue);
		foreach (Renderer rain in rainConeRends) {
			// Writes the shared material, so every renderer using it changes.
			rain.sharedMaterial.SetColor("_RainAlpha",newRainAlpha);
		}
	}
	
	public void StartCloseLightning () {
		shouldUseCloseLightning = true;
		stormSound.closeLightning = true;
		// One strike comes after 1–3 s; the Update timer, starting from 0 with a 7 s wait, handles
		// the rest.
		Invoke("CloseLightning",Random.Range(1f,3f));
	}
	
	public void CloseLightning () {
		CloseLightning(0.4f);
	}
	
	void CloseLightning (float lightningLength) {	
		sceneLighting.FlashLightning(lightningLength);//comment out to be able to test the lightning sound
		// The sound gets half the flash length.
		stormSound.CloseLightning(lightningLength*0.5f);
	}
	
	void OnApplicationQuit () {
		// Resets the shared alpha to 0 on exit, since shared material edits made while playing in
		// the editor persist in the asset.
		Color newRainAlpha = new Color(0,0,0,0);
		foreach (Renderer rain in rainConeRends) {
			rain.sharedMaterial.SetColor("_RainAlpha",newRainAlpha);
		}
	}
}
