/*
 * Holds a master gain and one gain per group (sound effects, vocal, music), and changes them over
 * time with coroutines that step a value once per frame with Mathf.Lerp. FindAudioSources must run
 * first: it fills soundSources and the group lists, which ducking, highlighting, preload and
 * process toggles and the reverb-zone part of master fades all walk. Each fade-out stores the
 * level it started from in a LastKnown field, and the matching fade-in climbs back to that stored
 * level. Paired IsFadingIn and IsFadingOut flags stop a second fade of the same kind from
 * starting, and clearing a flag ends a running loop early. Awake pauses the listener and zeroes
 * the master gain, so the game stays silent until a fade-in raises the level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Centralized sound control.
/// 
/// #Version2.0
/// -mixer controls are put into three general groups - SoundFX, Vocal, and Music.
/// -different objects can be placed into any group.
/// -each group has two controls: gain control, and variation control.
/// </summary>
/// 

public class SoundMixer : MonoBehaviour
{
	/// <summary>
	/// Current master level. Awake moves its inspector value into masterGainLastKnown and sets this
	/// to 0.
	/// </summary>
	public float masterGain = 1;
	/// <summary>
	/// Level that master fade-ins climb to. A master FadeOut overwrites it with the level at the
	/// moment the fade starts, only when that level is above 0.
	/// </summary>
	public float masterGainLastKnown = 1;
	/// <summary>
	/// Set when a master fade-out finishes and cleared when a fade-in finishes. FadeOut(int) and
	/// FadeOutInt return early while it is set.
	/// </summary>
	private bool masterGainFadedOut = false;
	private bool soundFXFadedOut = false;
	private bool musicFadedOut = false;
	public bool soundFXMute = false;
	private bool vocalFadedOut = false;
	public bool vocalMute = false;
	public bool musicMute = false;
	
	/// <summary>
	/// Each group's LastKnown value is written by FadeOut(category, ...) before its ramp starts,
	/// and FadeIn(category) ramps from 0 back to it.
	/// </summary>
	public float soundFXGain = 1;
    public float soundFXGainLastKnown = 1;
	
	public float vocalGain = 1;
    public float vocalGainLastKnown = 1;
	
	public float musicGain = 1;
    public float musicGainLastKnown = 1;

    /// <summary>
    /// Last state given to SetDuckTrigger. A call with the same state again does nothing.
    /// </summary>
    public bool duckTrigger = false;
	public bool duckCommentaryTrigger = false;
    public float duckAmount = 0.5f;
    public float duckAttack = 2;
    public float duckRelease = 3;
	public float commentaryDuckAmount = 0.3f;
	float duckTriggerTimer = 1;
	float duckCommentaryTimer = 1;

    public bool autoStore = true;

    /// <summary>
    /// Rebuilt by FindAudioSources. Ducking, the preload and process toggles, AssignNewIDs and the
    /// reverb-zone fades inside the master fades all iterate it.
    /// </summary>
    public VariableGain[] soundSources;
    
    /// <summary>
    /// Group lists filled by FindAudioSources. Commentary sources go into vocal, so vocal fades
    /// cover them too.
    /// </summary>
    public List<VariableGain> soundFX;
    public List<VariableGain> vocal;
	public List<VariableGain> music;
	public List<VariableGain> reverbZone;
	
	


	/// <summary>
	/// Shared countdown for timed highlights. Every HighlightTimer loop reads this one field, so a
	/// new timed call restarts the countdown for all of them.
	/// </summary>
	float highlightTimer;
    /// <summary>
    /// highlightAmount is the gain HighlightOn ramps to. highlightTime is the length in seconds of
    /// both the ramp on and the ramp off.
    /// </summary>
    public float highlightAmount = 2;
    public float highlightTime = 2;
	/// <summary>
	/// Each flag is true while its ramp runs. Setting it false from outside makes that ramp's loop
	/// exit on its next frame.
	/// </summary>
	private bool masterIsFadingOut = false;
	private bool masterIsFadingIn = false;
	private bool soundFXIsFadingIn = false;
	private bool soundFXIsFadingOut = false;
	private bool vocalIsFadingIn = false;
	private bool vocalIsFadingOut = false;
	private bool musicIsFadingIn = false;
	private bool musicIsFadingOut = false;
	
	/// <summary>
	/// Written only by Decimate. decimatorCurrentAmount is where a ramp that moves the amount to
	/// zero or below starts from.
	/// </summary>
	public bool decimatorActive = false;
	public float decimatorStep = 16;
	public float decimatorGainAdjust = 1;
	bool decimatorTransitionActive = false;
	float decimatorCurrentAmount = 0;
	
	public bool fadeInOnLevelLoad = false;
	public float fadeInOnLevelLoadTime = 3;
	
	public bool preloadClips = false;
	public bool preloadClipsFromAssetBundle = false;
	
	public bool process = true;
	/// <summary>
	/// bufferSize and numBuffers go to AudioSettings.SetDSPBufferSize. _bufferSize and _numBuffers
	/// record what AutoSetBuffers last applied and start at 0.
	/// </summary>
	public int bufferSize = 4096;
	int _bufferSize;
	public int numBuffers = 8;
	int _numBuffers;
	
	public bool showBufferInfoInGUI = false;
	
	void Reset ()
	{
	}

    /// <summary>
    /// The stored level becomes the target of the first fade-in. Pausing here keeps sources quiet
    /// until Start or another caller unpauses the listener.
    /// </summary>
    void Awake()
    {
		AudioListener.pause = true;
		masterGainLastKnown = masterGain;
		masterGain = 0;
    }

    // Use this for initialization
    void Start () {
		// Only this branch unpauses the listener. When fadeInOnLevelLoad is false, nothing in this
		// class clears the pause that Awake set.
		if (fadeInOnLevelLoad)
		{
			FadeInOnLevelLoad();
			AudioListener.pause = false;
		}
    }
	
	void PrintAudioBufferInfo ()
	{
	}
	

	
/// <summary>
/// Copies the two preload flags onto the ManagedSound of every source that has one, then sets
/// systemOn false on the SoundUnloadManager of the object named UnloadManager.
/// </summary>
public void PreloadToggle()
{
    foreach (VariableGain vg in soundSources)
    {

        ManagedSound ms = vg.gameObject.GetComponent<ManagedSound>();
        if (ms != null)
        {
			ms.preloadClipsAtStart = preloadClips;
			ms.preloadClipsAtStartFromAssetBundle = preloadClipsFromAssetBundle;
        }

        // This lookup sits inside the loop, so it runs once per source and not at all when
        // soundSources is empty.
        GameObject musicSceneObj = GameObject.Find("MusicScene");
        if (musicSceneObj != null)
        {
            MusicScene musicScene = musicSceneObj.GetComponent<MusicScene>();
            if (musicScene != null)
            {
				musicScene.preloadClips = preloadClips;
				musicScene.preloadClipsFromAssetBundle = preloadClipsFromAssetBundle;
            }
        }
    }
	GameObject managerObj = GameObject.Find("UnloadManager");
	if (managerObj != null)
	{
	    SoundUnloadManager sum = managerObj.GetComponent<SoundUnloadManager>();
		sum.systemOn = false;
	}
}	
	
	/// <summary>
	/// Applies the inspector values as they are. It does not update _bufferSize or _numBuffers, so
	/// a later AutoSetBuffers call still compares against its own last values.
	/// </summary>
	public void SetAudioBuffers ()
	{
		AudioSettings.SetDSPBufferSize(bufferSize, numBuffers);
		PrintAudioBufferInfo();
	}
	
	/// <summary>
	/// Forces 512 by 8 and calls SetDSPBufferSize only when that differs from what it last applied.
	/// The first call always applies, because the stored values start at 0.
	/// </summary>
	void AutoSetBuffers ()
	{
		bufferSize = 512;
		numBuffers = 8;
		if (_bufferSize != bufferSize || _numBuffers != numBuffers)
		{
			AudioSettings.SetDSPBufferSize(bufferSize, numBuffers);
			_bufferSize = bufferSize;
			_numBuffers = numBuffers;
		}
		PrintAudioBufferInfo();
	}
	
/// <summary>
/// Pushes the single process flag onto every source found by FindAudioSources.
/// </summary>
public void ProcessToggle()
{
	foreach (VariableGain vg in soundSources)
	{
		vg.process = process;
	}
}
	


	/// <summary>
	/// Zeroes masterGain first so the ramp starts from silence, then starts the FadeIn coroutine by
	/// name with fadeInOnLevelLoadTime as its argument.
	/// </summary>
	void FadeInOnLevelLoad ()
	{
		Debug.Log ("fade in on level load");
		masterGain = 0;
		StartCoroutine("FadeIn", fadeInOnLevelLoadTime);
	}
	
	void OnGUI ()
	{
		if (showBufferInfoInGUI)
		{
			GUILayout.TextField("Audio Buffer Size: "+bufferSize+" / Number of Buffers: "+numBuffers);
		}
	}
	
	/// Use this method to trigger the ducking feature with a single call.
	public void SetDuckTrigger (bool state, VariableGain.SoundType type)
	{
		// Acts only on a change of state. True sends "in" to each active source that is duckable,
		// not duck-defeated and not already ducking. False sends "out" to each active source that
		// is ducking.
		if (state != duckTrigger)
		{
			duckTrigger = state;
			// Empty for every type except Commentary. For example, type Commentary with state true
			// sends "commentary in".
			string channel = "";
			if (type == VariableGain.SoundType.Commentary)
			{
				channel = "commentary ";
			}

			if (duckTrigger)
			{
				for (int i=0; i < soundSources.Length; i++)
				{
					if (soundSources[i].isDuckable && !soundSources[i].duckDefeat && !soundSources[i].ducking && soundSources[i] != null)
					{
						if (soundSources[i].gameObject.activeInHierarchy)
						{
							soundSources[i].DuckHandle(channel+"in");
						}

					}
				}
			}
			else
			{
				for (int i=0; i < soundSources.Length; i++)
				{
					if (soundSources[i].ducking && soundSources[i] != null)
					{
						if (soundSources[i].gameObject.activeInHierarchy)
						{
							soundSources[i].DuckHandle(channel+"out");
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Starts from new lists on every call, so sources from an earlier search are dropped. A source
	/// whose soundType matches no case lands only in soundSources.
	/// </summary>
	public void FindAudioSources ()
	{
		soundFX = new List<VariableGain>();
		vocal = new List<VariableGain>();
		music = new List<VariableGain>();
		reverbZone = new List<VariableGain>();
		soundSources = FindObjectsOfType(typeof(VariableGain)) as VariableGain[];
		foreach (VariableGain vg in soundSources)
		{
		    if (vg != null)
		    {
		        switch (vg.soundType)
		        {
					case VariableGain.SoundType.SoundFX :
							soundFX.Add(vg);
						break;
					case VariableGain.SoundType.Vocal :
								vocal.Add(vg);
						break;
					case VariableGain.SoundType.Music :
								music.Add(vg);
						break;
					case VariableGain.SoundType.ReverbZone :
								reverbZone.Add(vg);
						break;
					case VariableGain.SoundType.Commentary :
								vocal.Add(vg);
						break;
		        }
		    }
		}
	}
	
	/// <summary>
	/// A fixed two-second master fade-in. It does not unpause the listener, which every master
	/// FadeOut pauses.
	/// </summary>
	public void FadeInOnResume ()
	{
		StartCoroutine(FadeIn(2));
	}
	
	/// <summary>
	/// Ramps from 0, not from the current level, over a fixed 2 seconds on the curve (t/2)^1.5. At
	/// t = 1 the gain is about 0.354 of the target. Lerp clamps its fraction, so the last frame
	/// lands exactly on the target.
	/// </summary>
	public IEnumerator FadeIn ()
	{
		float target = masterGainLastKnown;
		float t = 0;
		

		if (masterGain != target)
		{
			Debug.Log ("Sound Mixer: Master Gain is fading from 0 to "+target+" over 2 seconds.");
			if (!masterIsFadingIn)
			{
				masterIsFadingIn = true;
		
				while (t < 2 && masterIsFadingIn )
				{
					t += Time.deltaTime;
					masterGain = Mathf.Lerp(0, target,Mathf.Pow(t/2, 1.5f));
					yield return 0;
				}
				masterIsFadingIn = false;
				masterGainFadedOut = false;
			}
		}
		else
		{
			Debug.Log ("Sound Mixer: Master Gain is aleady faded in.");
		}
	}
	
	/// <summary>
	/// Also starts a fade-in on every reverb-zone source. The &lt;= test allows one more frame once
	/// t equals fadeTime. With fadeTime 3 and t = 1.5 the curve gives 0.5^1.5, about 0.354 of the
	/// target.
	/// </summary>
	public IEnumerator FadeIn (float fadeTime)
	{

		foreach (VariableGain vg in soundSources)
		{
			if (vg.soundType == VariableGain.SoundType.ReverbZone)
			{
				vg.FadeInHelper(fadeTime);
			}
		}
		
		float target = masterGainLastKnown;
		float t = 0;
		
		if (masterGain != target)
		{
			if (!masterIsFadingIn)
			{

				masterIsFadingIn = true;

				while (t <= fadeTime && masterIsFadingIn )
				{
					t += Time.deltaTime;
					masterGain = Mathf.Lerp(0, target,Mathf.Pow(t/fadeTime, 1.5f));
					yield return 0;
				}
				masterIsFadingIn = false;
				masterGainFadedOut = false;
			}
		}
		else
		{
			Debug.Log ("Sound Mixer: Master Gain is aleady faded in.");
		}
		yield return null;
	}
	
	/// <summary>
	/// Linear two-second ramp from 0 to the group's LastKnown value, skipped when the gain already
	/// equals it. For example, with musicGainLastKnown 0.8 the gain is 0.2 after 0.5 s. Any other
	/// string is taken as an object name and handed to FadeInChannel.
	/// </summary>
	public IEnumerator FadeIn (string category)
	{
		float t = 0;
		float target;
		switch (category)
		{
		case "SoundFX" :
			target = soundFXGainLastKnown;
			if (soundFXGain != target)
			{
				Debug.Log ("Sound Mixer: SoundFX category is fading from 0 to "+target+" over 2 seconds.");
				if (!soundFXIsFadingIn) 
				{
					soundFXIsFadingIn = true;
					while (t < 2 && soundFXIsFadingIn)
					{
						t += Time.deltaTime;
						soundFXGain = Mathf.Lerp(0, target,t/2);
						yield return 0;
					}
					soundFXIsFadingIn = false;
					soundFXFadedOut = false;
				}
			}
			else
			{
				Debug.Log ("Sound Mixer: SoundFX category is already faded in.");
			}
			break;
		case "Vocal" :
			target = vocalGainLastKnown;
			if (vocalGain != target)
			{
				Debug.Log ("Sound Mixer: Vocal category is fading from 0 to "+target+" over 2 seconds.");
				if (!vocalIsFadingIn) 
				{
					vocalIsFadingIn = true;
					while (t < 2 && vocalIsFadingIn)
					{
						t += Time.deltaTime;
						vocalGain = Mathf.Lerp(0, target,t/2);
						yield return 0;
					}
					vocalIsFadingIn = false;
					vocalFadedOut = false;
				}
			}
			else
			{
				Debug.Log ("Sound Mixer: Vocal category is already faded in.");
			}
			break;
		case "Music" :
			target = musicGainLastKnown;
			if (musicGain != target)
			{
				Debug.Log ("Sound Mixer: Music category is fading from 0 to "+target+" over 2 seconds.");

				if (!musicIsFadingIn) 
				{
					musicIsFadingIn = true;
					while (t < 2 && musicIsFadingIn)
					{
						t += Time.deltaTime;
						musicGain = Mathf.Lerp(0, target,t/2);
						yield return 0;
					}
					musicIsFadingIn = false;
					musicFadedOut = false;
				}
			}
			else
			{
				Debug.Log ("Sound Mixer: Music category is already faded in.");
			}
			break;
		default:
			StartCoroutine(FadeInChannel(category, 2));
			yield return 0;
			break;
		}
		yield return null;
	}
	
	/// <summary>
	/// Unlike the one-argument version, it has no check that the gain is already at its target. The
	/// gain therefore drops to near 0 on the first frame and climbs back over fadeTime even when
	/// nothing was faded out.
	/// </summary>
	public IEnumerator FadeIn (string category, float fadeTime)
	{
		float t = 0;
		float target;
		switch (category)
		{
		case "SoundFX" :
			target = soundFXGainLastKnown;
			Debug.Log ("Sound Mixer: SoundFX category is fading from 0 to "+target+" over"+fadeTime+"secs.");
			if (!soundFXIsFadingIn) 
			{
				soundFXIsFadingIn = true;
				while (t < fadeTime && soundFXIsFadingIn)
				{
					t += Time.deltaTime;
					soundFXGain = Mathf.Lerp(0, target,t/fadeTime);
					yield return 0;
				}
				soundFXIsFadingIn = false;
				soundFXFadedOut = false;
			}
			break;
		case "Vocal" :
			target = vocalGainLastKnown;
			Debug.Log ("Sound Mixer: Vocal category is fading from 0 to "+target+" over"+fadeTime+"secs.");
			if (!vocalIsFadingIn) 
			{
				vocalIsFadingIn = true;
				while (t < fadeTime && vocalIsFadingIn)
				{
					t += Time.deltaTime;
					vocalGain = Mathf.Lerp(0, target,t/fadeTime);
					yield return 0;
				}
				vocalIsFadingIn = false;
				vocalFadedOut = false;
			}
			break;
		case "Music" :
			target = musicGainLastKnown;
			Debug.Log ("Sound Mixer: Music category is fading from 0 to "+target+" over"+fadeTime+"secs.");
			if (!musicIsFadingIn) 
			{
				musicIsFadingIn = true;
				while (t < fadeTime && musicIsFadingIn)
				{
					t += Time.deltaTime;
					musicGain = Mathf.Lerp(0, target,t/fadeTime);
					yield return 0;
				}
				musicIsFadingIn = false;
				musicFadedOut = false;
			}
			break;
		default:
			StartCoroutine(FadeInChannel(category, fadeTime));
			yield return 0;
			break;
		}
		yield return null;
	}
	
	/// <summary>
	/// Starts the coroutine on this component, so it stops when this component is disabled or
	/// destroyed.
	/// </summary>
	public void FadeInHelper (string gameObjectName, float fadeTime)
	{
		StartCoroutine(FadeIn(gameObjectName, fadeTime));
	}
	
	public void FadeInChannelHelper (string gameObjectName, float fadeTime)
	{
		StartCoroutine(FadeInChannel(gameObjectName, fadeTime));
	}
	
	/// <summary>
	/// Ramps the first object found with that name from 0 to its beforeFadeOutGain, the level
	/// FadeOutChannel stored. If no object or VariableGain is found, the coroutine ends silently.
	/// </summary>
	IEnumerator FadeInChannel (string gameObjectName, float fadeTime)
	{
		GameObject go = GameObject.Find(gameObjectName);
		
		if (go != null)
		{
			VariableGain vg = go.GetComponent<VariableGain>();
			if (vg != null)
			{
				float start = 0;
				float target = vg.beforeFadeOutGain;
				float t = 0;
				while (t < fadeTime)
				{
					t += Time.deltaTime;
					vg.individualGain = Mathf.Lerp(start, target, t/fadeTime);
					yield return 0;
				}
			}
		}
		yield return null;
	}
	
	/// <summary>
	/// Both int entry points refuse while the master is faded out or fading out, then run the float
	/// overload for that many whole seconds.
	/// </summary>
	public void FadeOutInt (int time)
	{
		if (masterGainFadedOut || masterIsFadingOut)
		{
			return;
		}
		StartCoroutine(FadeOut((float) time));
	}
	public void FadeOut (int time)
	{
		if (masterGainFadedOut || masterIsFadingOut)
		{
			return;
		}
		StartCoroutine(FadeOut((float) time));
	}

    /// <summary>
    /// Stores the current level as the fade-in target before ramping down over 2 seconds on the
    /// (t/2)^1.5 curve. The listener is paused afterwards, including when the gain was already 0.
    /// </summary>
    public IEnumerator FadeOut ()
    {
        
        Debug.Log ("SoundMixer: FadeOut coroutine is started, masterGain = "+ masterGain);
        if (!masterIsFadingOut)
        {
            float start = masterGain;
            float t = 0;
            if (masterGain != 0)
            {
                masterGainLastKnown = masterGain;
                Debug.Log("Sound Mixer: Master Gain is fading to 0 over 2 seconds. Last Known Master gain is "+ masterGainLastKnown);
                masterIsFadingOut = true;

                while (t < 2 && masterIsFadingOut )
                {
                    t += Time.deltaTime;
                    masterGain = Mathf.Lerp(start, 0,Mathf.Pow(t/2, 1.5f));
                    yield return 0;
                }
                masterIsFadingOut = false;
                masterGainFadedOut = true;

            }
            else
            {
                Debug.Log("Sound Mixer: Master Gain is already faded to 0.");
            }
            AudioListener.pause = true;
        }
        yield return null;
    }
	/// <summary>
	/// Linear master fade that also fades every reverb-zone source. masterGainFadedOut is set only
	/// when the gain ends at exactly 0, which a full ramp gives because Lerp clamps the fraction. A
	/// ramp cut short by clearing masterIsFadingOut leaves it false.
	/// </summary>
	public IEnumerator FadeOut (float fadeTime)
	{
		if (!masterIsFadingOut)
		{
			foreach (VariableGain vg in soundSources)
			{
				if (vg.soundType == VariableGain.SoundType.ReverbZone)
				{
					vg.FadeOutHelper(fadeTime);
				}
			}
			
			float start = masterGain;
			float t = 0;
			if (masterGain != 0)
			{
				masterGainLastKnown = masterGain;
				Debug.Log ("Sound Mixer: Master Gain is fading to 0 over "+fadeTime+" seconds.");
				masterIsFadingOut = true;
				
				while (t < fadeTime && masterIsFadingOut )
				{
					t += Time.deltaTime;
					masterGain = Mathf.Lerp(start, 0,t/fadeTime);
					yield return 0;
				}
				masterIsFadingOut = false;
				if (masterGain == 0)
				{
					masterGainFadedOut = true;
				}
			}
			else
			{
				Debug.Log ("Sound Mixer: Master Gain is already faded to 0.");
			}
			AudioListener.pause = true;
		}
		yield return null;
	}
	/// <summary>
	/// Wrappers that start the three-argument fade without pausing and finish one frame later, so
	/// yielding on them does not wait for the fade to end.
	/// </summary>
	public IEnumerator FadeOut (string category)
	{
		StartCoroutine(FadeOut(category, 2, false));
		yield return null;
	}
	
	public IEnumerator FadeOut (string category, float fadeTime)
	{
		
		StartCoroutine(FadeOut(category, fadeTime, false));
		yield return null;
	}
	
	public void FadeOutHelper (string category, float fadeTime, bool pauseAfterFade)
	{
		StartCoroutine(FadeOut(category, fadeTime, pauseAfterFade));
	}
	
	public void FadeOutChannelHelper (string gameObjectName, float fadeTime, bool pauseAfterFade)
	{
		StartCoroutine(FadeOutChannel(gameObjectName, fadeTime, pauseAfterFade));
	}

	/// <summary>
	/// Linear ramp from the group's current gain to 0. For example, soundFXGain 0.6 with fadeTime 3
	/// gives 0.4 after 1 s. pauseAfterFade has an effect only on the object-name path.
	/// </summary>
	public IEnumerator FadeOut (string category, float fadeTime, bool pauseAfterFade)
	{
		float t = 0;
		float start;
		switch (category)
		{
		case "SoundFX" :
			if (!soundFXIsFadingOut)
			{
				if (soundFXGain != 0)
				{
					soundFXGainLastKnown = soundFXGain;
					start = soundFXGain;
					Debug.Log ("Sound Mixer: SoundFX category is fading to 0 over"+fadeTime+"secs.");
					soundFXIsFadingOut = true;
					while (t < fadeTime && soundFXIsFadingOut)
					{
						t += Time.deltaTime;
						soundFXGain = Mathf.Lerp(start, 0,t/fadeTime);
						yield return 0;
					}
					soundFXIsFadingOut = false;
					soundFXFadedOut = true;
				}
				else
				{
					Debug.Log ("Sound Mixer: SoundFX category is already faded to 0.");
				}
			}
			break;
		case "Vocal" :
			if (!vocalIsFadingOut)
			{
				if (vocalGain != 0)
				{
					vocalGainLastKnown = vocalGain;
					start = vocalGain;
					Debug.Log ("Sound Mixer: Vocal category is fading to 0 over"+fadeTime+"secs.");
					vocalIsFadingOut = true;
					while (t < fadeTime && vocalIsFadingOut)
					{
						t += Time.deltaTime;
						vocalGain = Mathf.Lerp(start, 0,t/fadeTime);
						yield return 0;
					}
					vocalIsFadingOut = false;
					vocalFadedOut = true;
				}
				else
				{
					Debug.Log ("Sound Mixer: Vocal category is already faded to 0.");
				}
			}
			break;
		case "Music" :
			if (!musicIsFadingOut)
			{
				if (musicGain != 0)
				{
					musicGainLastKnown = musicGain;
					start = musicGain;
					Debug.Log ("Sound Mixer: Music category is fading to 0 over"+fadeTime+"secs.");
					musicIsFadingOut = true;
					while (t < fadeTime && musicIsFadingOut)
					{
						t += Time.deltaTime;
						musicGain = Mathf.Lerp(start, 0,t/fadeTime);
						yield return 0;
					}
					musicIsFadingOut = false;
					musicFadedOut = true;
				}
				else
				{
					Debug.Log ("Sound Mixer: Music category is already faded to 0.");
				}
			}
			break;
		default:
			StartCoroutine(FadeOutChannel(category, fadeTime, pauseAfterFade));
			yield return 0;
			break;
		}
		yield return null;
	}
	
	/// <summary>
	/// Stores the current individualGain, unless 0, in beforeFadeOutGain for FadeInChannel, then
	/// ramps it to 0. If asked, it pauses rather than stops the AudioSource, so playback can resume
	/// from the same point.
	/// </summary>
	IEnumerator FadeOutChannel (string gameObjectName, float fadeTime, bool pauseAfterFade)
	{
		GameObject go = GameObject.Find(gameObjectName);
		
		if (go != null)
		{
			VariableGain vg = go.GetComponent<VariableGain>();
			if (vg != null)
			{
				float start = vg.individualGain;
				if (start != 0)
				{
					vg.beforeFadeOutGain = start;
				}
				float target = 0;
				float t = 0;
				while (t < fadeTime)
				{
					t += Time.deltaTime;
					vg.individualGain = Mathf.Lerp(start, target, t/fadeTime);
					yield return 0;
				}
				
				if (pauseAfterFade)
				{
					AudioSource source = vg.gameObject.GetComponent<AudioSource>();
					if (source != null)
					{
						source.Pause();
					}
					else
					{
						Debug.LogWarning ("SoundMixer faded out a channel, and the pause option was invoked, but no source exists on the object to pause.");
					}
				}
			}
		}
		yield return null;
	}
	
	/// The object name is typed into the VariableGain inspector that you can use on an object that has a component play and has a clip loaded. The highlightSound method temporarily boosts the gain of objects in the SoundFX channel with the corresponding objectName.
	public void HighlightSound (string objectName, float duration, float threeDPanLevel)
	{
		List <VariableGain> objScripts = new List<VariableGain>();
		
		foreach (VariableGain soundFXScript in soundFX)
		{
			if (soundFXScript.objectName == objectName)
			{
				objScripts.Add(soundFXScript);
			}
		}
		StartCoroutine(HighlightOn(objScripts, threeDPanLevel));
		highlightTimer = duration;
		StartCoroutine(HighlightTimer(objScripts));
	}
	
	/// <summary>
	/// Ends when the shared highlightTimer runs out, so every overlapping timed highlight starts
	/// its ramp off on the same frame.
	/// </summary>
	IEnumerator HighlightTimer (List <VariableGain> objScripts)
	{
		while (highlightTimer > 0)
		{
			Debug.Log("highlightTimer = "+ highlightTimer);
			highlightTimer -= Time.deltaTime;
			yield return 0;
		}
		StartCoroutine(HighlightOff(objScripts));
		yield return null;
	}
	
	public void HighlightSound (string objectName, float duration)
	{
		HighlightSound(objectName, duration, 1);
	}
	
	/// <summary>
	/// Only "on" and "off" are acted on, and any other status is logged. The list is always
	/// created, so when no name matches, a ramp still starts over an empty list.
	/// </summary>
	public void HighlightSound (string objectName, string status, float threeDPanLevel)
	{
		Debug.Log("HighlightSound called, status = "+status);
		
		List <VariableGain> objScripts = new List<VariableGain>();
		
		foreach (VariableGain soundFXScript in soundFX)
		{
			if (soundFXScript.objectName == objectName)
			{
				objScripts.Add(soundFXScript);
			}
		}
		
		if (objScripts != null)
		{
			if (status == "on")
			{
				StartCoroutine(HighlightOn(objScripts, threeDPanLevel));
				return;
			}
			if (status == "off")
			{
				StartCoroutine(HighlightOff(objScripts));
				return;
			}
			Debug.Log ("SoundMixer: '"+status+"' is not a valid status to pass HighlightSound method.");
		}
		else
		{
			Debug.Log ("SoundMixer: Cannot highlight sound - no sound object is tagged with that objectName");
		}
	}
	
	public void HighlightSound (string objectName, string status)
	{
		HighlightSound(objectName, status, 1);
	}
	
	/// <summary>
	/// Every matched source follows the first one's current highlightGain and spatialBlend. With
	/// start 1, highlightAmount 2 and highlightTime 2, the gain is 1.5 at t = 1. With an empty list
	/// both starts default to 1 and no source is touched.
	/// </summary>
	IEnumerator HighlightOn (List <VariableGain> objScripts, float threeDPanLevel)
	{
		Debug.Log ("HighlightOn called");
		//if the highlightTimer is greater than the HighlightTime, then the sound wouldn't have a chance to return to normal (starting value is used) This may allow the highlight to go on unlimited, and without any way to turn it off.
		float start = 1;
		if (objScripts.Count > 0)
		{
			start = objScripts[0].highlightGain;
		}
		float threeDStart = 1;
		if (objScripts.Count > 0)
		{
			threeDStart = objScripts[0].objectSource.spatialBlend;
		}
		
		float t = 0;
		while (t < highlightTime)
		{
			t += Time.deltaTime;
			float os_panLevel = Mathf.Lerp(threeDStart, threeDPanLevel, t/highlightTime);
			float os_highlightGain = Mathf.Lerp(start, highlightAmount, t/highlightTime);
			
			foreach (VariableGain os_vg in objScripts)
			{
				os_vg.objectSource.spatialBlend = os_panLevel;
				os_vg.highlightGain = os_highlightGain;
			}
			yield return 0;
		}
		yield return null;
	}
	
	/// <summary>
	/// Moves the gain back to 1 and the spatial blend to the first matched source's stored
	/// threeDPanLevel, starting from that source's current values.
	/// </summary>
	IEnumerator HighlightOff (List <VariableGain> objScripts)
	{
		float start = highlightAmount;
		if (objScripts.Count > 0)
		{
			start = objScripts[0].highlightGain;
		}
		float threeDStart = 1;
		if (objScripts.Count > 0)
		{
			threeDStart = objScripts[0].objectSource.spatialBlend;
		}
		
		float t = 0;
		while (t < highlightTime)
		{
			t += Time.deltaTime;
			float os_panLevel = Mathf.Lerp(threeDStart, objScripts.Count > 0 ? objScripts[0].threeDPanLevel : threeDStart, t/highlightTime);
			float os_highlightGain = Mathf.Lerp(start, 1, t/highlightTime);
			
			foreach (VariableGain os_vg in objScripts)
			{
				os_vg.objectSource.spatialBlend = os_panLevel;
				os_vg.highlightGain = os_highlightGain;
			}
			yield return 0;
		}
		yield return null;
	}
	
	
	/// A coroutine that triggers the decimation routine on the listener (preferably).
	public IEnumerator Decimate (float amount)
	{
		StartCoroutine(Decimate(amount, 1));
		yield return null;
	}
	
	/// A coroutine that triggers the decimation routine on the listener (preferably).
	public IEnumerator Decimate (float amount, float transitionTime)
	{
		float start = 0;
		float goal = amount;
		
		if (amount > 0)
		{
			if (!decimatorActive)
			{
				decimatorActive = true;
				start = 0;
			}
		}
		else
		{
			start = decimatorCurrentAmount;
		}
		
		if (!decimatorTransitionActive)
		{
			decimatorTransitionActive = true;
		}
		
		float t = 0;
		while (t < transitionTime)
		{
			t += Time.deltaTime;
			amount = Mathf.Lerp(start, goal, t/transitionTime);
			decimatorCurrentAmount = amount;
			// decimatorGainAdjust is 1/(1+amount) clamped to 0.1..1, so amount 1 gives 0.5.
			decimatorGainAdjust = Mathf.Clamp(1/(1+amount), 0.1f, 1f);
			
			// The exponent is 16 divided by amount*8 clamped to 1..4. Amount 0.25 gives 2^8 = 256,
			// amount 0.5 or more gives 16, and amount 0.125 or less gives 65536.
			decimatorStep = Mathf.Pow(2, 16/Mathf.Clamp(amount*8, 1, 4));
			
			yield return 0;
		}
		Debug.Log ("decimator transition is complete");
		
		decimatorTransitionActive = false;
		// Only a ramp that ends at exactly 0 clears decimatorActive. Lerp gives exactly 0 on the
		// last frame when the goal is 0.
		if (amount == 0 && decimatorActive)
		{
			decimatorActive = false;
		}
		yield return null;	
	}
		


	public void WriteFile ()
	{
	}

	public void ReadFile ()
	{
	}

    void OnApplicationQuit()
    {
    }
	
	/// <summary>
	/// Refreshes the source list first, so every VariableGain currently found gets a new GUID
	/// string before WriteFile is called.
	/// </summary>
	public void AssignNewIDs ()
	{
		FindAudioSources();
		foreach (VariableGain vg in soundSources)
		{
			vg.id = System.Guid.NewGuid().ToString();
		}
		WriteFile();
	}

    /// <summary>
    /// Sets every slot to null but leaves Count as it was. Assigning l changes only the parameter,
    /// which is why OnDestroy sets the fields to null itself.
    /// </summary>
    void NullList(List<VariableGain> l)
    {
        for(int i=0;i<l.Count;i++)
        {
            l[i] = null;
        }
        l = null;
    }

    /// <summary>
    /// After the lists are cleared, Resources.UnloadUnusedAssets asks Unity to release assets that
    /// nothing references any more.
    /// </summary>
    void OnDestroy()
    {
        NullList(soundFX);
        NullList(vocal);
        NullList(music);
        NullList(reverbZone);
        soundFX = null;
        vocal = null;
        music = null;
        reverbZone = null;
        Resources.UnloadUnusedAssets();
    }
}
