/*
 * Plays Adventure Creator cutscenes in response to narrative events, one at a time and in arrival
 * order. Init builds a lookup from event to cutscene. Matching events append to a queue, whose
 * head plays, and a coroutine polls it each frame until its actions finish. When a cutscene
 * finishes, the next one in the queue plays.
 */
using UnityEngine;
using AC;
using System.Collections;
using System;
using System.Collections.Generic;

public class NarrativeCutsceneManager : Singleton<NarrativeCutsceneManager> 
{
	[Serializable]
	public class NarrativeCutscene 
	{
		public NarrativeEvents eventName;
		public Cutscene cutscene;
	}

	public NarrativeCutscene[] narrativeScenes;

	private bool _playingCutscene;

	private List<Cutscene> _queue = new List<Cutscene>();
	private Dictionary<int,Cutscene> _cutsceneDict = new Dictionary<int,Cutscene>();

	protected override void Init () {
		// If two entries share an event, the later one wins.
		for(int i = 0; i < narrativeScenes.Length; i ++) {
			NarrativeCutscene cur = narrativeScenes[i];
			_cutsceneDict[(int)cur.eventName] = cur.cutscene;
		}
		Events.instance.AddListener<NarrativeEvent>(OnNarrativeEvent);
		_playingCutscene = false;
	}

	private void OnNarrativeEvent (NarrativeEvent e) {
		Cutscene cutscene;
		// Events with no entry, or with a null cutscene, are ignored. While a cutscene is playing,
		// new ones only join the queue.
		if(_cutsceneDict.TryGetValue((int)e.name,out cutscene) &&
		   cutscene != null) {
			_queue.Add(cutscene);
			if(!_playingCutscene) {
				PlayCutscene(_queue[0]);
			}
		}
	}

	private void PlayCutscene(Cutscene cutscene) {
		cutscene.Interact();
		_playingCutscene = true;
		StartCoroutine("CheckCutsceneStatus",cutscene);
	}

	/// <summary>
	/// The head of _queue is always the cutscene being played, so RemoveAt(0) drops the one that
	/// just finished. The coroutine is started by name so that OnDestroy can stop it.
	/// </summary>
	private IEnumerator CheckCutsceneStatus(Cutscene cutscene) {
		while(cutscene.AreActionsRunning()) {
			yield return null;
		}
		_queue.RemoveAt(0);
		if(_queue.Count > 0) {
			PlayCutscene(_queue[0]);
		} else {
			_playingCutscene = false;
		}
	}

	private void OnDestroy() {
		Events.instance.RemoveListener<NarrativeEvent>(OnNarrativeEvent);
		StopCoroutine("CheckCutsceneStatus");
		Array.Clear(narrativeScenes,0,narrativeScenes.Length);
		_cutsceneDict.Clear();
	}
}
