/*
 * Crossfades between two audio sources that play the same hallway conversation, one clear and one
 * a muffled murmur. Start records each source's inspector volume as its full level and loads both
 * clips from Resources under audioClipPath. It then runs one Fade so the scene settles on the
 * murmur, and starts playback now or after startDialogueDelay. Fade reads status to pick a
 * direction, ramps both volumes over fadeTime, then flips status. Key 1 runs another Fade the
 * other way, and key 2 plays both sources together so they stay in step.
 */
using UnityEngine;
using System.Collections;

public class HallwayDialogueController : MonoBehaviour {
	
    public enum DialogueStatus {INTELLIGIBLE = 0, MURMUR = 1}	
    public AudioSource intelligibleSource;
    /// <summary>
    /// Full level the intelligible source returns to when faded in; captured in Start before any
    /// fade changes it.
    /// </summary>
    private float intelligibleSourceOriginalVolume;	
    public AudioSource murmurSource;
    private float murmurSourceOriginalVolume;	
	
    public string intelligibleClip;
    public string murmurClip;
    public DialogueStatus status = DialogueStatus.MURMUR; 
	
	
    public float fadeTime = 1.0f;
	
    public string audioClipPath = "Sounds/Hallway/";
	
	
    public bool startDialogueOnAwake = true;
    public float startDialogueDelay = 2.0f;
	
    void Start() {
		
        if(intelligibleSource != null){
            intelligibleSourceOriginalVolume = intelligibleSource.volume;
        }		
        if(murmurSource != null){
            murmurSourceOriginalVolume = murmurSource.volume;
        }


        // The path is the folder prefix joined directly to the clip name, so audioClipPath needs
        // its trailing slash; a missing clip leaves the source's clip unassigned here and only
        // logs a warning.
        AudioClip clip = Resources.Load(audioClipPath + intelligibleClip) as AudioClip;
        if(clip != null) {
            intelligibleSource.clip = clip;
        } else {
            Debug.LogWarning("HallwayDialogueController on " + gameObject.name +
                " tried to load "+ 
                " the clip '" + intelligibleClip + 
                "' but it could not be found.");
        }
        clip = Resources.Load(audioClipPath + murmurClip) as AudioClip;
        if(clip != null) {
            murmurSource.clip = clip;
        } else {
            Debug.LogWarning("HallwayDialogueController on " + gameObject.name +
                " tried to load "+ 
                " the clip '" + murmurClip + 
                "' but it could not be found.");
        }	
		
		
        // Forcing INTELLIGIBLE makes the Fade below head toward the murmur, whatever status was
        // set in the inspector.
        status = DialogueStatus.INTELLIGIBLE;
        StartCoroutine(Fade());
        // A delay of zero or less plays at once; any positive delay goes through the waiting
        // coroutine.
        if(startDialogueOnAwake && startDialogueDelay <= 0){
            StartDialogue();
        } else if(startDialogueOnAwake){
            StartCoroutine(DelayDialogue(startDialogueDelay));
        }
		
    }
	
    void Update() {
        if(Input.GetKeyDown("1")) {
            ToggleDialogue();
        }
        if(Input.GetKeyDown("2")) {
            StartDialogue();
        }		
    }
	
    void ToggleDialogue() {
        StartCoroutine(Fade());
    }
	
    void StartDialogue() {
        if(intelligibleSource.clip != null) {
            intelligibleSource.Play();
        } 
        if(murmurSource.clip != null) {
            murmurSource.Play();
        }
    }
	
    IEnumerator DelayDialogue(float delay){
        yield return new WaitForSeconds(delay);
        StartDialogue();
    }
	
    IEnumerator Fade() {
        if(status == DialogueStatus.INTELLIGIBLE) {
            float t = 0.0f;
            // The ramp starts from whatever levels the sources have now rather than from the
            // stored full levels.
            float intelligibleStart = intelligibleSource.volume;
            float murmurStart = murmurSource.volume;
            // Mathf.Lerp clamps its fraction to 1, so the last pass, where t has passed fadeTime,
            // lands exactly on the target; e.g. fadeTime 1 at 60 fps takes about 60 frames.
            while(t <= fadeTime) {
                t += Time.deltaTime;
                intelligibleSource.volume = Mathf.Lerp(
                    intelligibleStart, 0.0f, t / fadeTime);
                murmurSource.volume = Mathf.Lerp(
                    murmurStart, murmurSourceOriginalVolume, 
                    t / fadeTime);
                yield return 0;
            }
            // Status flips only after the ramp ends, so a toggle during the fade still reads the
            // old direction.
            status = DialogueStatus.MURMUR;
        } else if(status == DialogueStatus.MURMUR) {
            float t = 0.0f;
            float intelligibleStart = intelligibleSource.volume;
            float murmurStart = murmurSource.volume;
            while(t <= fadeTime) {
                t += Time.deltaTime;
                intelligibleSource.volume = Mathf.Lerp(
                    intelligibleStart, intelligibleSourceOriginalVolume,
                    t / fadeTime);
                murmurSource.volume = Mathf.Lerp(
                    murmurStart, 0.0f, t / fadeTime);
                yield return 0;
            }
            status = DialogueStatus.INTELLIGIBLE;
        }						
    }
}
