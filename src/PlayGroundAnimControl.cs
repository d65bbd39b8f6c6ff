/*
 * Drives one float parameter on this object's Animator, and on an optional second Animator, from
 * an on/off toggle. A hotspot is turned off while the value is on and turned back on when it is
 * switched off. Update pushes the value only when it differs from the last one pushed, and a key
 * cycles an "fps8" parameter.
 */
using UnityEngine;
using AC;


public class PlayGroundAnimControl : MonoBehaviour {

	private Animator animator;
	public Animator jalmeraCharacter;

	public string animationParameter = "Swinging";
	public float targetAnimationValue = 1.0f;
	public Hotspot hotspotEnableOnComplete;
	
	private float animationValue;
	private float currentAnimationValue;

	private bool stopLoop = false;

	
	
	void Awake(){
		animator = GetComponent<Animator>();
	}


	void Update(){
		// Comparing against the last pushed value avoids calling SetFloat every frame.
		if(animationValue != currentAnimationValue){
			animator.SetFloat(animationParameter, animationValue);
			if (jalmeraCharacter != null){
				jalmeraCharacter.SetFloat(animationParameter, animationValue);
			}
			currentAnimationValue = animationValue;
		}

		// cheat code to jump from different alt duration fps
		if (Input.GetKeyDown("f")){
			// Each press steps the value 0, 0.5, 1, then back to 0, because 1.5 wraps to 0.
			float fps8Value = animator.GetFloat ("fps8");
			fps8Value += 0.5f;
			if(fps8Value >= 1.5){
				fps8Value = 0f;
			}
			animator.SetFloat("fps8", fps8Value);
			if (jalmeraCharacter != null){
				jalmeraCharacter.SetFloat ("fps8", fps8Value);
			}
			Debug.Log ("Set fps8 to " + fps8Value);
		}		
	}


	/// <summary>
	/// Stop must run before ResetParameters, because ResetParameters clears the value only while
	/// stopLoop is set.
	/// </summary>
	public void InteractToggle(){
		if(animationValue != 0){
			Debug.Log ("Turn " + animationParameter + " off");
			EnableHotspotOnComplete();
			Stop ();
			ResetParameters();
		} else {
			Debug.Log ("Turn " + animationParameter + " on");
			animationValue = targetAnimationValue;
			DisableHotspot();
		}
	}
	
	public void Stop(){
		stopLoop = true;
	}
	
	/// <summary>
	/// The hotspot is reached by SendMessage, so any component on it with TurnOff or TurnOn
	/// receives the call.
	/// </summary>
	public void DisableHotspot(){
		if (hotspotEnableOnComplete != null){
			hotspotEnableOnComplete.SendMessage("TurnOff");
		}
	}
	
	public void EnableHotspotOnComplete(){
		if (hotspotEnableOnComplete != null){
			hotspotEnableOnComplete.SendMessage("TurnOn");
		}
	}
	
	public void ResetParameters(){
		Debug.Log ("Swinging done, reset it");
		if (stopLoop){
			animationValue = 0f;
			stopLoop = false;
		}
	}
}
