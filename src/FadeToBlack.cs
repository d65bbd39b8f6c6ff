/*
 * Fades the screen after FadeOut is called by raising an alpha each frame, drawn either through
 * the attached GUITexture or as a full-screen texture in OnGUI at depth.
 */
using UnityEngine;
using System.Collections;

public class FadeToBlack : MonoBehaviour {
	private bool shouldFade;
	private float alpha;
	private float secondsToFade = 2.0f;
	public float waitTime;
	public float seconds = 2.0f;
	public int depth = -10000;
	public bool shouldUseGUITextureMethod = true;
	void Awake () {
		GetComponent<GUITexture>().enabled = false;
	}
	void Update () {
		if(shouldFade){
			// Alpha rises by 0.6 every fadeTime seconds, so a 2 second fade reaches 1 after about
			// 3.3 seconds.
			alpha += Time.deltaTime / secondsToFade * 0.6f;		
			if(shouldUseGUITextureMethod){
				GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, alpha);
			}
		}
	}
	
	void OnGUI () {
		if(shouldFade){
			if(!shouldUseGUITextureMethod){
				Color color = GUI.color;
				color.a = alpha;
				GUI.color = color;
				GUI.depth = depth;
				GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), GetComponent<GUITexture>().texture);
			}
		}
	}
	public void FadeOut() {
		StartCoroutine(this.FadeOut(seconds));
	}
	public IEnumerator FadeOut(float fadeTime) {
		// The fade waits waitTime seconds, then shows the texture at zero alpha before Update
		// starts raising it.
		yield return new WaitForSeconds (waitTime);
		secondsToFade = fadeTime;
		if(shouldUseGUITextureMethod){
			GetComponent<GUITexture>().enabled = true;
			GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 0.0f);
		}
		shouldFade = true;
	}
}
