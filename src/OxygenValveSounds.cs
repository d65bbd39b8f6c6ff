/*
 * Fades a valve sound in when rotating becomes true and out when it becomes false, checking every
 * frame, and sets its pitch from looseness while it plays.
 */
using UnityEngine;

public class OxygenValveSounds : MonoBehaviour
{
    // Declaration section
	public bool rotating;
    ManagedSound valve;

    public float fadeTime = 0.5f;

    private float originalPitch = 1.0f;

    public float looseness;

    bool soundPlaying;
    // Initialization section
    void Start() {
        valve = GetComponent<ManagedSound>();
        originalPitch = valve.source.pitch;
    }

    // Update is called once per frame
    void Update() {
        if (rotating && !soundPlaying)
            StartSound();
        else if (!rotating && soundPlaying)
            StopSound();

        if (soundPlaying)
        {
            // Pitch sits 0.3 above the starting pitch when looseness is 0 and returns to the
            // starting pitch at 1; soundPlaying keeps each fade from repeating.
            valve.source.pitch = originalPitch + ((1 - looseness) * 0.3f);
        }
    }

    void StartSound()
    {
        Debug.Log("ValeSounds: StartSound called " + Time.time);
        if(!soundPlaying)
        {
            valve.FadeIn(fadeTime);
            soundPlaying = true;
        }

    }
    void StopSound()
    {
        Debug.Log("ValeSounds: StopSound called " + Time.time);
        if (soundPlaying)
        {
            valve.FadeOut(fadeTime);
            soundPlaying = false;
        }

    }
}
