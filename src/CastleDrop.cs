/*
 * Makes this object visible, then tweens it down over one second from one orthographic half-height
 * above its position, bouncing on landing.
 */
using UnityEngine;
using Holoville.HOTween;

public class CastleDrop : MonoBehaviour {
	public void Drop() {
		var cam = GameObject.Find("ArcadeCamera").GetComponent<Camera>();
		transform.SendMessage("TurnRendererOn");
		HOTween.From(transform, 1, "position", transform.position + Vector3.up * cam.orthographicSize, false, EaseType.EaseOutBounce, 0);
	}
}
