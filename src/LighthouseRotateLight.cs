/*
 * Spins this object about its vertical axis each frame while on, and fades the light's _TintColor
 * alpha toward dimToValue through a HOTween tween on the alpha field.
 */
using UnityEngine;
using Holoville.HOTween;

public class LighthouseRotateLight : MonoBehaviour 
{
	public float degreesPerSecond = 30f;	// Number of degrees to rotate per second
	public bool isOn = true;
	public MeshRenderer lightRenderer;
	public float dimToValue = 0.3f;
	public float alpha = 1f;

	private Color color;
	private float lastAlpha;
	
	void Awake(){
		lightRenderer.enabled = true;
		color = lightRenderer.sharedMaterial.GetColor("_TintColor");
	}
	
	public void TurnOn(){
		isOn = true;
	}
	
	public void TurnOff(){
		isOn = false;
	}
	
	public void DimLight(int dimDuration){
		Debug.Log("DimLight: " + dimDuration);
		// The tween only changes the alpha field; Update copies it into the material.
		HOTween.To(this, dimDuration, new TweenParms().Prop("alpha", dimToValue));
	}
	
	void Update(){
		if (isOn){
			// The material is written only when alpha has changed, and only while the light is on.
			if (alpha != lastAlpha){
				color.a = alpha;
				lastAlpha = alpha;
				lightRenderer.sharedMaterial.SetColor("_TintColor", color);
			}
			transform.Rotate(Vector3.up * degreesPerSecond * Time.deltaTime);		
		}
	}
}
