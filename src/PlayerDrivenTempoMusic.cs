/*
 * Measures how fast the player clicks and maps the average gap between clicks to a StrumMode. Each
 * click after the first records the seconds since the previous beat, and the average covers the
 * last beatAverageCount gaps. When no click arrives for longer than noneThreshold, a gap of that
 * length is recorded, pulling the average back toward NONE.
 */
using System.Collections.Generic;
using UnityEngine;
using AC;

public class PlayerDrivenTempoMusic : MonoBehaviour
{
	public Hotspot musicHotspot;
	private Transform hotspotTransform;
	public PlayerInput playerInput;
	public bool hasStrummed;

	public StrumMode strumMode;
	private int hotspotLayer = -1;
	public float currentTempo;
	public List<float> beatLengths;
	public float lastBeatTime;
	public float noneThreshold = 3f;
	public float minimalThreshold = 2f;
	public float partialThreshold = 1f;
	public float fullThreshold = 0.5f;
	private bool isFirstBeat = true;
	public int beatAverageCount = 3;

	public enum StrumMode
	{
		NONE,
		MINIMAL,
		PARTIAL,
		FULL
	}

	private void Start()
	{
		currentTempo = noneThreshold;
		strumMode = StrumMode.NONE;
		isFirstBeat = true;
		beatLengths = new List<float>(beatAverageCount);
		playerInput = GameObject.FindWithTag("GameEngine").GetComponent<PlayerInput>();
		hotspotTransform = musicHotspot.transform;
		hotspotLayer = LayerMask.NameToLayer(KickStarter.settingsManager.hotspotLayer);
	}

	private void Update()
	{
		if (playerInput.mouseState == MouseState.SingleClick)
		{
			// The first click only starts the clock, because there is no earlier beat to measure
			// from.
			if (isFirstBeat) {
				lastBeatTime = Time.time;
				isFirstBeat = false;
				return;
			}
			RegisterBeat(Time.time - lastBeatTime);
			hasStrummed = true;
		}
		else
		{
			hasStrummed = false;
		}
		// RegisterBeat resets lastBeatTime, so an idle player adds one 3-second gap every 3
		// seconds; after 9 idle seconds the average is 3, above minimalThreshold 2, giving NONE.
		if (Time.time - lastBeatTime > noneThreshold)
			RegisterBeat(noneThreshold);
		// Examples: gaps 0.4, 0.6 and 0.5 average 0.5, giving FULL; gaps 0.8, 1.0 and 1.2 average
		// 1.0, giving PARTIAL.
		if (currentTempo <= fullThreshold)
			strumMode = StrumMode.FULL;
		else if (currentTempo <= partialThreshold)
			strumMode = StrumMode.PARTIAL;
		else if (currentTempo <= minimalThreshold)
			strumMode = StrumMode.MINIMAL;
		else
			strumMode = StrumMode.NONE;
	}

	private void RegisterBeat(float beatLength)
	{
		// Dropping the oldest gap keeps a sliding window of at most beatAverageCount entries.
		beatLengths.Add(beatLength);
		if (beatLengths.Count > beatAverageCount)
			beatLengths.RemoveAt(0);
		currentTempo = 0;
		for (int i = 0; i < beatLengths.Count; i++)
		{
			currentTempo += beatLengths[i];
		}
		currentTempo /= beatLengths.Count;
		lastBeatTime = Time.time;
	}
}
