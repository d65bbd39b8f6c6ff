/*
 * Drives a scene's scripted sounds: whispered prayers, a central prayer voice, a wind gust, light
 * sounds and a wind storm. DetectSources, run from Start, finds the prayer voices, the center
 * voice and the wind gust under named child objects, so calls that use them need Start to have
 * run. Most public methods are single cues that play, fade or tween one of these sounds with
 * HOTween. Per-person prayer state lives in personPraying and currentPersonPraying, kept by
 * NewPrayer, StopPrayer and PersonPrayingFinished.
 */
using UnityEngine;
using Holoville.HOTween;

public class PrayersSoundControl : MonoBehaviour
{
    ManagedSound[] prayers;
    ManagedSound prayerCenter;

    ManagedSound windGust;

    public LightFlickerControlSound[] neonLights;
    public ManagedSound[] pewLights;
    public ManagedSound fireLight;

    public ManagedSound choirAleo;

    public ManagedSound neonOut;

    public ManagedSound lastBreath;

    public ManagedSound isaac;

    public CathedralWindMove[] windEnd;

    bool prayersRunning;
    int currentIteratePrayer;

    public float prayerFadeInTime = 0.5f;
    public float prayerFadeOutTime = 2f;
    public float prayerNearEndThreshold = 2f;
    public float windFadeIn = 2f;
    public float windFadeOut = 4f;

    /// <summary>
    /// Praying flags are indexed by person, the same index used into prayers.
    /// </summary>
    bool[] personPraying = new bool[7] { false, false, false, false, false, false, false };
    /// <summary>
    /// -1 means no person is current.
    /// </summary>
    int currentPersonPraying = -1;

	// Use this for initialization
	public void Start () {
        DetectSources();
    }

    public void PlayIsaac()
    {
        isaac.Play();
    }

    public void SetWindGustParent(Transform p)
    {
        windGust.PlayAndFade(2);
        windGust.transform.parent = p;
        windGust.transform.localPosition = Vector3.zero;
        // The gust moves with the new parent, and its externalVolumeFactor is tweened toward 1
        // over one second with yoyo looping.
        HOTween.To(windGust, 1, new TweenParms().Prop("externalVolumeFactor", 1f).Loops(0, LoopType.Yoyo));
    }

    public ManagedSound GetPrayerCenter()
    {
        return prayerCenter;
    }

    void DetectSources()
    {
        // Every ManagedSound anywhere under the child named prayers becomes one person's voice, in
        // the order Unity returns them.
        prayers = transform.FindChild("prayers").GetComponentsInChildren<ManagedSound>();
        prayerCenter = transform.FindChild("prayerCenter").GetComponent<ManagedSound>();
        windGust = transform.FindChild("windGust").GetComponent<ManagedSound>();
        // Travel time spans the whole gust, fade in plus fade out: 2 + 4 = 6 seconds by default.
        windGust.travelTime = windFadeIn + windFadeOut;
    }

    public void StartWhispers()
    {
        Debug.Log("Start Whispers");

        prayerCenter.PlayAtIndex(0, true, true, false);
        prayersRunning = true;

        foreach (LightFlickerControlSound l in neonLights)
        {
            if (l != null)
                l.TransitionToLightControl(1f);
        }
    }

    public void FadeOutWindGust()
    {
        windGust.FadeOut(3);
    }

    public void FadeOutWindGustWithExternalVolumeFactor()
    {
        windGust.FadeOut(2);
        HOTween.To(windGust, 1, new TweenParms().Prop("externalVolumeFactor", 1f).Loops(0, LoopType.Yoyo));
    }

    public void PlayFireLight()
    {
        Debug.Log("PlayFireLight");
        fireLight.Play();
    }

    public void FadeInPrayerCenter()
    {
        Debug.Log("FadeInPrayerCenter");
        // Over one second the center voice rises to full individual gain while its look-based
        // control strength is tweened to zero.
        HOTween.To(prayerCenter.GetComponent<VariableGain>(), 1, new TweenParms().Prop("individualGain", 1f));
        HOTween.To(prayerCenter, 1, new TweenParms().Prop("lookControlStrength", 0f));
    }

    public void PlayChoirAleo()
    {
        Debug.Log("PlayChoirAleo");
        choirAleo.Play();
    }

    public void PlayNeonOut()
    {
        Debug.Log("PlayNeonOut");
        neonOut.Play();
    }

    public void FadeInNeonLightSounds()
    {
        Debug.Log("FadeInNeonLightSounds");
        foreach (LightFlickerControlSound n in neonLights)
        {
            HOTween.To(n.GetComponent<VariableGain>(), 15, new TweenParms().Prop("individualGain", 0.8f));
        }
    }

    public void FadeAndStopPewLights()
    {
        Debug.Log("FadeAndStopPewLights");
        foreach (ManagedSound p in pewLights)
        {
            p.FadeAndStop(1f);
        }
    }

    public int GetPrayersCount()
    {
        return prayers.Length;
    }

    public void FadeAndStopPrayerCenter(float fadeTime)
    {
        Debug.Log("FadeAndStopPrayerCenter");
        prayerCenter.FadeAndStop(fadeTime);
    }

    public void FadeAndStopWindGust(float fadeTime)
    {
        Debug.Log("FadeAndStopWindGust");
        windGust.FadeAndStop(fadeTime);
    }

    public void PersonPrayingFinished(int personIndex)
    {
        Debug.LogError("PersonPrayingFinished " + personIndex);
        if (IsValidPerson(personIndex))
        {
            personPraying[personIndex] = false;
        }
    }

    public void PrayerCenterDuckDefeat()
    {
        Debug.Log("PrayerCenterDuckDefeat");
        prayerCenter.GetComponent<VariableGain>().duckDefeat = true;
    }

    public void PrayerCenterPlay()
    {
        Debug.Log("PrayerCenterPlay");
        prayerCenter.PlayAtIndex(1, false, true, false);
    }

    public void SetPrayerCenterPan(float v)
    {
        // A spatialBlend of 0 plays the center voice as 2D, and 1 plays it fully 3D.
        prayerCenter.source.spatialBlend = v;
    }

    public void StopPrayers()
    {
        Debug.Log("STOP PRAYERS");
        foreach (ManagedSound p in prayers)
        {
            p.FadeAndStop(prayerFadeOutTime);
        }
        prayerCenter.FadeAndStop(prayerFadeOutTime);
        // prayersRunning clears 0.2 seconds before the fade ends, at 1.8 seconds with the default
        // 2. The name string must match the method name for Invoke to find it.
        Invoke("PrayersRunningOff", prayerFadeOutTime - 0.2f);

    }

    public void StopPrayers(float fadeOutTime)
    {
        Debug.Log("Stop Prayers");
        foreach (ManagedSound p in prayers)
        {
            p.FadeAndStop(fadeOutTime);
        }
        prayerCenter.FadeAndStop(fadeOutTime);
        // This overload clears the flag only when the fade has finished.
        Invoke("PrayersRunningOff", fadeOutTime);
    }

    public AudioSource GetPrayerSource(int i)
    {
        // Indexes prayers directly, so an out-of-range i throws rather than returning null.
        return prayers[i].source;
    }

    public bool IsPersonPraying(int i)
    {
        if (IsValidPerson(i))
        {
            return personPraying[i];
        }
        return false;
    }

    bool IsValidPerson(int i)
    {
        return i >= 0 && i < prayers.Length;
    }

    public int GetCurrentPersonPraying()
    {
        return currentPersonPraying;
    }

    public void StopPrayer(int personID)
    {
        if (IsValidPerson(personID))
        {
            // Only a voice that is actually playing is stopped, and currentPersonPraying becomes
            // -1 whichever person was current.
            if (prayers[personID].source.isPlaying)
            {
                prayers[personID].FadeAndStop(prayerFadeOutTime);
                personPraying[personID] = false;
                currentPersonPraying = -1;
            }
        }
    }

    public void DuckPrayer(int personID)
    {
        // Killing the tween whose id is duck plus the person's index cancels a pending restore
        // started by NewPrayer, so the duck to 0.5 is not overridden.
        HOTween.Kill("duck" + personID);
        HOTween.To(prayers[personID], 0.5f, new TweenParms().Prop("externalVolumeFactor", 0.5f));
    }

    void PrayersRunningOff()
    {
        prayersRunning = false;
    }

    void IncrementPrayer()
    {
        NewPrayer(currentIteratePrayer);
        currentIteratePrayer++;
        // Cycles through the voices in order and wraps to 0 after the last: with five voices, 4 is
        // followed by 0.
        if (currentIteratePrayer >= prayers.Length)
        {
            currentIteratePrayer = 0;
        }
    }

    public void NewPrayer(int personID)
    {
        if (IsValidPerson(personID))
        {
            // A voice already playing is not restarted. A new one fades in, and its volume factor
            // is tweened back to 1 under the duck id so DuckPrayer can cancel that tween.
            if (!prayers[personID].source.isPlaying)
            {
                Debug.LogError("New prayer " + personID);
                prayers[personID].PlayAndFade(prayerFadeInTime);
                HOTween.To(prayers[personID], 0.5f, new TweenParms().Prop("externalVolumeFactor", 1.0f).Id("duck" + personID));
                personPraying[personID] = true;
                currentPersonPraying = personID;
            }
        }
    }

    public void LastPrayer()
    {
    }

    public void WindGust()
    {
        // A gust starts only while its fade volume factor is exactly 0, and its fade-out is
        // scheduled for when its fade-in time has passed.
        if (windGust.fadeVolumeFactor == 0)
        {
            windGust.Move();
            windGust.PlayAndFade(windFadeIn);

            Invoke("WindFadeOut", windFadeIn);
        }
    }

    void WindFadeOut()
    {
        // Skips the fade-out if the gust's fade volume factor is already 0.
        if (windGust.fadeVolumeFactor > 0)
        {
            windGust.FadeOut(windFadeOut);
        }
    }

    public void WindStorm(float time)
    {
        foreach (CathedralWindMove c in windEnd)
        {
            c.StartWind(time);
        }
    }

    public void StopWindStorm(float time)
    {
        foreach (CathedralWindMove c in windEnd)
        {
            c.StopWind(time);
        }
    }
}
