/*
 * Slides a column in from slide units to the right and out the same way. When it is done, the
 * textures are hidden and the column is put back at its place, ready for the next slide-in.
 */
using UnityEngine;
using Holoville.HOTween;

public class RaceTrackSideEffectsColumn : MonoBehaviour {
	public GUITexture[] textures;
	public float slide = 0.5f;
	
	public void HideTextures () {
		foreach (GUITexture t in textures) t.enabled = false;
	}
	
	public void TurnOnSideEffects () {
		HOTween.From(transform, 0.5f, new TweenParms().Prop("localPosition", transform.localPosition + Vector3.right * slide).Ease(EaseType.EaseOutBack));
		foreach (GUITexture t in textures) t.enabled = true;
	}
	
	public void TurnOffSideEffects () {
		Vector3 home = transform.localPosition;
		HOTween.To(transform, 0.5f, new TweenParms().Prop("localPosition", home + Vector3.right * slide).Ease(EaseType.EaseInBack).OnComplete(() => { HideTextures(); transform.localPosition = home; }));
	}
}
