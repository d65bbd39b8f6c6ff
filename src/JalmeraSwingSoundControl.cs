/*
 * Counts how long the swing keeps moving, and past a randomized goal plays one of two sounds. On
 * first trigger, both sound objects are reparented onto the swing seat; they go back to their
 * original parent when the swing is inactive or missing.
 */
using UnityEngine;


//Plays the "more" or "laugh" clip after x amount of seconds of swinging

public class JalmeraSwingSoundControl : MonoBehaviour {

	public float swingTime = 0f;
	public float swingTimeGoal = 5f;
	private float _baseSwingTimeGoal;
	
	public Transform jalmeraSwing;
	private Vector3 jalmeraLastPosition;
	
	public ManagedSound jalmeraLaugh;
	public ManagedSound jalmeraMore;
	
	private bool sourcesMoved = false;
	
	
	private Transform _parent;
	
	void Start () {
		// Remembers the original parent so the sources can be returned later.
		_parent = jalmeraLaugh.transform.parent;
		_baseSwingTimeGoal = swingTimeGoal;
	}
	
	void Update () {
		if (jalmeraLaugh != null && jalmeraMore != null) {
			if (jalmeraSwing != null && jalmeraSwing.gameObject.activeInHierarchy) {
				if (jalmeraSwing.position != jalmeraLastPosition ) {		
					jalmeraLastPosition = jalmeraSwing.position;
					// Time only builds while the swing moves every frame in a row.
					swingTime += Time.deltaTime;
					
					if (swingTime > swingTimeGoal) {
						
						if (!sourcesMoved) {
							//move the audio sources to the seat
							jalmeraLaugh.transform.parent = jalmeraSwing;
							jalmeraMore.transform.parent = jalmeraSwing;
							
							jalmeraMore.transform.position = jalmeraLaugh.transform.position = jalmeraSwing.position;
							sourcesMoved = true;
						}
						
						JalmeraRespond();
						swingTime = 0f;
						// The next goal is 80–130% of the base: a base of 5 gives 4 to 6.5 s.
						swingTimeGoal = _baseSwingTimeGoal * Random.Range(.8f, 1.3f);
					}
				} else {
					//at highest swing reset timer to prepare for next swing
					swingTime = 0f;
				}
			} else {			
				if (sourcesMoved) {
					jalmeraLaugh.transform.parent = _parent;
					jalmeraMore.transform.parent = _parent;
					
					jalmeraMore.transform.position = jalmeraLaugh.transform.position = _parent.position;
					sourcesMoved = false;
				}
			}
		
		} else {
			Debug.LogWarning("JalmeraSwingSoundControl is missing a reference to either jalmeraMore or jalmeraLaugh, fix that.");
		}
	}
	
	void JalmeraRespond() {
		if (jalmeraLaugh != null && jalmeraMore != null) {
			// The integer Range excludes 2, so r is 0 or 1, giving even odds for each clip.
			int r = Random.Range(0,2);
			
			if (r > 0) {
				jalmeraLaugh.Play();
			} else {
				jalmeraMore.Play();
			}
		}
	}
}
