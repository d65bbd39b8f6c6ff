/*
 * Duck mouth trigger. Bread with collisionTag tells BreadDrop to wait before dropping, allows idle
 * nibbling after 0.25 s, and ends eating 0.25 s after that. In the editor it draws the mouth
 * sphere.
 */
using UnityEngine;
using System.Collections;

public class DuckMouth : MonoBehaviour {

	public BreadDrop breadDrop;
	public DuckBehaviour duckBehaviour;
	
	public string collisionTag = "Bread";
	
	private SphereCollider sphereCollider;
	
	void OnTriggerEnter(Collider other) {
		if(other.CompareTag(collisionTag)) {
			Debug.Log("Collider interact: "+name);
			StartCoroutine(WaitToExitEat());
			breadDrop.DoWaitToDrop();	
		}
	}
	
	// collider debug mouth
	void OnDrawGizmos() {
		if(sphereCollider == null)
			sphereCollider = GetComponent<SphereCollider>();
		// Using the local matrix makes the gizmo follow the collider's local centre, radius and
		// the object's scale.
		Gizmos.matrix = transform.localToWorldMatrix;
		Gizmos.color = new Color(1, 0.3f, 0, 0.8f);
		Gizmos.DrawSphere( sphereCollider.center, sphereCollider.radius );
	}
	
	IEnumerator WaitToExitEat() {
		yield return new WaitForSeconds(0.25f);
		duckBehaviour.EatWhileIdle();
		yield return new WaitForSeconds(0.25f);
		duckBehaviour.ExitEatMode();
	}
}
