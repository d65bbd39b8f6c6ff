/*
 * Pulses a material float between minExposure and maxExposure by feeding a time that bounces
 * between 0 and frequencyInSeconds into a sine-eased HOTween variable.
 */
using System;
using UnityEngine;
using Holoville.HOTween;

public class FlashRadiationSign : MonoBehaviour {
    public float    minExposure      = 0.3F;
    public float    maxExposure      = 3.0F;
    public String   propertyName     = "_LMExposure";
    public float    frequencyInSeconds = 2.0F;
    
    TweenVar t;
    
    void Awake() {
        t = new TweenVar(minExposure, maxExposure, 1.0F, EaseType.EaseInOutSine );
    }

	void Update () 
    {
        float value = Mathf.PingPong(Time.time, frequencyInSeconds);
        GetComponent<Renderer>().material.SetFloat(propertyName, t.Update(value));
	}
}
