/*
 * Plays the toy terminal's sounds on two AudioSources: animal voices on toySpeaker, and lever and
 * button clicks on toyControls. Clip names come from the inspector arrays and are loaded from
 * Resources under resourcesPath when needed. Before a newly loaded clip is assigned, the source is
 * stopped and its previous clip unloaded, so each source holds at most one loaded clip.
 */
using UnityEngine;


public class TerminalToySounds : MonoBehaviour {

    public string[] horseSounds;
    public string[] duckSounds;
    public string[] cowSounds;
    public string[] pigSounds;
    public string[] toyMainLeverSounds;
    public string[] toyTimeControlSounds;
    public string[] toyAnimalButtonSounds;
    public string tapeRewindSound;
    public AudioSource toyControls;
    public AudioSource toySpeaker;
    /// <summary>
    /// Joined to clip names with no separator added, so each name must supply any leading slash.
    /// </summary>
    public string resourcesPath = "Sounds/Terminal/Toy";


    /// <summary>
    /// Picks the animal's array entry for the time of day, using the last entry when the index runs
    /// past the end; with three pig sounds, a time of day of 5 gives the third one. An animal type
    /// not listed here plays nothing.
    /// </summary>
    public void PlayAnimalSound(TerminalToy.AnimalType sel_animal, int sel_timeOfDay) {
        string soundName = null;
        if (sel_animal == TerminalToy.AnimalType.PIG) {
            if (sel_timeOfDay < pigSounds.Length) {
                soundName = pigSounds[sel_timeOfDay];
            }
            else {
                soundName = pigSounds[pigSounds.Length - 1];
            }
        }
        else if (sel_animal == TerminalToy.AnimalType.COW) {
            if (sel_timeOfDay < cowSounds.Length) {
                soundName = cowSounds[sel_timeOfDay];
            }
            else {
                soundName = cowSounds[cowSounds.Length - 1];
            }
        }
        else if (sel_animal == TerminalToy.AnimalType.HORSE) {
            if (sel_timeOfDay < horseSounds.Length) {
                soundName = horseSounds[sel_timeOfDay];
            }
            else {
                soundName = horseSounds[horseSounds.Length - 1];
            }
        }
        else if (sel_animal == TerminalToy.AnimalType.DUCK) {
            if (sel_timeOfDay < duckSounds.Length) {
                soundName = duckSounds[sel_timeOfDay];
            }
            else {
                soundName = duckSounds[duckSounds.Length - 1];
            }
        }
        if (soundName != null) {
            LoadAndPlaySpeakerClip(soundName);
        }
    }

    /// <summary>
    /// Loads before touching the speaker, so a clip that fails to load leaves the current sound
    /// playing and only logs the path.
    /// </summary>
    private void LoadAndPlaySpeakerClip(string clipName) {
        if (toySpeaker != null && clipName != null) {
            AudioClip clip = Resources.Load(resourcesPath + clipName) as AudioClip;
            if (clip != null) {
                if (toySpeaker.isPlaying == true) {
                    toySpeaker.Stop();
                }
                if (toySpeaker.clip != null) {
                    Resources.UnloadAsset(toySpeaker.clip);
                }

                toySpeaker.clip = clip;
                toySpeaker.Play();
            }
            else {
                Debug.Log("TerminalToySounds: clip is returning null...path = " + resourcesPath + clipName);
            }
        }
    }

    /// <summary>
    /// Control 0 is the main lever, 1 the time control and 2 the animal button; any other value
    /// logs a warning and plays nothing.
    /// </summary>
    public void PlayToyControlSound(int control) {
        string soundName = null;
        if (control == 0) {
            soundName = SelectRoundRobinClip(toyMainLeverSounds);
        }
        else if (control == 1) {
            soundName = SelectRoundRobinClip(toyTimeControlSounds);
        }
        else if (control == 2) {
            soundName = SelectRoundRobinClip(toyAnimalButtonSounds);
        }

        if (soundName == null) {
            Debug.LogWarning("TerminalToySounds: no sound exists for that control");
        }
        else if (toyControls.clip == null || (toyControls.clip != null && soundName != null && toyControls.clip.name != soundName)) {
            // Reached when no clip is loaded or the picked name differs from the loaded clip's
            // name; the same name skips loading and just replays the clip already assigned.
            AudioClip clip = Resources.Load(resourcesPath + soundName) as AudioClip;
            if (clip != null) {
                if (toyControls.isPlaying == true) {
                    toyControls.Stop();
                }
                if (toyControls.clip != null) {
                    Resources.UnloadAsset(toyControls.clip);
                }
                toyControls.clip = clip;
                toyControls.Play();
            }
            else {
                Debug.Log("TerminalToySounds: clip is returning null...path = " + resourcesPath + soundName);
            }
        }
        else if (toyControls.clip != null) {
            toyControls.Play();
        }
    }

    /// <summary>
    /// The click and the rewind play on different sources, so both sound at once.
    /// </summary>
    public void PlayTimeControlRewindSound() {
        PlayToyControlSound(1);
        LoadAndPlaySpeakerClip(tapeRewindSound);
    }

    /// <summary>
    /// Chooses uniformly at random. Random.Range with integer bounds excludes the upper bound, so
    /// every index from 0 to Length - 1 can come up. An empty array logs a warning and returns
    /// null.
    /// </summary>
    private string SelectRoundRobinClip(string[] clipNames) {
        if (clipNames.Length > 0) {
            int index = Random.Range(0, clipNames.Length);
            return clipNames[index];
        }
        Debug.LogWarning("TerminalToySounds: tried to select round robin clip but the array is empty.");
        return null;
    }
}
