/*
 * Drives a scripted picnic scene in which a talking character, a pug and props are animated
 * through Animator triggers, layer weights and voice clips. BubblesStarted begins the bubble
 * phase, and interestedInBubblesTime seconds later it enables the pancake loop in Update, where
 * the character repeatedly fetches a pancake for the pug to eat. Pointing at bubbles, clapping,
 * talking and the pug's glances run as coroutines and Invokes. They coordinate through shared
 * flags (pointing, clapping, eating, jalmeraTalking, pugLooking), which they check before acting
 * or wait on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PicnicAnimationControl : MonoBehaviour {
	public Animator jalmeraAnim;
	public Animator pugAnim;
	public Animator forkAnim;
	public Animator pancakeAnim;
	
	public Animator mugAnim;
	
	public ManagedSound jalmeraLaughSound;
	public ManagedSound manjuEat;
	public ManagedSound manjuWhine;
	
	[HideInInspector]public Transform bubbleToPointAt;
	public Transform jalmeraTransform;
	
	/// <summary>
	/// Seconds after BubblesStarted before the pancake phase begins.
	/// </summary>
	public float interestedInBubblesTime = 120f;
	public float manjuEatPancakeTimeMin = 5f;
	public float bubblePointTransitionTime = 1f;
	public float timeToPointAtBubble = 3f;
	
	/// <summary>
	/// Base pause between pancakes; each actual pause is a random value between this and twice
	/// this.
	/// </summary>
	public float timeToGrabAnotherPancake = 10f;
	
	/// <summary>
	/// Cleared by JalmeraPointAtBubble when the bubble is unseen or out of reach, which ends
	/// BubblePoint's pointing loops early.
	/// </summary>
	bool bubbleInJoelsView = false;
	
	bool pointing = false;

	SkinnedMeshRenderer pancakeRenderer;

	void Awake(){
		pancakeRenderer = pancakeAnim.gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
	}
	
	void Start(){
		pancakeRenderer.enabled = false;
	}
	
	
	public bool timeToEat = false;
	float grabAnotherPancakeTimer = 0f;
	
	bool hasFork = false;
	
	bool eating = false;

	bool clapping = false;

	bool jalmeraTalking = false;
	bool pugLooking = false;
	
	float _pugLookTimer = 0f;
	
	public bool exited = false;
	
	public bool suspendIdles = false;
	
	enum JalmeraTalkType{
		INTRO1 = 0,
		INTRO2 = 1,
		PANCAKE_INTRO = 2,
		MANJU_PANCAKE = 3,
		PANCAKE = 4,
		BUBBLE_INTRO = 5,
		MANJU_BUBBLES = 6,
		BUBBLES = 7,
		ACTION = 8
	}
	
	JalmeraTalkType jalmeraTalkType;
	
	public ManagedSound jalmeraTalk;
	
	bool jalmeraShouldTalkPancake = false;
	
	bool bubblesStarted = false;

	/// <summary>
	/// Indices of voice clips already played; GrabJalmeraTalkingClip skips these so clips in a
	/// range do not repeat.
	/// </summary>
	List<int> jalmeraTalkUsedClips = new List<int>();

	void Update () {
		if (!exited){
			
			// A new pancake is fetched only when none is being eaten and there is no clap, and the
			// timer only counts down under the same conditions.
			if (timeToEat && !eating && !suspendIdles && !clapping){
				if (grabAnotherPancakeTimer <= 0){
					// r is 0 to 3. A 3 also makes the pug bark. Values 1 to 3 (three in four)
					// queue a PANCAKE line, and 0 plays a MANJU_PANCAKE line now.
					int r = Random.Range(0, 4);
					if (r > 2) pugAnim.SetTrigger("Bark");
					
					if (r > 0) jalmeraShouldTalkPancake = true;
					else{
						JalmeraTalk(JalmeraTalkType.MANJU_PANCAKE);
					}
					
					PickupPancake();
					grabAnotherPancakeTimer = Random.Range(timeToGrabAnotherPancake, timeToGrabAnotherPancake * 2);					
					
				}else{			
					// PickupPancake sets eating, so this branch is not reached again until
					// DoneEating clears it; the queued PANCAKE line therefore plays on the first
					// frame after the pug has eaten.
					if (jalmeraShouldTalkPancake) {
						jalmeraShouldTalkPancake = false;
						JalmeraTalk(JalmeraTalkType.PANCAKE);
					}
					grabAnotherPancakeTimer -= Time.deltaTime;
				}
			}
	
			// The pug glances at the character after every three seconds spent neither looking nor
			// eating.
			if (!pugLooking && !eating){
				_pugLookTimer += Time.deltaTime;
				if (_pugLookTimer > 3){ 
					PugLook();
					_pugLookTimer = 0;
				}
			}
			
		}
	}
	
	public void BubblesStarted(){
		bubblesStarted = true;
		// Index 9 maps to BUBBLE_INTRO.
		JalmeraTalk(9);
		Invoke("TimeToEat", interestedInBubblesTime);
	}
	
	void TimeToEat(){
		Debug.Log("Time to eat pancakes");
		StartCoroutine("DoTimeToEat");
	}
	
	IEnumerator DoTimeToEat(){
		JalmeraTalk(JalmeraTalkType.PANCAKE_INTRO);
		
		yield return new WaitForSeconds(1);
		timeToEat = true;
	}
	
	public void PointYesOrNo(Transform bubble){
		if (!pointing){
			// Points with a one-in-two chance, and only when not already pointing.
			int t = Random.Range(0, 2);
			if (t == 0){
				PointAtBubble(bubble);
			}
		}
	}
	
	public void PointAtBubble(Transform bubble){
		if (!pointing){
			bubbleToPointAt = bubble;
			bubbleInJoelsView = true;
			// The pointing time is a random 1 to 1.5 times timeToPointAtBubble, and it includes
			// the fade-in.
			StartCoroutine("BubblePoint", Random.Range(timeToPointAtBubble, timeToPointAtBubble * 1.5f));
		}
	}
	
	
	/// <summary>
	/// Waits out any clap, may speak, then fades layer 1 in over bubblePointTransitionTime while
	/// aiming. It keeps aiming while the bubble stays in view, then fades out and may clap.
	/// </summary>
	IEnumerator BubblePoint(float pointTime){
		pointing = true;
		while (clapping) yield return new WaitForSeconds(0.5f);
		
		float t = 0;
		float pt = 0;
		pointing = true;

		
		
		if (bubblesStarted && !timeToEat && !jalmeraTalking && !jalmeraTalk.source.isPlaying){
			// Talking needs the bubble phase and a silent voice. A talk value of 2 or 3 (half the
			// time) picks BUBBLES, and 0 or 1 picks MANJU_BUBBLES.
			int talk = Random.Range(0, 4);
			
			
			if (talk > 1) JalmeraTalk(JalmeraTalkType.BUBBLES);
			else JalmeraTalk(JalmeraTalkType.MANJU_BUBBLES);
		}
		
		

		while (!timeToEat && bubbleInJoelsView && t <= bubblePointTransitionTime){
			t += Time.deltaTime;
			jalmeraAnim.SetLayerWeight(1, Mathf.Lerp(0, 1, t/bubblePointTransitionTime));
			JalmeraPointAtBubble();
			yield return 0;
		}
		
		pt = t;
		
		while (!timeToEat && bubbleInJoelsView && pt <= pointTime){
			pt += Time.deltaTime;
			if (bubbleInJoelsView) JalmeraPointAtBubble();
			yield return 0;
		}
		
		t = 0;
		
		
		// Fades out from the weight actually reached rather than from 1, so a bubble lost during
		// the fade-in gives no jump.
		float layerWeight = jalmeraAnim.GetLayerWeight(1);
		
		while (t <= bubblePointTransitionTime){
			t += Time.deltaTime;
			jalmeraAnim.SetLayerWeight(1, Mathf.Lerp(layerWeight, 0, t/bubblePointTransitionTime));
			yield return 0;
		}
		
		pointing = false;
		jalmeraAnim.SetFloat("DownUp", 0);
		jalmeraAnim.SetFloat("LeftRight", 0);
		
		// After a short pause, claps with a one-in-two chance if nothing started pointing or
		// clapping meanwhile.
		yield return new WaitForSeconds(0.3f);
		if (!pointing && !clapping){
			int r = Random.Range(0, 2);
			
			if (r > 0) JalmeraClap();
		}
	}
	
	/// <summary>
	/// Maps the bubble's direction, relative to jalmeraTransform, onto the DownUp and LeftRight
	/// blend values. It clears bubbleInJoelsView instead when the bubble is missing, not rendered,
	/// or outside the reachable angles.
	/// </summary>
	void JalmeraPointAtBubble(){
		if (bubbleToPointAt == null || !bubbleToPointAt.gameObject.GetComponent<MeshRenderer>().isVisible){
			bubbleInJoelsView = false;
			return;
		}
		
		float DownUp = 0;
		float LeftRight = 0;
		
		float angleUp = Vector3.Angle(bubbleToPointAt.position - jalmeraTransform.position, jalmeraTransform.up);
		
		if (angleUp > 115){
			bubbleInJoelsView = false;
			return;
		}
		
		// DownUp is 1.36 minus angle/115, clamped to 0..1: anything within about 41.4° of up gives
		// 1, 90° gives about 0.58, and 115° gives 0.36.
		DownUp = Mathf.Clamp01(1.36f - Mathf.Clamp(angleUp, 0, 115)/115);
		
		float angleRight =  Vector3.Angle(bubbleToPointAt.position - jalmeraTransform.position, jalmeraTransform.right);
		
		if (angleRight < 15 || angleRight > 145){
			bubbleInJoelsView = false;
			return;
		}
		
		 
		// Angles of 15 to 90° from the right axis map from 1 to 0 (52.5° gives 0.5); angles of 90
		// to 145° map from 0 to -1 (117.5° gives -0.5).
		if (angleRight <= 90) LeftRight = 1 - (Mathf.Clamp(angleRight - 15, 0, 75)/75);
		else LeftRight = -1 * (Mathf.Clamp(angleRight - 90, 0, 55)/55);
		
		jalmeraAnim.SetFloat("DownUp", DownUp);
		jalmeraAnim.SetFloat("LeftRight", LeftRight);
	}
	
	public void GrabFork(){
		jalmeraAnim.SetTrigger("Grab");
		forkAnim.SetTrigger("Grab");
		hasFork = true;
	}
	
	/// <summary>
	/// Shows the pancake and triggers the grab, and about three seconds later GrabPancake hands it
	/// to the pug. eating stays true until DoneEating, which pauses Update's pancake loop and the
	/// pug's idle glances.
	/// </summary>
	public void PickupPancake(){
		eating = true;
		
		
		jalmeraAnim.SetTrigger("Grab");
		forkAnim.SetTrigger("Grab");
		pancakeRenderer.enabled = true;
		pancakeAnim.SetTrigger("PickUp");
		
		// A pug already mid-glance is not redirected; ManjuStopLookAndEat stops that glance later
		// anyway.
		if (!pugLooking) StartCoroutine("ManjuLookAtPancake");
		
		Invoke("GrabPancake", Random.Range(2.9f, 3.0f));
	}
	
	/// <summary>
	/// The same eatTime drives both DoneEating and the eating sound. Three times in four, a clap is
	/// also scheduled 1.5 to 2 seconds later.
	/// </summary>
	void GrabPancake(){
		
		StartCoroutine("ManjuStopLookAndEat");
		
		float eatTime = Random.Range(manjuEatPancakeTimeMin, manjuEatPancakeTimeMin * 2f);
		Invoke("DoneEating", eatTime);
		
		StartCoroutine("ManjuEatSound", eatTime);
		
		if (Random.Range(0, 4) > 0) Invoke("JalmeraClap", Random.Range(1.5f, 2f));	
	}
	
	/// <summary>
	/// Ramps the eat sound's volume factor up over 98% of eatTime, then fades it out over 0.3
	/// seconds; for an eatTime of 5 it peaks at 4.9 seconds and is silent at about 5.2.
	/// </summary>
	IEnumerator ManjuEatSound(float eatTime){
		float t = 0;
		float _eatTime = eatTime * 0.98f;
		
		
		while (t <= _eatTime){
			t += Time.deltaTime;
			manjuEat.externalVolumeFactor = Mathf.Lerp(0, 1, t/_eatTime);
			yield return 0;
		}
		
		t = 0;
		float fadeTime = 0.3f;
		
		while (t < fadeTime){
			t += Time.deltaTime;
			manjuEat.externalVolumeFactor = Mathf.Lerp(1, 0, t/fadeTime);
			
			yield return 0;
		}
		
	}
	
	public void Bark(){
		if (!exited && !eating){
			pugAnim.SetTrigger("Bark");
		}
	}
	
	/// <summary>
	/// Public entry by index: only 0, 1, 2 and 9 map to a line, and any other value does nothing.
	/// </summary>
	public void JalmeraTalk(int idx){
		if (idx == 0) JalmeraTalk(JalmeraTalkType.INTRO1); 
		else if (idx == 1) JalmeraTalk(JalmeraTalkType.INTRO2); 
		else if (idx == 2) JalmeraTalk(JalmeraTalkType.PANCAKE_INTRO); 
		else if (idx == 9) JalmeraTalk(JalmeraTalkType.BUBBLE_INTRO); 
	}
	
	void JalmeraTalk(JalmeraTalkType _talkType){
		StopCoroutine("JalmeraTalkType");
		StartCoroutine("DoJalmeraTalk", _talkType);
	}
	
	/// <summary>
	/// Waits in one-second steps while another line or a clap is active, then claims jalmeraTalking
	/// and picks a clip for the type. It holds the flag until the clip has finished.
	/// </summary>
	IEnumerator DoJalmeraTalk(JalmeraTalkType _talkType){
		while (jalmeraTalking || clapping){
			yield return new WaitForSeconds(1);
		}
		
		jalmeraTalking = true;
		
		int idx = -1;
		
		if (_talkType == JalmeraTalkType.INTRO1){
			idx = 0;
			JalmeraLookAndPointAtYou();
			yield return new WaitForSeconds(1);
		}else if (_talkType == JalmeraTalkType.INTRO2){
			idx = 1;
		}else if (_talkType == JalmeraTalkType.PANCAKE_INTRO){
			Debug.Log("jalmera talk pancake intro");
			idx = 2;
		}else if (_talkType == JalmeraTalkType.MANJU_PANCAKE){
			Debug.Log("jalmera talk manju pancake");
			yield return new WaitForSeconds(1.5f);
			idx = GrabJalmeraTalkingClip(7, 8);
		}else if (_talkType == JalmeraTalkType.PANCAKE){
			Debug.Log("jalmera talk pancake");
			idx = GrabJalmeraTalkingClip(3, 6);
		}else if (_talkType == JalmeraTalkType.BUBBLE_INTRO){
			idx = 9;
		}else if (_talkType == JalmeraTalkType.BUBBLES){
			yield return new WaitForSeconds(Random.Range(0.5f, 1.5f));
			idx = GrabJalmeraTalkingClip(10, 14);
			// Once clips 10 to 14 are used up, clip 15 is the last fallback for BUBBLES;
			// MANJU_BUBBLES tries 15 first instead.
			if (idx == -1 && !jalmeraTalkUsedClips.Contains(15)) idx = 15;
		}else if (_talkType == JalmeraTalkType.MANJU_BUBBLES){
			if (!jalmeraTalkUsedClips.Contains(15)) idx = 15;
			else idx = GrabJalmeraTalkingClip(10, 14);
		}else if (_talkType == JalmeraTalkType.ACTION){
			idx = -1;
		}
		
		if (idx >= 0){
			jalmeraTalk.PlayAtIndex(idx);
			jalmeraTalkUsedClips.Add(idx);
			
			// After half a second, if the clip is still playing, waits out its remainder (clip
			// length minus playback time) before releasing the flag.
			yield return new WaitForSeconds(0.5f);
			
			if (jalmeraTalk.source.isPlaying) yield return new WaitForSeconds(jalmeraTalk.source.clip.length - jalmeraTalk.source.time);
			
			jalmeraTalking = false;
		}else{
			jalmeraTalking = false;
			Debug.Log("JalmeraTalk: no more clips for this action");
		}
		
		
	}
	
	/// <summary>
	/// Returns the first index from start to end not yet in jalmeraTalkUsedClips, or -1 when all
	/// are used; for example, with 3 and 4 used, (3, 6) returns 5.
	/// </summary>
	int GrabJalmeraTalkingClip(int start, int end){
		int t = start;
		while(jalmeraTalkUsedClips.Contains(t)){
			if (t < end) t++;
			else t = -1;
		}
		
		return t;
	}
	
	void JalmeraLookAndPointAtYou(){
		StartCoroutine("DoJalmeraLookAndPointAtYou");
	}
	
	/// <summary>
	/// Raises layer 1 and aims at DownUp 0.5, LeftRight -0.7 over one second, holds for 7.5
	/// seconds, then eases back over one second.
	/// </summary>
	IEnumerator DoJalmeraLookAndPointAtYou(){
		
		float t = 0;
		float time = 1;
		float DownUp = 0;
		float LeftRight = 0;
		while (t < time){
			DownUp = Mathf.Lerp(0, 0.5f, t/time);
			LeftRight = Mathf.Lerp(0, -0.7f, t/time);
			jalmeraAnim.SetFloat("DownUp", DownUp);
			jalmeraAnim.SetFloat("LeftRight", LeftRight);
			jalmeraAnim.SetLayerWeight(1, Mathf.Lerp(0, 1, t/time));
			t += Time.deltaTime;
			yield return 0;
		}
		
		t = 0;
		yield return new WaitForSeconds(7.5f);
		
		while (t < time){
			DownUp = Mathf.Lerp(0.5f, 0, t/time);
			LeftRight = Mathf.Lerp(-0.7f,0, t/time);
			jalmeraAnim.SetFloat("DownUp", DownUp);
			jalmeraAnim.SetFloat("LeftRight", LeftRight);
			jalmeraAnim.SetLayerWeight(1, Mathf.Lerp(1, 0, t/time));
			t += Time.deltaTime;
			yield return 0;
		}
	}
	
	void JalmeraTalking(){
		jalmeraTalking = !jalmeraTalking;
	}
	
	/// <summary>
	/// A clap starts only from an Idle or IdleFork clip on layer 0 with no line playing. It cancels
	/// pointing by zeroing layer 1, and it holds clapping for 3.3 seconds until JalmeraClapping
	/// flips it back.
	/// </summary>
	void JalmeraClap(){
		if (jalmeraAnim.GetCurrentAnimatorClipInfo(0)[0].clip.name == "Idle"
			|| jalmeraAnim.GetCurrentAnimatorClipInfo(0)[0].clip.name == "IdleFork"){
			
			if (!jalmeraTalking && !jalmeraTalk.source.isPlaying){
				if (pointing){
					jalmeraAnim.SetLayerWeight(1, 0);
					pointing = false;
				}
				jalmeraAnim.SetTrigger("Clap");
				
				if (timeToEat) forkAnim.SetTrigger("Clap");

				clapping = true;
				Invoke("JalmeraClapping", 3.3f);
				
				if (Random.Range(0, 2) > 0) JalmeraLaugh();
			}
		
		}
		
	}
	
	void JalmeraClapping(){
		clapping = !clapping;
	}
	
	/// <summary>
	/// Only fires the Clap trigger when laugh is false; no flags change, and true does nothing.
	/// </summary>
	public void JalmeraClap(bool laugh){
		if (!laugh){
			jalmeraAnim.SetTrigger("Clap");
		}
	}
	
	public void JalmeraLaugh(){
		if (!jalmeraTalking && !jalmeraTalk.source.isPlaying){
			jalmeraLaughSound.Play();
		}
	}
	
	/// <summary>
	/// Skips when a laugh is already playing, whereas the no-argument version checks the voice
	/// source instead.
	/// </summary>
	public void JalmeraLaugh(int index){
		if (!jalmeraLaughSound.source.isPlaying){
			jalmeraLaughSound.PlayAtIndex(index);
		}
	}
	
	/// <summary>
	/// Ends the eating phase, so Update can resume the pancake countdown and the pug's glances.
	/// </summary>
	void DoneEating(){
		eating = false;
		pugAnim.SetTrigger("Idle");
		mugAnim.SetTrigger("Idle");
		pancakeRenderer.enabled = false;
	}
	
	void PugLook(){
		 if (!pugLooking){
		 	StartCoroutine("PugLookAtJalmera");
		 }
	}
	
	void PugWhine(){
		if (!manjuWhine.source.isPlaying) manjuWhine.Play();
	}
	
	/// <summary>
	/// Fades the pug's layer 1 in over 0.3 to 0.7 seconds, then barks or whines (one in three
	/// each). It holds for 4 to 7 seconds, fades out over 0.2 to 0.4 seconds, and may whine a
	/// second later. pugLooking stays set throughout, so Update starts no second glance.
	/// </summary>
	IEnumerator PugLookAtJalmera(){
		pugLooking = true;
		
		float t = 0;
		float lookSpeed = Random.Range(0.3f, 0.7f);
		while (t <= lookSpeed){
			t += Time.deltaTime;
			
			pugAnim.SetLayerWeight(1, Mathf.Lerp(0, 1, t/lookSpeed));
			
			yield return 0;
		}
		
		int talk = Random.Range(0, 3);
		
		if (talk > 1) pugAnim.SetTrigger("Bark");
		else if (talk > 0) PugWhine();
		
		yield return new WaitForSeconds(Random.Range(4f, 7f));
		
		t = 0;
		lookSpeed = Random.Range(0.2f, 0.4f);
		while (t <= lookSpeed){
			t += Time.deltaTime;
			
			pugAnim.SetLayerWeight(1, Mathf.Lerp(1, 0, t/lookSpeed));
			
			yield return 0;
		}
		
		if (Random.Range(0, 2) > 0) Invoke("PugWhine", 1);
		
		pugLooking = false;
	}
	
	/// <summary>
	/// Stops any glance, fades layer 1 from its current weight to 0 within 0.1 seconds, and then
	/// resets pugLooking itself, because the stopped coroutines never reach their own reset.
	/// </summary>
	IEnumerator ManjuStopLookAndEat(){
		StopCoroutine("PugLookAtJalmera");
		StopCoroutine("ManjuLookAtPancake");
		
		float t = 0;
		float lookSpeed = 0.1f;
		float startWeight = pugAnim.GetLayerWeight(1);
		while (t <= lookSpeed){
			t += Time.deltaTime;
			
			pugAnim.SetLayerWeight(1, Mathf.Lerp(startWeight, 0, t/lookSpeed));
			
			yield return 0;
		}
		
		pugLooking = false;
		
		pugAnim.SetTrigger("Grab");
		pancakeAnim.SetTrigger("Eat");
		mugAnim.SetTrigger("Eat");
	}
	
	IEnumerator ManjuLookAtPancake(){
		// This coroutine leaves pugLooking set; ManjuStopLookAndEat clears it about three seconds
		// later.
		pugLooking = true;
		
		float t = 0;
		float lookSpeed = Random.Range(0.2f, 0.3f);
		float startWeight = pugAnim.GetLayerWeight(1);
		while (t <= lookSpeed){
			t += Time.deltaTime;
			
			pugAnim.SetLayerWeight(1, Mathf.Lerp(startWeight, 1, t/lookSpeed));
			
			yield return 0;
		}
	}
	
}
