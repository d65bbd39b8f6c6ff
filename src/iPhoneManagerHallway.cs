using System.Collections;
using UnityEngine;
#if MULTIPLATFORM
using CnControls;
#endif
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using AC;

public class iPhoneManagerHallway : MonoBehaviour {

	public HospitalHallwayDayNightCycle cycle;
	
	public Cutscene cutsceneMessage;
	
	public ManagedSound iPhoneMessage;
	public ManagedSound iPhoneAlert;
	
	public AC_Trigger triggerAlert;
	public AC_Trigger triggerParty;
	
	public float offLerp;
	
	public float onLerp = 1f;
	
	public Color offLampColor = Color.clear;
	public Color onLampColor = Color.white;
	
	public float transitionTime = 0.5f;
	
	public MeshRenderer lampRenderer;
	
	Renderer rend;
	
	public MeshRenderer[] partyRenderers;

	public GameObject wagon;

	public float pauseBeforeShowParty=4.0f;
	public bool hasMessagePlayed = false;
	
	public void Start() {
		rend = GetComponentInChildren<Renderer>();
		
		rend.sharedMaterials[1].SetFloat("_Light1Dimmer", offLerp);

		lampRenderer.sharedMaterial.SetColor("_TintColor", offLampColor);
		
		hasMessagePlayed = false;
		
		foreach(MeshRenderer mr in partyRenderers) {
			mr.enabled = false;
		}
	}

	public void TurnOn() {
		StopCoroutine("TurnOnScreen");
		
		StartCoroutine("TurnOnScreen");
	}
	
	IEnumerator TurnOnScreen() {
		
		float t = 0f;
		
		while(t < 1f) {
			t += Time.deltaTime * (1f/transitionTime);
			
			rend.sharedMaterials[1].SetFloat("_Light1Dimmer", Mathf.Lerp(offLerp, onLerp, t));
			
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
		
		if(iPhoneAlert != null) {
			iPhoneAlert.PlayAndFade(0);
		}
		Debug.Log("Play iPhone Alert Sound");
	}
	
	public void PlayMessage() {
		if(hasMessagePlayed) { return; }
		Debug.Log("PlayMessage Sound");
        for (var i =0; i < partyRenderers.Length; i++) {
			partyRenderers[i].enabled = true;
		} 

        wagon.SetActive(true);
        triggerParty.TurnOn();
		cutsceneMessage.Interact();
	}
	

	public void TurnOff() {
		StopCoroutine("TurnOffScreen");
		
		StartCoroutine("TurnOffScreen");
	}
	
	public void TurnOffLamp() {
		cycle.Night();
		triggerAlert.TurnOff();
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
			
			rend.sharedMaterials[1].SetFloat("_Light1Dimmer", Mathf.Lerp(onLerp, offLerp, t));
			
			lampRenderer.sharedMaterial.SetColor("_TintColor", Color.Lerp(onLampColor, offLampColor, t));
			
			yield return null;
		}		
		Debug.Log("Turned off iPhone Screen");
	}
}
