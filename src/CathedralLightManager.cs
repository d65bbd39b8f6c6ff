/*
 * Awake records each light's authored intensity, then zeroes and disables it. CueGroupByName
 * enables a group and fades it from its current intensities to the recorded ones over fadeTime,
 * while KillCueByName cuts it at once. Each group has at most one tracked fade, which either call
 * stops first. instance points at the latest one to awake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Named groups of scene lights: the lights start dark; a cue fades a group up to the intensities they were set to, a kill turns it off.
public class CathedralLightManager : MonoBehaviour
{
	[Serializable]
	public class LightGroup
	{
		public string name;
		public Light[] lights;
	}

	public static CathedralLightManager instance;
	public LightGroup[] groups;

	readonly Dictionary<Light, float> setIntensity = new Dictionary<Light, float>();
	readonly Dictionary<LightGroup, Coroutine> fades = new Dictionary<LightGroup, Coroutine>();

	void Awake()
	{
		instance = this;
		foreach (LightGroup g in groups)
			foreach (Light l in g.lights)
			{
				setIntensity[l] = l.intensity;
				l.intensity = 0f;
				l.enabled = false;
			}
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	LightGroup Find(string group)
	{
		foreach (LightGroup g in groups)
			if (g.name == group)
				return g;
		Debug.LogWarning("CathedralLightManager: no light group named " + group);
		return null;
	}

	public void CueGroupByName(string group, float fadeTime)
	{
		LightGroup g = Find(group);
		if (g == null)
			return;
		StopFade(g);
		foreach (Light l in g.lights)
			l.enabled = true;
		// The lights are enabled before the fade starts, so it begins from whatever intensity they
		// hold.
		fades[g] = StartCoroutine(Fade(g, fadeTime));
	}

	public void KillCueByName(string group)
	{
		LightGroup g = Find(group);
		if (g == null)
			return;
		StopFade(g);
		foreach (Light l in g.lights)
		{
			l.intensity = 0f;
			l.enabled = false;
		}
	}

	void StopFade(LightGroup g)
	{
		Coroutine c;
		if (fades.TryGetValue(g, out c) && c != null)
			StopCoroutine(c);
		// Removes the entry even when no fade was running.
		fades.Remove(g);
	}

	IEnumerator Fade(LightGroup g, float fadeTime)
	{
		// Starts from the current values, so a cue given mid-fade carries on from there.
		float[] from = new float[g.lights.Length];
		for (int i = 0; i < from.Length; i++)
			from[i] = g.lights[i].intensity;
		// With fadeTime 2, a light is halfway up at t = 1. A fadeTime of 0 or less skips the loop
		// and sets the final values at once.
		for (float t = 0f; t < fadeTime; t += Time.deltaTime)
		{
			for (int i = 0; i < from.Length; i++)
				g.lights[i].intensity = Mathf.Lerp(from[i], setIntensity[g.lights[i]], t / fadeTime);
			yield return null;
		}
		for (int i = 0; i < from.Length; i++)
			g.lights[i].intensity = setIntensity[g.lights[i]];
		fades.Remove(g);
	}
}
