/*
 * One clip of a Cue. parentCue is not serialized; Cue.Init sets it.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CueClip
{
	public enum SyncType { GRID, MARKER, IMMEDIATE }

	[NonSerialized]
	public Cue parentCue;
	public string clip = "";
	public string cueClipName = "";
	public List<int> syncPoints = new List<int>();
	public float delayTime;
	public SyncType syncType;
}
