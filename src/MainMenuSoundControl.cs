/*
 * Plays the main menu audio: a bell when a logo event arrives, and ambience that fades in one
 * second after Start.
 */
using UnityEngine;

public class MainMenuSoundControl : MonoBehaviour {

	public ManagedSound ambience;
    public ManagedSound numinousBell;

	public float ambienceFadeTime = 6;

	void Awake(){
		// The listener is unpaused here, before any menu sound plays.
		AudioListener.pause = false;
	}

	// Use this for initialization
	void Start ()
	{
		Events.instance.AddListener<SYSAZA.Menu.LogoEvent>(PlayLogoSound);

		Invoke("Ambience", 1f);
	}

	void PlayLogoSound(SYSAZA.Menu.LogoEvent e)
 {
      numinousBell.PlayDelayed(0.7f);
 }

	void Ambience(){

ambience.PlayAndFade(ambienceFadeTime);
	}

	public void FadeOutSounds(float fadeTime){
		ambience.FadeOut(fadeTime);
	}

	void OnDestroy(){
		// The listener is removed so Events.instance does not keep calling into this destroyed
		// object.
		Events.instance.RemoveListener<SYSAZA.Menu.LogoEvent>(PlayLogoSound);
	}
}
