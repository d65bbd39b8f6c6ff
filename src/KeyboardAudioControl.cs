/*
 * Plays the attached AudioSource on start, with a random clip when shouldStartRandom is set.
 * Number keys 1–9 then select clips 0–8, and key 0 selects clip 9 when one exists.
 */
using UnityEngine;

public class KeyboardAudioControl : MonoBehaviour {
	
	public AudioClip[] clips;
	public bool shouldStartRandom = true;

	void Start () {
		if(shouldStartRandom){
			GetComponent<AudioSource>().clip = clips[Random.Range(0, clips.Length)];
		}
		GetComponent<AudioSource>().Play();
	}

	void Update () {
		// Keys are checked up to clips.Length and below 10: with 3 clips, keys 0–3 are checked.
		// Key 0 with nine or fewer clips keeps the current clip and replays it.
		for(int i = 0; i <= clips.Length && i < 10; i++){
			if(Input.GetKeyDown(i.ToString())){
				if(i != 0){
					GetComponent<AudioSource>().clip = clips[i-1];
				}
				else{
					if(clips.Length > 9){
						GetComponent<AudioSource>().clip = clips[9];
					}
				}
				GetComponent<AudioSource>().Play();
			}
		}
	}
}
