/*
 * Fades every ManagedSound under this object out or in over half a second and flips neonOn on each
 * call.
 */
using UnityEngine;

#pragma warning disable 618

public class NeonSoundControl : MonoBehaviour {
        
    ManagedSound[] neonSounds;
    public bool neonOn = true;
	// Use this for initialization
	void Start () {
        // Collected once, so ManagedSound children added later are not faded.
        neonSounds = GetComponentsInChildren<ManagedSound>();
	}
    public void KillNeonSounds()
    {
        for (int i = 0; i < neonSounds.Length; i++)
        {
            neonSounds[i].FadeOut(0.5f);
        }
        // neonOn is flipped rather than set, so it tracks the lights only while kill and turn-on
        // calls alternate.
        neonOn = !neonOn;
    }
    public void TurnOnNeon()
    {
        for (int i = 0; i < neonSounds.Length; i++)
        {
            neonSounds[i].FadeIn(0.5f);
        }
        neonOn = !neonOn;
    }
	// Update is called once per frame
	void Update () {
	}
}
