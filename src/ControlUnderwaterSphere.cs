/*
 * Switches the renderer's _Amplitude shader value between two preset wave heights.
 */
using UnityEngine;

public class ControlUnderwaterSphere : MonoBehaviour 
{
	public float bigWaveAmplitude = 1f;
	public float littleWaveAmplitude = 0.3f;
	
	public void BigWaves(){
		// sharedMaterial is edited, so every renderer using this material changes too.
		GetComponent<Renderer>().sharedMaterial.SetFloat("_Amplitude", bigWaveAmplitude);
	}
	
	public void LittleWaves(){
		GetComponent<Renderer>().sharedMaterial.SetFloat("_Amplitude", littleWaveAmplitude);
	}
}
