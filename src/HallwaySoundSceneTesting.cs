/*
 * Key H alternates between asking the SoundMixer object, found by name in Start, to turn the
 * wall_lights highlight on and off, with highlightStatus remembering which was sent last.
 */
using UnityEngine;

public class HallwaySoundSceneTesting : MonoBehaviour {

    SoundMixer soundMixer;
    bool highlightStatus;
	
    void Start(){
        GameObject soundMixerObject = GameObject.Find("SoundMixer");
        if(soundMixerObject != null){
            soundMixer = soundMixerObject.GetComponent<SoundMixer>();
        }
    }
	
    void Update(){
        if(!highlightStatus && Input.GetKeyDown("h")){
            soundMixer.HighlightSound("wall_lights", "on");
            highlightStatus = true;
        } else if(highlightStatus && Input.GetKeyDown("h")){
            soundMixer.HighlightSound("wall_lights", "off");
            highlightStatus = false;
        }
    }
}
