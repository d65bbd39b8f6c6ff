/*
 * Starts clip on player, looping if isLooping, when the play message arrives, and stops the player
 * on the stop message.
 */
using UnityEngine;

public class AudioTagMessage : MonoBehaviour {
	
	public AudioSource 	player;
	public AudioClip 	clip = null;
	public string		playMessage = "PlaySound";
	public string		stopMessage = "StopSound";
	public bool			isLooping = true;
	
	void Awake(){
		
	}
	
	public void OnTagMessage (string message) 
	{
		if ( message == playMessage ) {
			player.clip = clip;
			player.loop = isLooping;
			
			// When the source's object is inactive, Play is skipped with a warning, but clip and
			// loop are still assigned.
			if ( player.gameObject.activeSelf ){
				player.Play();
			}else{
				Debug.LogWarning( "AudioSource not enabled: " + player.name );
			}
			
		} else if ( message == stopMessage ) {
			player.Stop();
		}
	}
}
