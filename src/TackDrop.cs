/*
 * Drop sends TurnRendererOn to the object, then bounces it down into place from one orthographic
 * half-height above, over one second.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class TackDrop : MonoBehaviour {

	public void Drop() {

		Camera arcadeCamera = GameObject.Find ("ArcadeCamera").GetComponent <Camera>();

		this.transform.SendMessage ("TurnRendererOn");
		HOTween.From (this.transform, 1f, "position", this.transform.position + Vector3.up * arcadeCamera.orthographicSize, false, EaseType.EaseOutBounce, 0f);
	}
}
