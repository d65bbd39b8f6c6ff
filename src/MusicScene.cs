/*
 * Holds one scene's cue setup and answers MusicManager's requests for clips. PopulatePrimaryCues
 * and PopulateMenuCues derive filtered lists from cues, PopulateRPCFlags spreads one threshold per
 * primary cue across rpcMin to rpcMax, and CueListCleanup runs them in that order. SelectCueClip
 * resolves a cue (in RPC arrangement by rpcValue), resets its counters when it becomes current,
 * marks all others not current and asks it for a clip. Start can preload clips from Resources and
 * then initialises every cue.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class MusicScene : MonoBehaviour {

	// SCENE SETTINGS
	[System.NonSerialized]
	private Cue cue;
	public int arrangementType; // 0 for RPC, 1 for Linear, 2 for Random
	public float rpcValue; // target value set by code
	public float t_rpcValue; // actual value reported by integrate sources
	public float rpcMin;
	public List<string> cueEventNames; // used by inspector editor only
	public List<string> cueNames; // used by inspector editor only 
	public bool showCues = false; // used by inspector editor only
	public List<AudioClip> audioClips; // optionally, this will keep itself populated to allow access to preloaded clips, where possible
	// AUTOPLAY & GENERAL SCENE CONTROL
	private MusicManager musicManager;
	public bool autoPlayPrimary = true;
	public float autoPlayDelay = 2.0f;

	// CUE & ASSETBUNDLE SETTINGS
	public List<Cue> cues = new List<Cue>();
	public string rpcName = "MusicSceneRPC";
	public List<float> rpcFlagValues = new List<float>();
	public float rpcMax = 10f;
	public bool preloadClips;
	public bool preloadClipsFromAssetBundle;
	public string resourcesPath = "Sounds/Terminal/Music/";

	public List<Cue> primaryCues = new List<Cue>();
	public List<Cue> menuCues = new List<Cue>();
	public List<Cue> triggerCues = new List<Cue>();
	public List<Cue> cuesToTrigger = new List<Cue>();
	public List<string> cueTriggerSelect = new List<string>();

	// CODE

	void OnEnable()
	{
		LocateMusicManager();
	}



	void Reset()
	{
		if (cues.Count == 0)
		{
		}
	}

	void Awake()
	{
	}

	void Start()
	{
		if (preloadClips)
		{
			audioClips = new List<AudioClip>();
			foreach(Cue cue in cues)
			{
				foreach (CueClip cueClip in cue.cueClips)
				{
					// The load path is resourcesPath followed by the clip name; clips that fail to
					// load are skipped.
					AudioClip aClip = Resources.Load(resourcesPath + cueClip.clip) as AudioClip;
					if (aClip != null)
					{
						audioClips.Add(aClip);
					}
				}
			}
		}
		foreach (Cue c in cues)
		{
			// Runs after any preload, whether or not preloading is on.
			c.Init();
		}
	}
		

	public Cue AddCue()
	{
		Cue cue = null;
		return cue;
	}

	public void RemoveCue (Cue cue)
	{
	}

	public void ReorderCue (int topPosition, int bottomPosition)
	{
	}

	/// <summary>
	/// Returns the first STINGER whose triggerCue equals the given name, or null.
	/// </summary>
	public Cue GetStingerByPrimaryName(string cueName)
	{
		foreach (Cue cue in cues)
		{
			if(cue.triggerCue == cueName && cue.cueType == Cue.CueType.STINGER)
			{
				return cue;
			}
		} return null;
	}

	/// <summary>
	/// The first exact match wins, so a later cue with the same name is never returned.
	/// </summary>
	public Cue GetCueByName(string cueName)
	{
		Cue returnedCue = null;
		foreach (Cue cue in cues)
		{
			if (cueName == cue.cueName)
			{
				returnedCue = cue;
				break;
			}
		} return returnedCue;
	}

	public List<string> PopulateCueTriggerList()
	{
		List<string> cueTriggers = new List<string>();
		foreach (Cue cue in cues)
		{
			if (cue != null && cue.cueType != Cue.CueType.STINGER)
			{
				cueTriggers.Add(cue.cueName);
			}
		}
		if (cueTriggers.Count == 0)
		{
			// A placeholder entry keeps the list from ever being empty.
			cueTriggers.Add("No Trigger Cues Exist");
		}
		return cueTriggers;
	}

	public void LocateMusicManager()
	{
		try
		{
			// FindWithTag throws for an undefined tag and returns null when nothing carries it;
			// both cases end in the catch, and musicManager keeps its earlier value.
			musicManager = GameObject.FindWithTag("MusicManager").GetComponent<MusicManager>();
		}
		catch
		{
			Debug.Log("MusicScene: MusicManager does not exist in this scene, or is not tagged as 'MusicManager.'");
		}
	}

	public void PopulateRPCFlags()
	{
		if (rpcFlagValues != null)
		{
			rpcFlagValues.Clear();
		}
		if (primaryCues.Count == 0)
		{
			PopulatePrimaryCues();
		}
		int primaryCueCount = primaryCues.Count;
		float rpcRange = rpcMax - rpcMin;
		// For example, rpcMin 0, rpcMax 10 and 4 primary cues give a ratio of 2.5 and flags 0,
		// 2.5, 5 and 7.5. With no primary cues the loop never runs and the list stays empty.
		float rpcRatio = rpcRange / primaryCueCount;
		for (int i = 0; i < primaryCueCount; i++)
		{
			if (i == 0)
			{
				if (rpcFlagValues != null)
				{
					rpcFlagValues.Add(rpcMin);
				}
			}
			else
			{
				if(rpcFlagValues != null)
				{
					rpcFlagValues.Add(rpcMin + rpcRatio * i);
				}
			}
		}
	}

	public void CueListCleanup()
	{
		// Primary cues must be rebuilt before the RPC flags, since the flags are counted from
		// them.
		PopulatePrimaryCues ();
		PopulateMenuCues ();
		if (arrangementType == 0)
		{
			PopulateRPCFlags();
		}
		PopulateCueTriggerList ();
	}

	public void SaveAsset()
	{
	}

	public void PopulatePrimaryCues()
	{
		primaryCues.Clear();
		foreach (Cue cue in cues)
		{
			if (cue != null && cue.cueType == Cue.CueType.PRIMARY)
			{
				primaryCues.Add(cue);
			}
		}
		foreach (Cue cue in primaryCues)
		{
			if (cue != null)
			{
				foreach (CueClip cueClip in cue.cueClips)
				{
					// SchedulePlayback reads parentCue.cueType, so each clip of a primary cue
					// needs this link set before it is scheduled.
					cueClip.parentCue = cue;
				}
			}
		}
	}

	public void PopulateMenuCues()
	{
		menuCues.Clear();
		foreach (Cue cue in cues)
		{
			if (cue != null && cue.cueType == Cue.CueType.MENU)
			{
				menuCues.Add(cue); 
			}
		}
	}

	public CueClip SelectCueClip (string cueName)
	{
		Cue cue = GetCueByName(cueName);
		CueClip clip = null;
		if (cue != null)
		{
			switch (cue.cueType)
			{
				case Cue.CueType.PRIMARY:
				switch (arrangementType)
				{
					//RPC
					case 0:
					if (rpcFlagValues.Count == 0)
					{
						PopulateRPCFlags();
					}
					// Keeps the last index whose flag is at or below rpcValue. With flags 0, 2.5,
					// 5 and 7.5 and rpcValue 6 it picks primaryCues[2]; below every flag, the
					// requested cue stays.
					for (int i = 0; i <= rpcFlagValues.Count-1; i++)
					{
						if (rpcFlagValues[i] <= rpcValue)
						{
							cue = primaryCues[i];
						}
					} break;
					//LINEAR
					case 1:
					break;
					//RANDOM
					case 2:
					break;
				} break;
				case Cue.CueType.MENU:
				break;
				case Cue.CueType.CUTSCENE:
				break;
			}
		}
		// Counters reset only when a cue becomes current, so repeated picks from the same cue keep
		// adding up.
		if (cue != null && !cue.isCueCurrent)
		{
			cue.numberOfCueClipSelections = 0;
			cue.cueTotalPlayTime = 0f;
			cue.totalNumberOfCueClipSelections = 0;
			cue.totalCueTotalPlayTime = 0f;
			cue.isCueCurrent = true;
		}
		foreach (Cue c in cues)
		{
			if (c != cue)
			{
				c.isCueCurrent = false;
			}
		}
		if (cue != null)
		{
			clip = cue.SelectCueClip();
			if (clip != null)
			{
				GetCueByName(cue.cueName).numberOfCueClipSelections++;
				GetCueByName(cue.cueName).totalNumberOfCueClipSelections++;
			}
		}
		return clip;
	}

	static void StorePrefab (GameObject obj)
	{
	}

}
