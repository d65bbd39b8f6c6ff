/*
 * Runs a treat-and-trick routine between two Animators, jalmeraAnim and dogAnim, by setting their
 * integer and float parameters and firing Adventure Creator Cutscenes that switch prompts on and
 * off. StartInteraction offers a treat. GiveJalmeraTreat then either enables tricks or has the dog
 * pick the treat up. A trick, a thrown treat that is caught or dropped, or a treat handed over all
 * end in eating and then GoWildOrGetExcited. Shared flags carry state between the public entry
 * points: tricksEnabled, caughtTreat, droppedTreat, lastTrickID and the success timer. Several
 * coroutines are started by string name so that StopCoroutine can restart them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using AC;

public class JalmeraAndDogInteraction2 : MonoBehaviour {

	public Animator jalmeraAnim;
	public Animator dogAnim;
	public float trickTextGrowFactor = 1.3f;
	public float trickTextGrowTime = 1f;
	public Cutscene disableDogTricks;
	public Cutscene enableDogTricks;
	public Cutscene enableDogGetDown;
	public Cutscene disableDogGetDown;
	public Cutscene enableDogSitDown;
	public Cutscene disableDogSitDown;
	public Cutscene disableGiveJalmeraTreat;
	public Cutscene enableGiveJalmeraTreat;
	PlayerInteraction playerInteraction;
	public MeshRenderer doYouWantATreatText;
	public MeshRenderer dogGetDownText;
	public MeshRenderer dogSitDownText;
	public string[] dogGetDownTextVariations;
	public string[] dogSitDownTextVariations;
	public string[] dogWantATreatTextVariations;
	public Hotspot[] trickTextHotspots;
	private int lastTrickID = -1;
	public Cutscene[] trickCameraCutscenes;
	public Cutscene afterTrickCameraCutscene;
	public Cutscene backToDogPlayCutscene;
	public Cutscene getExcitedCutscene;
	public Cutscene getWildCutscene;
	public Cutscene eatTreatCutscene;
	public Cutscene balanceTreatCutscene;
	public Cutscene endThrowCutscene;
	public float dogRandomTime = 5f;
	public Transform treat;
	public Transform treatThrowTarget;
	public Transform treatDropTarget;

	private bool droppedTreat;
	private bool caughtTreat;
	private bool tricksEnabled;
	private bool lastIDAppliedToText;
	Vector3[] trickTextOriginalSizes;
	bool[] trickTextGrowing;
	bool[] trickTextGrown;
	bool[] trickTextShrinking;

	public DogSoundController dogSoundController;

	void Awake () {
		playerInteraction = GameObject.FindGameObjectWithTag("GameEngine").GetComponent<PlayerInteraction>();
		if(playerInteraction == null){
			Debug.LogWarning("playerInteraction not found");
		}
		ShowDogGetDownText(false);
		ShowDogSitDownText(false);
		// Starting one second past the window means the first GoWildOrGetExcited chooses
		// GetExcited: with the default 30, the timer starts at 31.
		timeSinceLastSuccess = goWildSuccessWindow + 1;
	}

	/// <summary>
	/// Clears trick and excite on both animators so each interaction starts from neutral states
	/// before the treat is offered.
	/// </summary>
	public void StartInteraction(){
		if(dogSoundController != null){
			dogSoundController.dogEnabled = true;
		}
		dogAnim.SetInteger("trick", 0);
		dogAnim.SetInteger("excite", 0);
		jalmeraAnim.SetInteger("excite", 0);
		JalmeraWantsTreat();
	}

	public void StopInteraction () {
		if(dogSoundController != null){
			dogSoundController.dogEnabled = false;
		}
	}

	public float goWildSuccessWindow = 30f;
	private int randomActionInt;
	private bool dogRandomIdle;
	private float dogRandomTimer;
	private float timeSinceLastSuccess;

	/// <summary>
	/// While dogRandomIdle is set, the dog gets a new random variant from 1 to 4 every
	/// dogRandomTime seconds (5 by default). When it is not set, the timer is held at zero so the
	/// next idle period waits a full interval.
	/// </summary>
	void Update () {
		if(dogRandomIdle){
			dogRandomTimer += Time.deltaTime;
			if(dogRandomTimer >= dogRandomTime){
				dogAnim.SetFloat("random", SetRandomActionInt(1,4));
				dogRandomTimer = 0;
			}
		}
		else{
			dogRandomTimer = 0;
		}
		// The timer runs all the time. GoWildOrGetExcited compares it to goWildSuccessWindow and
		// zeroes it on success.
		timeSinceLastSuccess += Time.deltaTime;
	}

	/// <summary>
	/// Random.Range with ints excludes its maximum, so the +1 makes max inclusive: (1,4) yields 1,
	/// 2, 3 or 4.
	/// </summary>
	int SetRandomActionInt (int min, int max) {
		return Random.Range(min,max+1);
	}

	public void JalmeraWantsTreat () {
		// A treat value of 2 is left alone. Any other value becomes 1.
		if(jalmeraAnim.GetInteger("treat") != 2){
			jalmeraAnim.SetInteger("treat", 1);
		}
		enableGiveJalmeraTreat.Interact();
	}

	public void GiveJalmeraTreat () {
		// Has no effect while a trick round is open.
		if(tricksEnabled){
			return;
		}
		disableGiveJalmeraTreat.Interact();
		// An excite value of 0 takes the quick path straight to tricks. Any other value means she
		// was excited, so the sit-down prompt is withdrawn and the dog picks the treat up.
		if(jalmeraAnim.GetInteger("excite") == 0){
			//Quick treat
			jalmeraAnim.SetInteger("treat", 0);
			dogRandomIdle = false;
			dogAnim.SetInteger("excite", 1);
			EnableDogTricks();
		}
		else{
			//Jalmera was excited, dog has to pickup treat after excited tricks were done randomly
			ShowDogSitDownText(false);
			disableDogSitDown.Interact();
			jalmeraAnim.SetInteger("treat", 0);
			jalmeraAnim.SetFloat("random", SetRandomActionInt(5, 7));
			DogPickUpTreat();
		}
	}

	public void DogPickUpTreat () {
		StartCoroutine(DoDogPickupTreat());
	}

	/// <summary>
	/// The dog holds trick 1 for two seconds, then both get random variants and the dog returns to
	/// trick 0 before the celebration is chosen.
	/// </summary>
	IEnumerator DoDogPickupTreat () {
		dogAnim.SetInteger("trick", 1);
		yield return new WaitForSeconds(2f);
		jalmeraAnim.SetFloat("random", SetRandomActionInt(1, 4));
		dogAnim.SetFloat("random", SetRandomActionInt(1, 4));
		dogAnim.SetInteger("trick", 0);
		GoWildOrGetExcited();
	}

	/// <summary>
	/// Clears the catch and drop flags for the new round. DroppedTreat reads caughtTreat and
	/// GoWildOrGetExcited reads droppedTreat, so stale values would carry over.
	/// </summary>
	public void EnableDogTricks () {
		caughtTreat = false;
		droppedTreat = false;
		enableDogTricks.Interact();
		tricksEnabled = true;
	}

	public void DisableDogTricks () {
		tricksEnabled = false;
		disableDogTricks.Interact();
	}

	public void ShowDogSitDownText (bool enabled) {
		if(enabled){
			TextMesh dogSitDownTextMesh = dogSitDownText.transform.GetComponent<TextMesh>();
			string currentText = dogSitDownTextMesh.text;
			string randomText = currentText;
			// With fewer than two variants the loop breaks after one draw, so it cannot spin
			// forever trying to find a different text.
			while(randomText == currentText){//prevent having the same text gain twice in a row
				randomText = dogSitDownTextVariations[Random.Range(0, dogSitDownTextVariations.Length)];
				if(dogSitDownTextVariations.Length < 2){
					break;
				}
			}
			dogSitDownTextMesh.text = randomText;
		}
		dogSitDownText.enabled = enabled;
	}

	public void ShowDogGetDownText (bool enabled) {
		if(enabled){
			TextMesh dogGetDownTextMesh = dogGetDownText.transform.GetComponent<TextMesh>();
			string currentText = dogGetDownTextMesh.text;
			string randomText = currentText;
			// Same single-variant exit as the sit-down prompt.
			while(randomText == currentText){//prevent having the same text gain twice in a row
				randomText = dogGetDownTextVariations[Random.Range(0, dogGetDownTextVariations.Length)];
				if(dogGetDownTextVariations.Length < 2){
					break;
				}
			}
			dogGetDownTextMesh.text = randomText;
		}
		dogGetDownText.enabled = enabled;
	}

	public void ShowDogWantATreat (bool enabled) {
	}

	public void DoDogTrick (int trickID) {
		// Tricks are disabled before the animation starts, so a second trick cannot be chosen
		// while one plays.
		DisableDogTricks();
		dogRandomIdle = false;
		StartCoroutine(DoDoDogTrick(trickID));
	}

	IEnumerator DoDoDogTrick (int trickID) {
		// trickID indexes trickCameraCutscenes and must be in range. Trick 0 sets trick 1, trick 1
		// sets trick 2, and trick 2 sets random 3. Trick 1 does not excite Jalmera.
		trickCameraCutscenes[trickID].Interact();
		switch (trickID) {
			case 0:
				dogAnim.SetInteger("trick", 1);
			break;
			case 1:
				dogAnim.SetInteger("trick", 2);
			break;
			case 2:
				dogAnim.SetFloat("random", 3);
			break;
		}
		SetLastTrickID(trickID);
		if(lastTrickID != 1){
			JalmeraGetsHappy();
		}
		yield return null;
	}

	public void AnimateTrick3 () {
		dogAnim.SetInteger("trick", 3);
	}

	public void DogDoneTrick () {
		afterTrickCameraCutscene.Interact();
		// After trick 1 the dog eats off the floor. Any other trick has Jalmera hand over the
		// treat.
		if(lastTrickID != 1){
			JalmeraGiveDogTreat();
		}
		else{
			DogEatOffFloor();
		}
	}

	public void ThrowTreat () {
		Debug.Log("ThrowTreat");
		StopCoroutine("doThrowTreat");
		StartCoroutine("doThrowTreat");
	}

	/// <summary>
	/// The throw has two phases. A 3-second ease-out tween carries the treat to treatThrowTarget,
	/// then OnPinnacle runs a 3-second ease-in tween to treatDropTarget. The start rotation is
	/// stored first so the spin is applied relative to it.
	/// </summary>
	IEnumerator doThrowTreat () {
		dogAnim.SetInteger("trick", 0);
		yield return new WaitForSeconds(0.2f);
		TweenParms parms = new TweenParms().Id("ThrowTreat").Prop("position", treatThrowTarget.position).Ease(EaseType.EaseOutSine).OnComplete(OnPinnacle).OnUpdate(OnUpdateThrow); 
		resetTreatRotation = treat.rotation;
		HOTween.To(treat, 3f, parms);
	}

	Quaternion resetTreatRotation;

	public void OnPinnacle () {
		Debug.Log("On Pinnacle");
		TweenParms parms = new TweenParms().Id("ThrowTreat").Prop("position", treatDropTarget.position).Ease(EaseType.EaseInSine).OnUpdate(OnUpdateThrow).OnComplete(OnDropped);
		HOTween.To(treat, 3f, parms);
	}

	public void OnUpdateThrow (TweenEvent evt) {
		// The tween position is the elapsed time of the current 3-second tween, divided by the
		// 6-second total. Within one phase, 1.5 s gives p = 0.25 and a 180° yaw. Resetting the
		// rotation on each update keeps the spin from accumulating.
		float p = evt.tween.position / 6f;
		treat.rotation = resetTreatRotation;
		treat.Rotate(Vector3.Lerp(Vector3.zero, new Vector3(0f, 720f, 0f), p));
	}

	public void Stop (IHOTweenComponent item) {
		Debug.Log("killing tween:" + item);
		item.Pause();
		item.Kill();
	}

	public void CatchTreat () {
		// The flag is set before the coroutine starts so that the later OnDropped call has no
		// effect.
		caughtTreat = true;
		StopCoroutine("DoCatchTreat");
		StartCoroutine("DoCatchTreat");
	}

	/// <summary>
	/// The timeline is: catch pose, one second, end the throw and switch camera, back to trick 0,
	/// one more second, then eat.
	/// </summary>
	IEnumerator DoCatchTreat () {
		dogAnim.SetInteger("trick", 2);
		yield return new WaitForSeconds(1f);//When the catching animation actually plays
		if(endThrowCutscene != null){
			endThrowCutscene.Interact();
		}
		afterTrickCameraCutscene.Interact();
		dogAnim.SetInteger("trick", 0);
		yield return new WaitForSeconds(1f);//time between caught animation and eating
		DogEatTreatAfterThrow();
	}

	public void DroppedTreat () {
		if(!caughtTreat){
			if(endThrowCutscene != null){
				endThrowCutscene.Interact();
			}
			// A drop makes GoWildOrGetExcited choose GetExcited and leaves the success timer
			// running.
			droppedTreat = true;
			Debug.Log("DroppedTreat");
			DogEatOffFloor();
		}
	}

	public void OnDropped () {
		Debug.Log("OnDropped Treat");
		DroppedTreat();
	}

	public void DogEatOffFloor () {
		StopCoroutine("DoDogEatOffFloor");
		StartCoroutine("DoDogEatOffFloor");
	}

	/// <summary>
	/// The dog holds the floor-eating pose for five seconds. DogEat and WatchDogEat then share one
	/// random duration of 1–2.5 s, so Jalmera's reaction ends as the dog finishes.
	/// </summary>
	IEnumerator DoDogEatOffFloor () {
		Debug.Log("DogEatOffFloor");
		afterTrickCameraCutscene.Interact();
		dogAnim.SetInteger("trick", -1);
		yield return new WaitForSeconds(5f);
		float dogEatTime = Random.Range(1f,2.5f);
		StartCoroutine(DogEat(dogEatTime));
		StartCoroutine(WatchDogEat(dogEatTime));
	}

	void SetLastTrickID (int id) {
		lastTrickID = id;
		lastIDAppliedToText = false;
	}

	public void JalmeraGetsHappy () {
		jalmeraAnim.SetInteger("excite", 1);
	}

	public void JalmeraBalanceTreat () {
		jalmeraAnim.SetInteger("treat", 1);
	}

	public void DogEatTreatAfterThrow () {
		float dogEatTime = Random.Range(1f,2.5f);
		StartCoroutine(DogEat(dogEatTime));
		jalmeraAnim.SetInteger("excite", 1);
		jalmeraAnim.SetFloat("random", SetRandomActionInt(1,3));
		jalmeraAnim.SetInteger("treat", 0);
		StartCoroutine(WatchDogEat(dogEatTime));
	}

	public void JalmeraGiveDogTreat () {
		jalmeraAnim.SetInteger("treat", 1);
		float dogEatTime = Random.Range(1f,2.5f);
		StartCoroutine(DogEat(dogEatTime));
		StartCoroutine(WatchDogEat(dogEatTime));
	}

	/// <summary>
	/// After the watch time Jalmera picks a random reaction from 1 to 3, unless the last trick was
	/// 1, and then drops the treat state back to 0.
	/// </summary>
	IEnumerator WatchDogEat (float watchTime) {
		yield return new WaitForSeconds(watchTime);
		if(lastTrickID != 1){
			jalmeraAnim.SetFloat("random", SetRandomActionInt(1,3));
		}
		jalmeraAnim.SetInteger("treat", 0);
	}

	IEnumerator DogEat (float eatTime) {
		if(eatTreatCutscene != null){
			eatTreatCutscene.Interact();
		}
		dogAnim.SetInteger("trick", 0);
		yield return new WaitForSeconds(eatTime);
		GoWildOrGetExcited();
	}

	/// <summary>
	/// Example: a success at 0 s zeroes the timer. If the next one comes at 20 s, 20 ≤ 30 with no
	/// drop, so the pair go wild; at 40 s they only get excited. Drops never zero the timer.
	/// </summary>
	public void GoWildOrGetExcited () {
		if(timeSinceLastSuccess <= goWildSuccessWindow && !droppedTreat){
			GoWildStart();
		}
		else{
			GetExcitedStart();
		}
		if(!droppedTreat){
			timeSinceLastSuccess = 0;
		}
	}

	/// <summary>
	/// Excitement sets Jalmera to 1 and the dog to 2. Going wild (below) uses 2 and 3.
	/// </summary>
	public void GetExcitedStart () {
		jalmeraAnim.SetInteger("excite", 1);
		dogAnim.SetInteger("excite", 2);
		if(getExcitedCutscene != null){
			getExcitedCutscene.Interact();
		}
	}

	public void GetExcited () {
		Debug.Log("Get Excited");
		// Each animator draws its own variant here. GoWild shares one draw so the pair move in
		// sync.
		jalmeraAnim.SetFloat("random", SetRandomActionInt(5, 7));
		dogAnim.SetFloat("random", SetRandomActionInt(1, 3));
	}

	public void GetExcitedEnd () {
		backToDogPlayCutscene.Interact();
	}

	public void GoWildStart () {
		jalmeraAnim.SetInteger("excite", 2);
		dogAnim.SetInteger("excite", 3);
		if(getWildCutscene != null){
			getWildCutscene.Interact();
		}
	}

	public void GoWild () {
		Debug.Log("Go Wild");
		int rand = SetRandomActionInt(1,3);
		jalmeraAnim.SetFloat("random", rand);
		dogAnim.SetFloat("random", rand);
	}

	public void GoWildEnd () {
		backToDogPlayCutscene.Interact();
	}

	/// <summary>
	/// Replaces the get-down prompt and its cutscene with the sit-down prompt and its cutscene.
	/// </summary>
	public void DogGetDown () {
		ShowDogGetDownText(false);
		disableDogGetDown.Interact();
		jalmeraAnim.SetInteger("excite", 1);
		dogAnim.SetInteger("excite", 2);
		ShowDogSitDownText(true);
		enableDogSitDown.Interact();
	}

	public void DogSitDown () {
		// A treat value of 2 returns to dog play and advances the treat state to 3.
		if(jalmeraAnim.GetInteger("treat") == 2){
			backToDogPlayCutscene.Interact();
			jalmeraAnim.SetInteger("treat", 3);
		}
		ShowDogSitDownText(false);
		disableDogSitDown.Interact();
		dogAnim.SetInteger("excite", 0);
		jalmeraAnim.SetFloat("random", SetRandomActionInt(1,4));
		jalmeraAnim.SetInteger("excite", 0);
		// Restarts the loop by offering a new treat 1–5 s later through Invoke by method name.
		Invoke("JalmeraWantsTreat", Random.Range(1f, 5f));
	}
}
