/*
 * Raises Animator layer 1 to full weight, holds it, then fades it to zero, either on request or
 * automatically every 5–10 s with a random 3–6 s hold. The pointing flag blocks overlapping runs
 * and pauses the auto timer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class JalmeraPicnicInBoatAnimationControl : MonoBehaviour {

	Animator jalmeraAnim;
	public float pointUpTime = 1f;
	public float pointHoldTime = 3f;
	public float pointDownTime = 1f;
	public bool autoPoint = true;
	float autoPointTimer;
	bool pointing;

	void Start () {
		jalmeraAnim = GetComponent<Animator>();
		if(autoPoint){
			autoPointTimer = Random.Range(5f, 10f);
		}
	}

	void Update () {
		if(autoPoint && !pointing){
			autoPointTimer -= Time.deltaTime;
			if(autoPointTimer <= 0){
				//point
				Point(Random.Range(3f,6f));
				autoPointTimer = Random.Range(5f, 10f);
			}
		}
	}

	public void Point () {
		Point(pointHoldTime);
	}

	public void Point (float holdTime) {
		if(!pointing){
			StartCoroutine(Pointing(holdTime));
		}
	}

	/// <summary>
	/// The parameter shadows the pointHoldTime field. The rise starts from the current layer
	/// weight: with pointUpTime 1, at t = 0.5 the weight is halfway between the start and 1. The
	/// fall always starts from 1.
	/// </summary>
	IEnumerator Pointing (float pointHoldTime) {
		pointing = true;
		float t = 0;
		float startWeight = jalmeraAnim.GetLayerWeight(1);
		while(t <= pointUpTime){
			t += Time.deltaTime;
			jalmeraAnim.SetLayerWeight(1, Mathf.Lerp(startWeight, 1, t/pointUpTime));
			yield return 0;
		}
		yield return new WaitForSeconds(pointHoldTime);
		t = 0;
		while(t <= pointDownTime){
			t += Time.deltaTime;
			jalmeraAnim.SetLayerWeight(1, Mathf.Lerp(1, 0, t/pointDownTime));
			yield return 0;
		}
		pointing = false;
	}
}
