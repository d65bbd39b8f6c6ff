using UnityEngine;

public class HallwaySoundSceneTesting : MonoBehaviour {

    SoundMixer soundMixer;
    bool highlightStatus;
	
    void Start(){
        GameObject aFanClipParent = GameObject.Find("SoundMixer");
        if(aFanClipParent != null){
            soundMixer = aFanClipParent.GetComponent<SoundMixer>();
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
