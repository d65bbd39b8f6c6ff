/*
 * Switches the Adventure Creator camera's fade texture between two textures. Each switch applies
 * the texture at once, then restarts a coroutine that waits until the camera stops fading and
 * applies the chosen texture again, so the latest choice holds after any fade in progress. Start
 * must have run before either switch method is called.
 */
using UnityEngine;
using System.Collections;

public class SwapFadeTexture : MonoBehaviour {
    private AC.MainCamera mainCam; 
    public Texture2D originalFade; 
    public Texture2D newFade; 

    public bool shouldUseNew; 

    // Use this for initialization
    void Start () {
        mainCam = GetComponent<AC.MainCamera>(); 
    }
    
    IEnumerator WaitForFade() {
        while (mainCam.isFading()) {
            yield return null;
        }
        if (shouldUseNew) {
            mainCam.fadeTexture = newFade;
        } else {
            mainCam.fadeTexture = originalFade; 
        }
    }

    public void UseNewFade() {
        mainCam.fadeTexture = newFade;     
        shouldUseNew = true;     
        // StopCoroutine by name only stops coroutines that were started by name, so both calls use
        // the string form.
        StopCoroutine("WaitForFade");
        StartCoroutine("WaitForFade"); 
    }

    public void UseOriginalFade() {
        mainCam.fadeTexture = originalFade;     
        shouldUseNew = false;
        StopCoroutine("WaitForFade");
        StartCoroutine("WaitForFade"); 
    }

}
