using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
#if MULTIPLATFORM
using CnControls;
#endif

public class iPhoneManager : MonoBehaviour {
	
	public ManagedSound iPhoneMessage;
	public ManagedSound iPhoneAlert;
	public Material iPhoneMaterial;
	
	public Color offLerpColor = Color.black;
	public Color onLerpColor = Color.white;
	public float transitionTime = 0.5f;
	
	public Color offLampColor = Color.clear;
	public Color onLampColor = Color.white;
	
	public MeshRenderer lampRenderer;
	
	Renderer rend;
	
	bool messagePlayed = false;
	
	public void Start() {
		rend = GetComponentInChildren<Renderer>();
		
		rend.sharedMaterials[1].SetColor("_Light1Color", offLerpColor);

		lampRenderer.sharedMaterial.SetColor("_TintColor", offLampColor);
		
		messagePlayed = false;
	}

	public void TurnOn() {
		StopCoroutine("TurnOnScreen");
		
		StartCoroutine("TurnOnScreen");
	}
	
	IEnumerator TurnOnScreen() {
		
		float t = 0f;
		
		while(t < 1f) {
			t += Time.deltaTime * (1f/transitionTime);
			
			rend.sharedMaterials[1].SetColor("_Light1Color", Color.Lerp(offLerpColor, onLerpColor, t));
			
			lampRenderer.sharedMaterial.SetColor("_TintColor", Color.Lerp(offLampColor, onLampColor, t));
			
			yield return null;
		}
		
		// Turn on glow
		HOTween.To(
			lampRenderer.sharedMaterial, 
			1,
			new TweenParms()
				.Prop("color", new PlugSetColor(onLampColor * 0.7f).Property("_TintColor"))
				.Loops(-1, LoopType.Yoyo)
				.Id("IPhoneGlow")
		);

		while (!messagePlayed) {
			if(iPhoneAlert != null && !messagePlayed && Vector3.Distance(AC.KickStarter.sysazaFPS.transform.position,transform.position) < (8f)) {
				
				iPhoneAlert.PlayAndFade(0);
				yield return new WaitForSeconds(10f);
				Debug.Log("Play iPhone Alert Sound");
				
			}
			
			if(!messagePlayed)	
				yield return new WaitForSeconds(10f);
			else
				yield return null;
		}
	}
	
	public void PlayMessage() {
		if(iPhoneMessage != null) {
			iPhoneMessage.PlayAndFade(0);
		}
		Debug.Log("PlayMessage Sound");
		messagePlayed = true;
		
		TurnOffLamp();
	}
	

	public void TurnOff() {
		StopCoroutine("TurnOffScreen");
		
		StartCoroutine("TurnOffScreen");
	}
	
	public void TurnOffLamp() {
		messagePlayed = true;
		
		StopCoroutine("DoTurnOffLamp");
		
		StartCoroutine("DoTurnOffLamp");
	}
	
	IEnumerator DoTurnOffLamp() {
		
		float t = 0f;
		
		HOTween.Kill("IPhoneGlow");
		
		while(t < 1f) {
			t += Time.deltaTime * (1f/transitionTime);
			
			lampRenderer.sharedMaterial.SetColor("_TintColor", Color.Lerp(onLampColor, offLampColor, t));
			
			yield return null;
		}
		
		Debug.Log("Turned off iPhone Lamp");
	}
	
	
	IEnumerator TurnOffScreen() {
		
		float t = 0f;
		
		HOTween.Kill("IPhoneGlow");
		
		while(t < 1f) {
			t += Time.deltaTime * (1f/transitionTime);
			
			rend.sharedMaterials[1].SetColor("_Light1Color", Color.Lerp(onLerpColor, offLerpColor, t));
			
			lampRenderer.sharedMaterial.SetColor("_TintColor", Color.Lerp(onLampColor, offLampColor, t));
			
			yield return null;
		}		
		Debug.Log("Turned off iPhone Screen");
	}
}
