/*
 * DuckEat switches the mouth collider on and asks the DuckBehaviour on the same object to eat, if
 * Start found one.
 */
using UnityEngine;

public class FeedTheDuck : MonoBehaviour {

	public GameObject[] breadPieces;
	public Transform breadDropSpot;

	private DuckBehaviour duck;
	public SphereCollider duckMouth;
	
	void Start() {
		duck = GetComponent<DuckBehaviour>();
	}
	
	void DuckEat() {
		duckMouth.enabled = true;
		if(duck != null)
			duck.DuckEat();
	}
}
