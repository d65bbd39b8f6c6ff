/*
 * Switches the ambient mix as the main camera moves in or out of the radius of each island bubble.
 * Start sorts every ManagedSound in the scene: anything that is not an island voice-over, the
 * surface music, a bird ambient, or the underwater or underbody sound goes into the outside list.
 * Each frame, while process is set, Update checks the bubbles in order. At the first bubble whose
 * inside/outside state has changed, it restarts the fade coroutine and starts or stops that
 * island's voice-over. The coroutine eases the outside sounds, the island sounds, the bird reduce
 * amount and the surface music toward their in-bubble or outside targets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundAttenuationBubbleControl : MonoBehaviour 
{
    public SoundAttenuationBubbleAgent[] bubbles;
    public ManagedSound[] inTheBubbleSounds;
    public List<ManagedSound> outsideTheBubbleSounds = new List<ManagedSound>();
    public float transitionTime = 3f;
    public BirdFlyingSounds birdSounds;
    public ManagedSound surfaceMusic;
    public ManagedSound underWater;
    public ManagedSound underBody;

    public bool process;
    public bool fadeMusicScene;

    private bool inABubble;

	void Start () 
	{
        // cache all relevant sounds
        ManagedSound[] sounds = FindObjectsOfType<ManagedSound>();
        // Bird ambients are gathered from birdSounds' children so they can be left out of the
        // outside list, so birdSounds has to be assigned before Start runs.
        ManagedSound[] birdAmbients = birdSounds.GetComponentsInChildren<ManagedSound>();

        foreach (ManagedSound ms in sounds) 
		{
            // is this an island sound?
            bool isIslandSound = false;
            foreach (ManagedSound _ms in inTheBubbleSounds) 
			{
                if (_ms == ms) 
				{
                    isIslandSound = true;
                    break;
                }
            }


            // is this a music sound (handled differently)?
            if (isIslandSound || ms == surfaceMusic) 
			{
                // Island voice-overs and surface music are faded by the coroutine's own code, so
                // they are skipped here.
                continue;
            } 
			else 
			{
                bool isBirdAmbient = false;
                foreach (ManagedSound _ms in birdAmbients) 
				{
                    if (_ms == ms) 
					{
                        isBirdAmbient = true;
                        break;
                    }
                }

                if (isBirdAmbient || underWater == ms || underBody == ms) 
				{
                    continue;
                }
            }

            outsideTheBubbleSounds.Add(ms);
        }
	}

    public void SetProcess()
    {
        // This toggles rather than sets, so two calls return to the previous state, and Update
        // does nothing while it is false.
        process = !process;
    }
	
	void Update() 
	{
        if (process)
        {
            if (bubbles.Length > 0)
            {
                for (int b = 0; b < bubbles.Length; b++)
                {
                    // is the camera within the bubble radius?
                    float distance = Vector3.Distance(Camera.main.transform.position, bubbles[b].transform.position);
                    // A transition fires only on a change of state, because the inThisBubble flag
                    // stops the same bubble from retriggering every frame while the camera stays
                    // inside it.
                    if (distance <= bubbles[b].bubbleMax && !bubbles[b].inThisBubble)
                    {
                        // crossing into the bubble from outside, or from a differnent island sound zone
                        StopCoroutine("DoBubbleTransition");
                        BubbleTransition(true);
                        bubbles[b].inThisBubble = true;
                        // Bubble b drives the voice-over at inTheBubbleSounds[b + 1], so the array
                        // needs at least bubbles.Length + 1 entries.
                        IslandVO(b+1, true);
                        // The break limits handling to one bubble per frame, so a second bubble
                        // crossed in the same frame is handled on a later frame.
                        break;
                    }
                    else if (distance > bubbles[b].bubbleMax && bubbles[b].inThisBubble)
                    {
                        // crossing from inside the bubble to outside of it
                        StopCoroutine("DoBubbleTransition");
                        BubbleTransition(false);
                        bubbles[b].inThisBubble = false;
                        IslandVO(b+1, false);
                        break;
                    }
                }
            }
        }
    }

    void IslandVO(int id, bool inOut)
    {
        Debug.Log("IslandVO: " + id + " Inout: " + inOut);
        // Entering fades the voice-over in over 1 second, and leaving fades it out over 3 seconds.
        if (inOut)
        {
            inTheBubbleSounds[id].PlayAndFade(1f);
        }
        else
        {
            inTheBubbleSounds[id].FadeAndPause(3f);
        }
    }

    void BubbleTransition(bool _inTheBubble)
    {
        Debug.Log("BubbleTransition called: " + _inTheBubble);
        StartCoroutine("DoBubbleTransition", _inTheBubble);
    }
    IEnumerator DoBubbleTransition(bool _inTheBubble)
    {
        float t = 0;

        // Start values come only from the first element of each list, and every member is then set
        // to the same value, so an empty outside list or island array throws here.
        float oStart = outsideTheBubbleSounds[0].externalVolumeFactor;
        // Inside a bubble the outside ambience drops to 0.1, the island sounds rise to 1 and the
        // music fades to 0. Leaving sets these targets to 1, 0 and 1.
        float oTarget = 0.1f;
        float iStart = inTheBubbleSounds[0].externalVolumeFactor;
        float iTarget = 1;
        float musicStart = surfaceMusic.externalVolumeFactor;
        float musicTarget = 0;

        if (!_inTheBubble)
        {
            oTarget = 1;
            iTarget = 0;
            musicTarget = 1;
        }
        inABubble = !inABubble;
        
        while (t < transitionTime) 
		{
            t += Time.deltaTime;
            // With transitionTime 3 and t = 1.5, the factor is 0.5^1.5 ≈ 0.35, so the change
            // starts slowly and then speeds up. The last step can push t past transitionTime and
            // give a factor just over 1, which Mathf.Lerp clamps to the target.
            float factor = Mathf.Pow(t / transitionTime, 1.5f);

            // update external sounds
            float _o = Mathf.Lerp(oStart, oTarget, factor);
            foreach (ManagedSound o in outsideTheBubbleSounds)
            {
                o.externalVolumeFactor = _o;
            }

            float _i = Mathf.Lerp(iStart, iTarget, factor);
            foreach (ManagedSound i in inTheBubbleSounds)
            {
                i.externalVolumeFactor = _i;
            }

            // update bird sounds explicitly
            birdSounds.islandReduceAmount = _i;

            // update music source
            surfaceMusic.externalVolumeFactor = Mathf.Lerp(musicStart, musicTarget, factor);
           
            // Each step waits one frame before the next.
            yield return 0;
		}
    }
}
