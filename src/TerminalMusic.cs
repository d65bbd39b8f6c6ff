/*
 * Plays looping background tracks loaded from Resources, alternating between two AudioSources so
 * that each new track overlaps the end of the previous one. Update watches the playing source and,
 * when little of its clip remains, calls PlayMusic or AdvanceMusic. PrepareToPlay picks the idle
 * source and gives it a clip, and SchedulePlayback starts that source on the DSP clock before the
 * old clip ends. ScheduleCrossfade then fades the volumes across the overlap, stops the old source
 * and unloads its clip. The musicScheduled flag blocks any new scheduling until that crossfade has
 * finished.
 */
using UnityEngine;
using System.Collections;

public class TerminalMusic : MonoBehaviour {
    public bool playMusicOnStart = true;
    public bool autoAdvanceThroughTracks = false;
    public string resourcesPath = "Sounds/Terminal/Music/";
    public double crossfadeTime = 1.0f;
    public string[] musicClipNames;
    private int currentMusicClipNumber = 0;
    public AudioSource source1;
    public AudioSource source2;
    private AudioSource nextSource;
    private AudioSource currentSource;
    private bool musicScheduled = false;

    void Start() {
        if (playMusicOnStart == true) {
            PlayMusic();
        }
    }

    void Update() {
        if (musicScheduled == false && currentSource != null && currentSource.isPlaying == true) {
            // Both operands are integers, so the division gives whole seconds left in the clip.
            float timeOfClipLeft = (currentSource.clip.samples - currentSource.timeSamples) / AudioSettings.outputSampleRate;
            // Scheduling begins once four crossfade lengths or less remain; with a crossfade of 1
            // that is the last 4 seconds.
            if (timeOfClipLeft <= crossfadeTime * 4.0f) {
                if (autoAdvanceThroughTracks == false) {
                    PlayMusic();
                }
                else {
                    AdvanceMusic();
                }
            }
        }
    }



    public void AdvanceMusic() {
        // Clamped rather than wrapped: with three names the index goes 0, 1, 2 and then stays at
        // 2, so the last track keeps repeating.
        currentMusicClipNumber = Mathf.Clamp(currentMusicClipNumber + 1, 0, musicClipNames.Length - 1);
        PlayMusic();
    }

    public void PlayMusic() {
        PrepareToPlay(musicClipNames[currentMusicClipNumber]);
    }

    private void PrepareToPlay(string clipName) {
        // Takes whichever source is idle; if both are playing, source1 is stopped and reused.
        if (source1.isPlaying == true && source2.isPlaying != true) {
            nextSource = source2;
        }
        else if (source1.isPlaying == false) {
            nextSource = source1;
        }
        else {
            source1.Stop();
            nextSource = source1;
        }
        // When the track is unchanged, the clip already loaded is shared instead of being loaded
        // again.
        if (currentSource != null && currentSource.clip != null && currentSource.clip.name == musicClipNames[currentMusicClipNumber]) {
            nextSource.clip = currentSource.clip;
            SchedulePlayback();
        }
        else {
            AudioClip clip = Resources.Load(resourcesPath + clipName) as AudioClip;
            if (clip != null) {
                nextSource.clip = clip;
                SchedulePlayback();
            }
            else {
                Debug.Log("TerminalMusic: the music clip cannot be loaded: " + clipName);
            }
        }
    }

    private void SchedulePlayback () {
        double timeEntered = AudioSettings.dspTime;
        double waitTime = 0.0;
        double playTime = timeEntered;
        if (nextSource != null) {
            if (nextSource == source1 && source2.isPlaying == true) {
                currentSource = source2;
            }
            else if (nextSource == source2 && source1.isPlaying == true) {
                currentSource = source1;
            }
            if (currentSource != null && currentSource.clip != null) {
                waitTime = (double)(currentSource.clip.samples - currentSource.timeSamples) / (double)AudioSettings.outputSampleRate;
                // Starts the next source one crossfade before the current clip ends; with 3.5
                // seconds left and a crossfade of 1, it starts 2.5 seconds from now. With no
                // current clip, playback starts now and the wait passed on is negative.
                playTime = timeEntered + waitTime - crossfadeTime;
            }
            nextSource.PlayScheduled(playTime);
            StartCoroutine(ScheduleCrossfade(waitTime - crossfadeTime, currentSource, nextSource));
        }
    }

    private IEnumerator ScheduleCrossfade (double waitTime, AudioSource oldSource, AudioSource newSource) {
        musicScheduled = true;
        // A wait of zero or less starts the fade at once.
        if (waitTime > 0.0) {
            yield return new WaitForSeconds((float)waitTime);
        }
        float t = 0;
        float oldStart = 0;
        if (oldSource != null) {
            oldStart = oldSource.volume;
        }
        float newStart = 0;
        if (newSource != null) {
            newStart = newSource.volume;
        }
        // Volumes move linearly over crossfadeTime seconds of game time: the old one toward 0 and
        // the new one from its current level toward 1.
        while (t <= crossfadeTime) {
            t += Time.deltaTime;
            if (oldSource != null) {
                oldSource.volume = Mathf.Lerp(oldStart, 0, t / (float)crossfadeTime);
            }
            if (newSource != null) {
                newSource.volume = Mathf.Lerp(newStart, 1.0f, t / (float)crossfadeTime);
            }
            yield return 0;
        }
        if (oldSource != null && oldSource.isPlaying == true) {
            oldSource.Stop();
            // The clip is not unloaded when both sources share it, since the new source still uses
            // it.
            if (oldSource.clip != null && oldSource.clip != newSource.clip) {
                Resources.UnloadAsset(oldSource.clip);
            }
        }
        musicScheduled = false;
        currentSource = newSource;
        nextSource = null;
    }
}
