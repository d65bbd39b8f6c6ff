/*
 * Trigger zone that makes the duck react to thrown bread and eat it on its own. Once the throwing
 * phase has begun, bread landing within 0.2 of the duck scares it. From two pieces past Jalmera's
 * index onward, the duck swims to the bread after 5 s. Update then waits for the duck to stop
 * swimming and, 5 s later, targets that bread and enters eat mode. EAT_BREAD returns to IDLE once
 * the duck's own mode is IDLE.
 */
using UnityEngine;
using System.Collections;

public class DuckEatsJalmeraBread : MonoBehaviour {

	public DuckBehaviour duck;
	public BreadDrop breadDrop;
	
	public enum DuckBreadMode {
		IDLE,
		SWIM_TO_BREAD,
		EAT_BREAD
	};
	public DuckBreadMode duckBreadMode;
	
	private int breadToAutoEatID = -1;
	/// <summary>
	/// Prevents Update from starting a second WaitThenEatBread while one is pending.
	/// </summary>
	private bool waitingToEat = false;
	
	void OnTriggerEnter(Collider other) {
		if(other.CompareTag("Bread")) {
			if(breadDrop.currentDropBreadIndex > breadDrop.jalmeraDropBreadIndex) { // only if we're throwing
				if(Vector3.Distance(other.transform.position, duck.transform.position) < 0.2f) {
					duck.DuckScared();
				}
				
				// Auto-swimming starts only when the drop index is at least two past
				// jalmeraDropBreadIndex.
				if(breadDrop.currentDropBreadIndex > breadDrop.jalmeraDropBreadIndex+1) {
					StartCoroutine(WaitThenSwimToBread(other.GetComponent<DuckBreadEat>()));
				}
			}
		}
	}
	
	void Update() {
		if(duckBreadMode == DuckBreadMode.SWIM_TO_BREAD) {
				if(!duck.isSwimming && !waitingToEat) {
					waitingToEat = true;
					StartCoroutine(
							WaitThenEatBread());
				}
		} else if(duckBreadMode == DuckBreadMode.EAT_BREAD) {
			if(duck.duckMode == DuckBehaviour.DuckMode.IDLE) {
				duckBreadMode = DuckBreadMode.IDLE;
			}
		}
	}
	
	IEnumerator WaitThenSwimToBread(DuckBreadEat bread) {
		yield return new WaitForSeconds(5.0f);
		breadToAutoEatID = bread.id;
		breadDrop.SwimToBread(breadToAutoEatID);
		duckBreadMode = DuckBreadMode.SWIM_TO_BREAD;
	}
	
	IEnumerator WaitThenEatBread() {
		yield return new WaitForSeconds(5.0f);
		waitingToEat = false;
		// -1 means no bread is pending, so a stale wait does nothing.
		if(breadToAutoEatID >= 0) {
			breadDrop.TargetThisBread(breadToAutoEatID);
			duck.EnterEatMode();
			duckBreadMode = DuckBreadMode.EAT_BREAD;
			breadToAutoEatID = -1;
		}
	}
}
