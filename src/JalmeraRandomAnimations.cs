/*
 * Plays one of two reactions, but only while terminalToy.timeOfDayID is below animalEscapeStage.
 * RandomlyAnimateCo first waits for the laugh sound and toySpeaker to go silent. Then, two times
 * in three, it fires "More" with its sound and sets Point to 1 half a second later; otherwise it
 * sets Point to 1 directly. JalmeraLaugh cancels a pending reaction by name before laughing.
 */
using UnityEngine;
using System.Collections;

public class JalmeraRandomAnimations : MonoBehaviour {

	public ManagedSound jalmeraMore;
	public ManagedSound jalmeraLaugh;
	public AudioSource toySpeaker;
	private Animator animator;
	public TerminalToy terminalToy;
	public GameObject jalmeraLookAt;

	void Start () {
		animator = GetComponent<Animator>();
		if(animator == null){
			Debug.LogWarning("no animator");
		}
	}

	void RandomlyAnimate () {
		StopCoroutine("RandomlyAnimateCo");
		StartCoroutine("RandomlyAnimateCo");
	}

	public void JalmeraLaugh () {
		StopCoroutine("RandomlyAnimateCo");
		jalmeraLaugh.Play();
		animator.SetTrigger("Laugh");
	}

	/// <summary>
	/// Hides jalmeraLookAt while the laugh plays, polling every half second. The first check comes
	/// only after an initial half-second wait.
	/// </summary>
	IEnumerator KeepTriggerOffWhileLaugh () {
		jalmeraLookAt.SetActive(false);
		yield return new WaitForSeconds(0.5f);
		while(jalmeraLaugh.source.isPlaying){
			yield return new WaitForSeconds(0.5f);
		}
		jalmeraLookAt.SetActive(true);
	}

	IEnumerator RandomlyAnimateCo () {
		if(terminalToy.timeOfDayID < terminalToy.animalEscapeStage){
			int rand = Random.Range(0,3);
			while(jalmeraLaugh.source.isPlaying || toySpeaker.isPlaying){
				yield return new WaitForSeconds(1f);
			}
			if(rand < 2){
				animator.SetInteger("Point", 0);
				animator.SetTrigger("More");
				if(!jalmeraLaugh.source.isPlaying){
					jalmeraMore.Play();
				}
				yield return new WaitForSeconds(0.5f);
				animator.SetInteger("Point", 1);
			}
			else if(rand == 2){
				animator.SetInteger("Point", 1);
			}
		}
		yield return null;
	}
}
