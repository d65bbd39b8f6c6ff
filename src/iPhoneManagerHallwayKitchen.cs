/*
 * Fades a phone's screen and lamp glow on and off with coroutines, then keeps the lamp pulsing
 * with a looping tween until a fade-out kills it by id. All changes go through shared materials,
 * so every renderer using them changes too.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Plugins.Core;
using Holoville.HOTween.Plugins;

public class iPhoneManagerHallwayKitchen : MonoBehaviour {
	
	public HospitalHallwayDayNightCycle cycle;
	public AC.Cutscene cutsceneMessage;
	public ManagedSound iPhoneMessage;
	public ManagedSound iPhoneAlert;
	public AC.AC_Trigger triggerAlert;
	public float offLerp;
	public MeshRenderer lampRenderer;
	Renderer rend;
	public float onLerp = 1f;
	public Color offLampColor = Color.clear;
	public Color onLampColor = Color.white;
	public float transitionTime = 0.5f;
	public bool hasMessagePlayed = false;
	
	public void Start()
	{
		rend = GetComponentInChildren<Renderer>();
		// Needs at least two materials on the child renderer.
		rend.sharedMaterials[1].SetFloat("_Light1Dimmer", offLerp);
		lampRenderer.sharedMaterial.SetColor("_TintColor", offLampColor);
		hasMessagePlayed = false;
	}
	
	public void TurnOn()
	{
		// Stopping by name first restarts the fade instead of running two at once.
		StopCoroutine("TurnOnScreen");
		StartCoroutine("TurnOnScreen");
	}
	
	IEnumerator TurnOnScreen()
	{
		float t = 0;
		while (t < 1)
		{
			// With transitionTime 0.5, t rises by deltaTime*2, taking about half a second;
			// overshoot past 1 is clamped by Lerp.
			t += Time.deltaTime * (1f / transitionTime);
			rend.sharedMaterials[1].SetFloat("_Light1Dimmer", Mathf.Lerp(offLerp, onLerp, t));
			lampRenderer.sharedMaterial.SetColor("_TintColor", Color.Lerp(offLampColor, onLampColor, t));
			yield return null;
		}
		// Yoyos forever toward 70% of onLampColor; the id lets the off coroutines kill it.
		HOTween.To(lampRenderer.sharedMaterial, 1f,
		           new TweenParms()
		           .Prop("color", new PlugSetColor(onLampColor * 0.7f).Property("_TintColor"))
		           .Loops(-1, LoopType.Yoyo)
		           .Id("IPhoneGlow2"));

		if(iPhoneAlert != null) {
			iPhoneAlert.PlayAndFade(0);
		}
		Debug.Log("Play iPhone Alert Sound");
	}
	
	public void PlayMessage()
	{
		// Once hasMessagePlayed is true the cutscene is skipped.
		if(hasMessagePlayed)
			return;
		Debug.Log("PlayMessage Sound");
		cutsceneMessage.Interact();
	}
	
	public void TurnOff()
	{
		StopCoroutine("TurnOffScreen");
		StartCoroutine("TurnOffScreen");
	}
	
	public void TurnOffLamp()
	{
		cycle.Night();
		triggerAlert.TurnOff();
		StopCoroutine("DoTurnOffLamp");
		StartCoroutine("DoTurnOffLamp");
	}
	
	IEnumerator DoTurnOffLamp()
	{
		float t = 0;
		// Kills the pulse so it cannot overwrite the fade, which starts from onLampColor, not the
		// pulsed tint.
		HOTween.Kill("IPhoneGlow2");
		while (t < 1)
		{
			t += Time.deltaTime * (1f / transitionTime);
			lampRenderer.sharedMaterial.SetColor("_TintColor", Color.Lerp(onLampColor, offLampColor, t));
			yield return null;
		}
		Debug.Log("Turned off iPhone Lamp");
	}
	
	IEnumerator TurnOffScreen()
	{
		float t = 0;
		HOTween.Kill("IPhoneGlow2");
		while (t < 1)
		{
			t += Time.deltaTime * (1f / transitionTime);
			rend.sharedMaterials[1].SetFloat("_Light1Dimmer", Mathf.Lerp(onLerp, offLerp, t));
			lampRenderer.sharedMaterial.SetColor("_TintColor", Color.Lerp(onLampColor, offLampColor, t));
			yield return null;
		}
		Debug.Log("Turned off iPhone Screen");
	}
}
