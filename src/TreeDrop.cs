/*
 * Drop reveals the object, then bounces it down over one second from one orthographic camera size
 * above its position.
 */
using UnityEngine;
using Holoville.HOTween;

public class TreeDrop : MonoBehaviour {

    public void Drop() {
        Camera cam = GameObject.Find("ArcadeCamera").GetComponent<Camera>();

        transform.SendMessage("TurnRendererOn");
        HOTween.From(transform, 1f, "position", transform.position + Vector3.up * cam.orthographicSize, false, EaseType.EaseOutBounce, 0f);
    }
}
