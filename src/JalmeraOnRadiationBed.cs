/*
 * Drives a character through Animator parameters: integers for "Testing", "dance" and "breathing",
 * plus "Clapping" and "More" triggers. It also fires optional Cutscenes and swaps between two
 * skinned meshes. Dance starts a timed loop by string name, which StopDance stops by the same
 * name.
 */
using UnityEngine;
using System.Collections;
using AC;

public class JalmeraOnRadiationBed : MonoBehaviour {

	public SkinnedMeshRenderer jalmera;
	public SkinnedMeshRenderer jalmeraWhite;
	public Cutscene cutsceneJalmeraGetBall;
	public Cutscene cutsceneJalmeraStartGiveAway;
	public Cutscene cutsceneJalmeraGiveAway;
	private Animator animator;
	public bool dancing;
	private float startDiff = 1.0f ;
	private float startAtten = -0.33f;
	private int prevDance;

	void Awake () {
		animator = GetComponent<Animator>();
		// The white mesh starts hidden, so only the normal mesh shows until JalmeraInWhite swaps
		// them.
		jalmeraWhite.enabled = false;
	}
	
	void OnDisable () {
	}
	
	public void JalmeraInWhite () {
		jalmera.enabled = false;
		jalmeraWhite.enabled = true;
	}

	public void StandUp () {
		animator.SetInteger("breathing", 1);
	}

	public void HoldBall () {
		animator.SetInteger("Testing", 2);
	}

	public void Roar () {
		animator.SetInteger("Testing", 4);
	}

	public void Point () {
		animator.SetInteger("Testing", 3);
	}

	public void Sway() {
		animator.SetInteger("Testing", 1);
		animator.SetInteger("dance", 1);
	}

	public void Idle() {
		animator.SetInteger("Testing", 0);
	}

	public void StartGiveAway() {
		if(cutsceneJalmeraStartGiveAway != null){
			cutsceneJalmeraStartGiveAway.Interact();
			Debug.Log("Start Give Away");
		}
	}

	public void GiveAway() {
		if(cutsceneJalmeraGiveAway != null){
			cutsceneJalmeraGiveAway.Interact();
			Debug.Log("Give Away");
		}
	}

	public void GetBall() {
		if(cutsceneJalmeraGetBall != null){
			cutsceneJalmeraGetBall.Interact();
			Debug.Log("Get Ball");
		}
	}

	public void Clap () {
		animator.SetTrigger("Clapping");
	}

	public void Dance () {
		dancing = true;
		StartCoroutine("doDance");
	}

	public void StopDance () {
		StopCoroutine("doDance");
		// Setting dance to 0 after stopping the loop returns the animator to its non-dancing
		// value.
		animator.SetInteger("dance", 0);
	}


	/// <summary>
	/// Every two seconds, while dancing is set, the loop sets dance to 2 and draws the next value
	/// with Random.Range(1,4), which gives 1 to 3. It redraws up to twice when the value equals
	/// prevDance, so a repeat is less likely but still possible.
	/// </summary>
	IEnumerator doDance () {
		int dance = 1;
		while(dancing){
			if(dance == 1){
				animator.SetInteger("dance", 2);
			}
			else if(dance == 2){
				animator.SetInteger("dance", 2);
			}
			else if(dance == 3){
				animator.SetInteger("dance", 2);
			}
			else if(dance == 4){
				animator.SetTrigger("Clapping");
			}
			else if(dance == 5){
				animator.SetTrigger("More");
			}
			dance = Random.Range(1,4);
			if(dance == prevDance){
				dance = Random.Range(1,4);
			}
			if(dance == prevDance){
				dance = Random.Range(1,4);
			}
			prevDance = dance;
			yield return new WaitForSeconds(2f);
		}
	}
}
