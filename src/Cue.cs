/*
 * A serializable music cue with its clips, trigger and silence settings and play counters. Init
 * clears the counters and points each CueClip back to this cue. SelectCueClip then picks a clip by
 * cueMultiClipMode and keeps the chosen index in playlistPosition.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Cue
{
	public enum CueType { PRIMARY, MENU, CUTSCENE, BYNAME, STINGER }

	public CueType cueType;
	public string cueName = "";
	public string triggerCue = "";
	public string menuName = "";
	public string menuStingerOnEnterName = "";
	public string menuStingerOnExitName = "";
	public string rpcName = "";
	public bool ignoreTriggerSync;
	public bool isCueCurrent;
	public bool menuTriggerStingerOnEnter;
	public bool menuTriggerStingerOnExit;
	public bool triggerRandomSet;
	public float menuCrossfadeTime = 1f;
	public float rpcValue;
	public float cueTotalPlayTime;
	public float totalCueTotalPlayTime;
	public float triggerModeTimeNumber, triggerModeTimeMin, triggerModeTimeMax;
	public float silenceTriggerTime, silenceTime, silenceTimeMin, silenceTimeMax;
	public int cueMultiClipMode;
	/// <summary>
	/// -1 means nothing picked yet, so the first in-turn pick lands on index 0.
	/// </summary>
	public int playlistPosition = -1;
	public int numberOfCueClipSelections;
	public int totalNumberOfCueClipSelections;
	public int triggerMode = 4;
	public int triggerModeRepeatsNumber, triggerModeRepeatsMin, triggerModeRepeatsMax;
	public int silenceOption;
	public int silenceTriggerRepeats;
	public List<CueClip> cueClips = new List<CueClip>();
	public List<float> rpcFlagValues = new List<float>();

	public void Init()
	{
		playlistPosition = -1;
		numberOfCueClipSelections = 0;
		totalNumberOfCueClipSelections = 0;
		cueTotalPlayTime = 0f;
		totalCueTotalPlayTime = 0f;
		isCueCurrent = false;
		triggerRandomSet = false;
		foreach (CueClip c in cueClips)
		{
			c.parentCue = this;
		}
	}

	// 0: every clip in turn, round again; 1: in turn, null after the last; 2: random; 3: by rpcValue between flags
	public CueClip SelectCueClip()
	{
		if (cueClips.Count == 0)
		{
			return null;
		}
		switch (cueMultiClipMode)
		{
			case 1:
				// With 3 clips the picks are 0, 1, 2, then null on every call until Init sets the
				// position back to -1.
				if (playlistPosition + 1 >= cueClips.Count)
				{
					return null;
				}
				playlistPosition++;
				break;
			case 2:
				playlistPosition = UnityEngine.Random.Range(0, cueClips.Count);
				break;
			case 3:
				playlistPosition = 0;
				// Keeps the last flag at or below rpcValue, and only flags that have a clip count.
				// With flags 0, 0.5, 1 and rpcValue 0.7 the pick is clip 1. If no flag matches,
				// clip 0 is used.
				for (int i = 0; i < rpcFlagValues.Count && i < cueClips.Count; i++)
				{
					if (rpcFlagValues[i] <= rpcValue)
					{
						playlistPosition = i;
					}
				}
				break;
			default:
				// Any other mode wraps around: with 3 clips, position 2 goes to 0.
				playlistPosition = (playlistPosition + 1) % cueClips.Count;
				break;
		}
		return cueClips[playlistPosition];
	}
}
