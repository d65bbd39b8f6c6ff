/*
 * Opens or closes a container by playing the named Animation clip and adding or removing openTag
 * in TagMonitor. Either a matching tag message or Toggle can trigger this. wasOpen records the
 * state, so a repeated open message does not replay the open clip.
 */
using UnityEngine;

public class TappedContainer : MonoBehaviour
{
    //message the container sends to let everyone know if it's open or closed.
    public string openContainerMessage = "ContainerOpen";
    public string closeContainerMessage = "ContainerClose";
    //Tag that a container adds when open (to know what objects can have zones/not)
    public string openTag = "ContainerOpened";

    public bool wasOpen;

    public Animation myAnimation;
    public string openAnimationName;
    public string closeAnimationName;
    
    public void Awake() {
    }

    public void OnTagMessage(string message)
    {
        if (message == openContainerMessage)
        {
            // An empty clip name skips the animation but still updates the state and the tag.
            if(!wasOpen && openAnimationName != string.Empty) {
                myAnimation.Play(openAnimationName);
            }
            // wasOpen and the tag are set even when the container is already open; AddTag ignores
            // the duplicate.
            wasOpen = true;
            TagMonitor.AddTag(openTag);
        }
        else if (message == closeContainerMessage)
        {
            if(wasOpen && closeAnimationName != string.Empty)
                myAnimation.Play(closeAnimationName);
            
            wasOpen = false;
            TagMonitor.RemoveTag(openTag);
        }
    }

    /// <summary>
    /// Flips the state without any message, using the same clip and tag steps as OnTagMessage.
    /// </summary>
    public void Toggle() {
        if(!wasOpen) 
        {  
            if(openAnimationName != string.Empty) {
                myAnimation.Play(openAnimationName);
            }

            wasOpen = true;
            TagMonitor.AddTag(openTag);
        }
        else if(wasOpen) 
        {
            if(closeAnimationName != string.Empty)
                myAnimation.Play(closeAnimationName);

            wasOpen = false;
            TagMonitor.RemoveTag(openTag);
        }
    }
}
