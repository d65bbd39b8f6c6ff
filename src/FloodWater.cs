/*
 * Raises and lowers a water surface and scales the first two waves of its dynamic water component
 * with the rise. A HOTween tween drives the public currentLevel field, and Update copies it to the
 * object's y and maps it to floodLerp, 0 at startLevel and 1 at endLevel. Raising fades the
 * waterfall in before tweening up; lowering tweens down and then hides the waterfall.
 */
using UnityEngine;
using System.Collections;

using Holoville.HOTween;

using IxdaRen.DynamicWaterSystem;

public class FloodWater : MonoBehaviour {

    Transform myTransform;

    public GameObject jalmera;
    public GameObject waterFall;

    public float startLevel = -0.05f;
    public float endLevel = 0.89f;
    public float currentLevel;
    public float floodSpeed = 0.1f;
    public float raiseDelayTime = 7.5f;
    public float waterRaiseTime = 50f;
    public AnimationCurve waterRaiseCurve;

    DynamicWaterSolverAdvancedAmbient waveScript;

    float wave0Amp;
    float wave1Amp;
    public float floodLerp;
    float lastFloodLerp;

    bool waterRaised = false;

	// Use this for initialization
	void Start () {
        myTransform = transform;
        Reset();

        //grab wave amplitude information
        waveScript = GetComponent<DynamicWaterSolverAdvancedAmbient>();
        // Captured as the full amplitudes; Update scales them by floodLerp, so a level of 0.42
        // gives floodLerp 0.5 and half amplitude.
        wave0Amp = waveScript.Waves[0].Amplitude;
        wave1Amp = waveScript.Waves[1].Amplitude;
	}

    public void Reset() {
        currentLevel = startLevel;
        waterRaised = false;
        myTransform.position = new Vector3(myTransform.position.x, currentLevel, myTransform.position.z);
        lastFloodLerp = floodLerp;
    }

    void Update() {

        floodLerp = Mathf.InverseLerp(startLevel, endLevel, currentLevel);

        //apply level change, if we have one
        if (myTransform.position.y != currentLevel) {
            myTransform.position = new Vector3(myTransform.position.x, currentLevel, myTransform.position.z);
        }


        //only change the wave amplitude if the waves are showing
        if (floodLerp != lastFloodLerp) {
            waveScript.Waves[0].Amplitude = Mathf.Lerp(0, wave0Amp, floodLerp);
            waveScript.Waves[1].Amplitude = Mathf.Lerp(0, wave1Amp, floodLerp);
        }
        lastFloodLerp = floodLerp;
    }


    public void RaiseWater() {
        if (!waterRaised) {
            // Coroutines started by name can only be stopped by name. waterRaised stays false
            // until the waterfall wait ends, so a repeat call before then restarts the raise.
            StopCoroutine("DoRaiseWater");
            StopCoroutine("DoLowerWater");
            StartCoroutine("DoRaiseWater");
        }
    }

    IEnumerator DoRaiseWater() {
        waterFall.SetActive(true);
        waterFall.SendMessage("FadeIn");
        yield return new WaitForSeconds(waterFall.GetComponent<WaterfallFadeIn>().waterfallFadeTime);

        currentLevel = startLevel;
        waterRaised = true;
        HOTween.Kill("FloodWater");
        // Prop tweens the field by its name, so renaming currentLevel breaks the tween; the shared
        // id lets Kill stop any earlier raise or lower first.
        TweenParms waterParms = new TweenParms().Prop("currentLevel", endLevel).Id("FloodWater").Delay(raiseDelayTime).Ease(waterRaiseCurve);
        HOTween.To(this, waterRaiseTime, waterParms);
    }

    public void ShouldHideJalmera() {
        if (waterRaised) {
            //hide jalmera
            if (jalmera.activeSelf) {
                jalmera.SetActive(false);
            }
        }
    }

    IEnumerator DoLowerWater() {
        waterRaised = false;
        HOTween.Kill("FloodWater");
        TweenParms waterParms = new TweenParms().Prop("currentLevel", startLevel).Id("FloodWater").Ease(EaseType.EaseInOutCubic);
        HOTween.To(this, 5f, waterParms);
        waterFall.SendMessage("FadeOut");
        yield return new WaitForSeconds(5f);
        waterFall.SetActive(false);
    }

    /// <summary>
    /// As an iterator it does nothing unless run with StartCoroutine; the new level reaches the
    /// transform in a following Update.
    /// </summary>
    public IEnumerator SetFloodLevelToEndLevel() {
        yield return new WaitForEndOfFrame();
        waterRaised = true;
        currentLevel = endLevel;
    }
}
