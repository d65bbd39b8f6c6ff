/*
 * Drives a layered storm soundscape from a few public values. Awake finds the rain, lightning,
 * wind and foghorn objects by name, loads their clips from Resources and collects the sources in
 * stormSources; this must happen before Update touches any source. Each frame Update clamps the
 * intensities, crossfades three rain loops, sets thunder volume and low-pass cutoff, fires distant
 * thunder on a timer, and adjusts wind and the spatial spread of everything. CloseLightning and
 * Foghorn are triggered from outside, optionally after a delay. A close strike briefly ducks rain
 * and wind through a coroutine, and Update stands back while duckingForLightning is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StormSoundController : MonoBehaviour {
  public string stormClipsPath = "Sounds/Terminal/Storm/"; 
  public string[] rainClipNames; 
  public string[] lightningClipNames; 
  public string[] closeLightningClipNames; 
  public string windClipName; 
  public string foghornClipName; 
  /// <summary>
  /// Holds every source found in FindSources; Update sets spatial blend on all of them together,
  /// and spread on all but the two thunder sources.
  /// </summary>
  private List<AudioSource> stormSources; 
  private AudioSource rainSource1;
  private AudioSource rainSource2;
  private AudioSource rainSource3; 
  private AudioSource lightningSource1;
  private AudioSource lightningSource2; 
  /// <summary>
  /// Holds every low-pass filter under the lightning object; Update always gives them one shared
  /// cutoff.
  /// </summary>
  private AudioLowPassFilter[] lightningLP; 
  private AudioSource windSource; 
  private AudioLowPassFilter windLP; 
  private AudioSource foghornSource; 
  private AudioLowPassFilter foghornLP; 
  public float stormIntensity;
  public float stormCloseness; 
  public float windIntensity; 
  public float rainIntensity;
  public float lightningIntensity; 
  /// <summary>
  /// Sets the average gap between distant strikes as 60 / maxLightningPerMinute /
  /// lightningIntensity seconds, clamped to 1–30. At 20 per minute and intensity 1 that is 3 s; at
  /// intensity 0.5 it is 6 s.
  /// </summary>
  public int maxLightningPerMinute = 20; 
  /// <summary>
  /// Set while a close strike plays. It stops the distant thunder timer and keeps Update from
  /// overwriting thunder volume. Lightning clears it, and Update clears it once both thunder
  /// sources are idle.
  /// </summary>
  public bool closeLightning; 
  /// <summary>
  /// True while DuckNonLightning runs; Update then leaves rain and wind volumes and spatial
  /// settings to the coroutine.
  /// </summary>
  private bool duckingForLightning; 
  public float lightningTimer;

  /// <summary>
  /// Read only by Foghorn. At 0 the horn plays at volume 0.2, fully 3D and muffled to 200 Hz; at 1
  /// it plays at full volume, 2D, with 180° spread and the filter open to 16 kHz.
  /// </summary>
  public float foghornCloseness;
  public bool enableTestKeys;

  void Awake() {
    // The list must exist before FindSources runs, because FindSources adds to it.
    stormSources = new List<AudioSource>();
    FindSources();
  }

  public void PositionStorm(Vector3 position) {
    this.gameObject.transform.position = position; 
  }

  void Update() {
    if (enableTestKeys) {
      if (Input.GetKeyDown("f")) {
        Foghorn();
      }
    }
    
    stormCloseness = Mathf.Clamp(windIntensity, 0f, 1f); 
    // Intensities are clamped every frame, so the crossfade and filter maths below always see
    // values from 0 to 1, whatever the inspector or callers set.
    windIntensity = Mathf.Clamp(windIntensity, 0f, 1f); 
    rainIntensity = Mathf.Clamp(rainIntensity, 0f, 1f); 
    lightningIntensity = Mathf.Clamp(lightningIntensity, 0f, 1f); 

    // Splits rain into three bands of 0.3 each. For example, 0.45 gives 1.5, so rain 1 and rain 2
    // each play at 0.5, and 0.9 gives 3, which leaves rain 3 alone at full. Intensities between
    // 0.9 and 1 give a division above 3, which is capped at 3, so rain 3 stays alone at full.
    float rainSourceDivision = Mathf.Min(rainIntensity / 0.3f, 3f); 
    // Skipped while ducking so the coroutine's fades are not overwritten.
    if (!duckingForLightning) {
      if (rainSourceDivision == 0f) {
        if (rainSource1.volume != 0f) {
          rainSource1.volume = 0f; 
        }
        if (rainSource2.volume != 0f) {
          rainSource2.volume = 0f; 
        }
        if (rainSource3.volume != 0f) {
          rainSource3.volume = 0f; 
        }
      } else if (rainSourceDivision > 0f && rainSourceDivision <= 1f) {
        // In the first band only rain 1 plays, rising linearly with intensity.
        rainSource1.volume = rainSourceDivision; 
        if (rainSource2.volume != 0f) {
          rainSource2.volume = 0f; 
        }
        if (rainSource3.volume != 0f) {
          rainSource3.volume = 0f; 
        }
      } else if (rainSourceDivision > 1f && rainSourceDivision <= 2f) {
        // Linear crossfade: at a division of 1.25, rain 1 plays at 0.75 and rain 2 at 0.25.
        rainSource1.volume = 1f - (rainSourceDivision - 1f); 
        rainSource2.volume = (rainSourceDivision - 1f); 
        if (rainSource3.volume != 0f) {
          rainSource3.volume = 0f; 
        }
      } else if (rainSourceDivision > 2f && rainSourceDivision <= 3f) {
        if (rainSource1.volume != 0f) {
          rainSource1.volume = 0f; 
        }
        rainSource2.volume = 1f - (rainSourceDivision - 2f); 
        rainSource3.volume = (rainSourceDivision - 2f); 
      }
    }

    // Distant thunder plays at 65% of lightningIntensity. This is left alone during a close
    // strike, which sets its own source to full volume.
    if (!closeLightning) {
      if (lightningSource1.volume != lightningIntensity) {
        lightningSource1.volume = lightningIntensity * 0.65f; 
      }
      // The second thunder source mirrors the first, so alternating distant strikes play at the
      // same level.
      if (lightningSource2.volume != lightningSource1.volume) {
        lightningSource2.volume = lightningSource1.volume; 
      }
    }

    // The fifth-power curve keeps thunder muffled until intensity is high: 0.5 gives 500 Hz, 0.8
    // about 5243 Hz and 1 gives 16000 Hz.
    float tempFreq = Mathf.Pow(lightningIntensity, 5f) * 16000f; // lowpass freq
    // Only element 0 is compared, because all the filters are written together here.
    if (lightningLP[0].cutoffFrequency != tempFreq) {
      foreach (AudioLowPassFilter alpf in lightningLP) {
        alpf.cutoffFrequency = tempFreq; 
      }
    }

    if (closeLightning && !lightningSource1.isPlaying && !lightningSource2.isPlaying) {
      closeLightning = false;
    }
    if (!closeLightning) {
      // The timer holds still while a close strike is active.
      lightningTimer += Time.deltaTime; 
    }
    // At zero intensity the division gives infinity, which the clamp turns into a 30 s gap. The
    // timer resets even when Lightning found both sources busy and played nothing.
    if (lightningTimer >= Mathf.Clamp(60f / maxLightningPerMinute / lightningIntensity, 1f, 30f)) {
      Lightning();
      lightningTimer = 0f; 
    }


    if (!duckingForLightning) {
      if (windSource.volume != windIntensity) {
        windSource.volume = windIntensity; 
      }
    }
    // The wind cutoff follows a 3.5 power curve: intensity 0.5 gives about 1414 Hz, and 1 gives
    // 16000 Hz.
    tempFreq = Mathf.Pow(windIntensity, 3.5f) * 16000f; // lowpass freq
    if (windLP.cutoffFrequency != tempFreq) {
      windLP.cutoffFrequency = tempFreq; 
    }

    if (!duckingForLightning) {
      if (stormSources.Count > 0) {
        // Closeness 1 gives spatial blend 0 (fully 2D) and 180° spread; closeness 0 gives fully 3D
        // sources with no spread.
        float spatialBlendTemp = Mathf.Abs(stormCloseness - 1f); 
        float spreadTemp = 180f * stormCloseness; 
        foreach (AudioSource audSource in stormSources) {
          if (audSource.spatialBlend != spatialBlendTemp) {
            audSource.spatialBlend = spatialBlendTemp; 
          }
          // The thunder sources keep the spread chosen for each strike in Lightning or
          // CloseLightning.
          if (audSource != lightningSource1 && audSource != lightningSource2) {
            if (audSource.spread != spreadTemp) {
              audSource.spread = spreadTemp; 
            }
          }
        }
      }
    }
  }

  /// <summary>
  /// Plays a random distant strike with random pitch on whichever thunder source is idle, trying
  /// source 1 first; if both are busy, nothing plays.
  /// </summary>
  void Lightning() {
    string randomClipName = lightningClipNames[Random.Range(0, lightningClipNames.Length)]; 
    float randomLightningPitch = Random.Range(0.8f, 1.1f); 
    // Spread is 50–100% of the span given by stormCloseness, so repeated strikes vary in width.
    float randomLightningSpread = 180f * stormCloseness * Random.Range(0.5f, 1f); 
    AudioClip tempClip = Resources.Load(stormClipsPath + randomClipName) as AudioClip; 
    if (tempClip != null) {
      if (!lightningSource1.isPlaying) {
        closeLightning = false; 
        // Unloads the clip this source played last before assigning the newly loaded one.
        Resources.UnloadAsset(lightningSource1.clip); 
        lightningSource1.clip = tempClip; 
        lightningSource1.pitch = randomLightningPitch; 
        lightningSource1.spread = randomLightningSpread; 
        lightningSource1.Play(); 

      } else if (!lightningSource2.isPlaying) {
        closeLightning = false; 
        Resources.UnloadAsset(lightningSource2.clip); 
        lightningSource2.clip = tempClip; 
        lightningSource2.pitch = randomLightningPitch; 
        lightningSource2.spread = randomLightningSpread; 
        lightningSource2.Play(); 
      }
    } else {
      Debug.Log("the lightning clip trying to be loaded was not found"); 
    }
  }

  /// <summary>
  /// Plays a close strike at full volume and 180° spread, and ducks rain and wind. It uses source 1
  /// if that is idle; otherwise it takes over source 2, stopping whatever strike was playing there,
  /// so a close strike always plays.
  /// </summary>
  public void CloseLightning() {
    string randomClipName = closeLightningClipNames[Random.Range(0, closeLightningClipNames.Length)]; 
    float randomLightningPitch = Random.Range(0.9f, 1.1f); 
    AudioClip tempClip = Resources.Load(stormClipsPath + randomClipName) as AudioClip; 
    if (tempClip != null) {
      if (!lightningSource1.isPlaying) {
        StartCoroutine(DuckNonLightning());
        Resources.UnloadAsset(lightningSource1.clip); 
        lightningSource1.clip = tempClip; 
        lightningSource1.pitch = randomLightningPitch; 
        lightningSource1.spread = 180f; 
        closeLightning = true;
        lightningSource1.volume = 1f; 
        lightningSource1.Play(); 
      } else {
        if (lightningSource2.isPlaying) {
          lightningSource2.Stop(); 
        }
        StartCoroutine(DuckNonLightning());
        Resources.UnloadAsset(lightningSource2.clip); 
        lightningSource2.clip = tempClip; 
        lightningSource2.pitch = randomLightningPitch; 
        lightningSource2.spread = 180f; 
        closeLightning = true;
        lightningSource2.volume = 1f; 
        lightningSource2.Play(); 
      }

    } else {
      Debug.Log("the close lightning clip trying to be loaded was not found");   
    }
  }

  /// <summary>
  /// Same as CloseLightning, but waits the given number of seconds first.
  /// </summary>
  public void CloseLightning(float delay) {
    StartCoroutine(CloseLightningDelay(delay));
  }

  IEnumerator CloseLightningDelay(float delay) {
    yield return new WaitForSeconds(delay);
    CloseLightning();
  }

  /// <summary>
  /// Fades rain and wind to 40% of their current volume over 0.015 s (usually a single frame),
  /// holds for 0.3 s, then restores them over 0.65 s. Start volumes are captured once, so a second
  /// duck that begins mid-duck treats the already lowered volumes as its full level.
  /// </summary>
  IEnumerator DuckNonLightning() {
    duckingForLightning = true;
    float duckTime = 0.015f; 
    float duckAmount = .4f; 
    float t = 0f;

    float startRainSource1 = rainSource1.volume;
    float startRainSource2 = rainSource2.volume;
    float startRainSource3 = rainSource3.volume;
    float startWindSource = windSource.volume;

    while (t < duckTime) {
      // Mathf.Lerp clamps its fraction, so overshooting duckTime on the last frame still lands
      // exactly on the target.
      t += Time.deltaTime;

      rainSource1.volume = Mathf.Lerp(startRainSource1, startRainSource1 * duckAmount, t / duckTime);
      rainSource2.volume = Mathf.Lerp(startRainSource2, startRainSource2 * duckAmount, t / duckTime);
      rainSource3.volume = Mathf.Lerp(startRainSource3, startRainSource3 * duckAmount, t / duckTime);
      windSource.volume = Mathf.Lerp(startWindSource, startWindSource * duckAmount, t / duckTime);

      // Yielding 0 waits one frame between steps.
      yield return 0;
    }

    yield return new WaitForSeconds(0.3f);

    t = 0f;
    duckTime = 0.65f;
    while (t < duckTime) {
      t += Time.deltaTime;
      rainSource1.volume = Mathf.Lerp(startRainSource1 * duckAmount, startRainSource1, t / duckTime);
      rainSource2.volume = Mathf.Lerp(startRainSource2 * duckAmount, startRainSource2, t / duckTime);
      rainSource3.volume = Mathf.Lerp(startRainSource3 * duckAmount, startRainSource3, t / duckTime);
      windSource.volume = Mathf.Lerp(startWindSource * duckAmount, startWindSource, t / duckTime);

      yield return 0;
    }

    // From here Update takes back control of rain, wind and spatial settings.
    duckingForLightning = false;
  }

  /// <summary>
  /// Restarts the horn from the beginning, with level, spatial blend, spread and cutoff all set
  /// from foghornCloseness. For example, 0.5 gives volume 0.6, blend 0.5, spread 90° and a cutoff
  /// of 8100 Hz.
  /// </summary>
  void Foghorn() {
    if (foghornSource.isPlaying) {
      foghornSource.Stop();
    }
    
    float minFreqFogHorn = 200f;
    foghornSource.volume = 0.2f + (0.8f * foghornCloseness);
    foghornSource.spatialBlend = Mathf.Abs(1f - foghornCloseness); 
    foghornSource.spread = 180f * foghornCloseness;
    foghornLP.cutoffFrequency = minFreqFogHorn + (16000f - minFreqFogHorn) * foghornCloseness;

    foghornSource.Play(); 
  }

  /// <summary>
  /// Same as Foghorn, but waits the given number of seconds first.
  /// </summary>
  public void Foghorn(float delay) {
    StartCoroutine(FoghornDelay(delay));
  }

  IEnumerator FoghornDelay(float delay) {
    yield return new WaitForSeconds(delay);
    Foghorn();
  }

  /// <summary>
  /// Looks up four objects by exact name and wires their sources and filters into the fields. A
  /// missing object or component only logs a message. Rain and wind loops start playing at zero
  /// volume, so Update can bring them in by volume alone; thunder and foghorn play only when
  /// triggered.
  /// </summary>
  void FindSources() {
    // find rain sources
    GameObject rainHolder = GameObject.Find("StormRain"); 
    if (rainHolder != null) {
      // The order returned by GetComponentsInChildren decides which source becomes rain 1, 2 and
      // 3, and rainClipNames is read in the same order.
      AudioSource[] rainSources = rainHolder.GetComponentsInChildren<AudioSource>();  
      if (rainSources.Length >= 3) {
        rainSource1 = rainSources[0];
        rainSource1.clip = Resources.Load(stormClipsPath + rainClipNames[0]) as AudioClip; 
        rainSource1.volume = 0;
        rainSource2 = rainSources[1];
        rainSource2.clip = Resources.Load(stormClipsPath + rainClipNames[1]) as AudioClip; 
        rainSource2.volume = 0;
        rainSource3 = rainSources[2];
        rainSource3.clip = Resources.Load(stormClipsPath + rainClipNames[2]) as AudioClip; 
        rainSource3.volume = 0;

        stormSources.Add(rainSource1);
        stormSources.Add(rainSource2); 
        stormSources.Add(rainSource3); 

        rainSource1.Play();
        rainSource2.Play();
        rainSource3.Play();
      } else {
        Debug.Log("there are not 3 rain audio sources"); 
      }
    } else {
      Debug.Log("couldn't find rain sound object"); 
    }


    // find lightning sources
    GameObject lightningHolder = GameObject.Find("StormLightning"); 
    if (lightningHolder != null) {
      AudioSource[] lightningSources = lightningHolder.GetComponentsInChildren<AudioSource>(); 
      if (lightningSources.Length >= 2) {
        lightningSource1 = lightningSources[0];
        lightningSource1.volume = 0;
        lightningSource2 = lightningSources[1];
        lightningSource2.volume = 0;

        stormSources.Add(lightningSource1);
        stormSources.Add(lightningSource2);
      } else {
        Debug.Log("couldn't find lightning audio source"); 
      }
      // Collects every low-pass filter under the lightning object, not only those on the two
      // chosen sources.
      AudioLowPassFilter[] tempLPs = lightningHolder.GetComponentsInChildren<AudioLowPassFilter>(); 
      if (tempLPs != null) {
        lightningLP = tempLPs; 
      } else {
        Debug.Log("couldn't find lightning LPFilter"); 
      }
    } else {
      Debug.Log("couldn't find lightning sound object"); 
    }

    
    // find wind sources and LP filter
    GameObject windHolder = GameObject.Find("StormWind"); 
    if (windHolder != null) {
      AudioSource tempWindSource = windHolder.GetComponent<AudioSource>(); 
      if (tempWindSource != null) {
        windSource = tempWindSource; 
        windSource.volume = 0;
        windSource.clip = Resources.Load(stormClipsPath + windClipName) as AudioClip; 
        stormSources.Add(windSource);

        windSource.Play();
      } else {
        Debug.Log("couldn't find wind audio source"); 
      }
      AudioLowPassFilter tempWindLP = windHolder.GetComponent<AudioLowPassFilter>(); 
      if (tempWindLP != null) {
        windLP = tempWindLP; 
      } else {
        Debug.Log("couldn't find wind LPFilter"); 
      }
    } else {
      Debug.Log("couldn't find wind sound object"); 
    }


    // find foghorn source and LP filter
    GameObject foghornHolder = GameObject.Find("StormFoghorn"); 
    if (foghornHolder != null) {
      AudioSource tempSource = foghornHolder.GetComponent<AudioSource>(); 
      if (tempSource != null) {
        foghornSource = tempSource; 
        foghornSource.volume = 0;
        foghornSource.clip = Resources.Load(stormClipsPath + foghornClipName) as AudioClip; 
        stormSources.Add(foghornSource);
      } else {
        Debug.Log("couldn't find foghorn audio source"); 
      }
      AudioLowPassFilter tempLP = foghornHolder.GetComponent<AudioLowPassFilter>(); 
      if (tempLP != null) {
        foghornLP = tempLP; 
      } else {
        Debug.Log("couldn't find foghorn LPFilter"); 
      }
    }

    // This final pass mutes every collected source and turns off play on awake, so nothing is
    // heard until Update or a trigger sets a volume.
    foreach (AudioSource audSource in stormSources) {
      audSource.volume = 0f; 
      audSource.playOnAwake = false; 
    }
  }

}
