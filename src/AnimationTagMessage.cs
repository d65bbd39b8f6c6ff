/*
 * Cross-fades target into the clip animationName when a message equal to onTagMessage arrives;
 * other messages, or a missing target or name, do nothing.
 */
using UnityEngine;

public class AnimationTagMessage : MonoBehaviour {
	
	public string			animationName;
	public Animation 		target = null;
	public string			onTagMessage = "Animate";
	
	public void OnTagMessage (string message) {
		if (target != null && animationName != null )	
		{
			if ( message == onTagMessage ) {
				Debug.Log ("CrossFade: " + animationName);
				target.CrossFade(animationName);
			}
		}
	}
}
