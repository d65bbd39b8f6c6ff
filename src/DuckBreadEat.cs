/*
 * Represents a bread piece that can be eaten, thrown and tracked by BreadDrop. A collision or
 * trigger contact with any object in objectsThatCanEatMe calls GetEaten. GetEaten deactivates the
 * piece, turns off its eat trigger and hotspot, and reports its id to BreadDrop. Start detaches
 * the hotspots and trigger so they no longer move with the bread. DuplicateAndThrow clones the
 * piece, throws the clone along the camera's centre ray and hides the original until
 * ResetDuplicateAndThrow shows it again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DuckBreadEat : MonoBehaviour {
	public List<GameObject> objectsThatCanEatMe;
	
	public Transform breadHeaven;
	
	public DuckBehaviour duck;
	public JalmeraPondBehavior jalmera;
	
	public AC.Cutscene cutsceneOnThrow;
	
	public float maxThrowForce = 10f;
	public float minThrowForce;
	
	/// <summary>
	/// Velocity measured from the position change over each fixed step.
	/// </summary>
	public Vector3 currentVelocity = Vector3.zero;
	private Vector3 lastPosition = Vector3.zero;
	
	/// <summary>
	/// Index used by BreadDrop; -1 until it is set.
	/// </summary>
	public int id = -1;
	
	public AC.Hotspot swimToHotspot;
	public AC.AC_Trigger eatTrigger;
	public AC.Hotspot eatHotspot;
	
	public BreadDrop breadDrop;
	
	void Awake() {
		lastPosition = transform.position;
	}
	
	void Start() {
		if(swimToHotspot != null)
			swimToHotspot.transform.parent = null;
		if(eatTrigger != null)
			eatTrigger.transform.parent = null;
		if(eatHotspot != null)
			eatHotspot.transform.parent = null;
	}
	
	void OnCollisionEnter(Collision collision) {
		if(objectsThatCanEatMe != null && objectsThatCanEatMe.Count > 0) {
			foreach(GameObject obj in objectsThatCanEatMe) {
				if(collision.gameObject == obj) {
					GetEaten();
					break;
				}
			}
		}
	}
	
	void OnTriggerEnter(Collider collider) {
		if(objectsThatCanEatMe != null && objectsThatCanEatMe.Count > 0) {
			foreach(GameObject obj in objectsThatCanEatMe) {
				if(collider.gameObject == obj) {
					GetEaten();
					break;
				}
			}
		}
	}
	
	void FixedUpdate() {
		currentVelocity = (transform.position - lastPosition)/Time.deltaTime;
		lastPosition = transform.position;
	}
	
	public void GetEaten() {
		Debug.Log("Get Eaten: "+transform);
		PositionAtTarget posTarget = GetComponent<PositionAtTarget>();
		if(posTarget != null) 
			posTarget.enabled = false;
		transform.gameObject.SetActive(false);
		eatTrigger.TurnOff();
		eatHotspot.TurnOff();
		
		breadDrop.eatenID = id;
	}
	private void MoveToHeaven() {
		transform.position = breadHeaven.position;
		Debug.Log("Move TO Heaven: "+transform);
	}
	
	public void ResetEaten() {
		transform.gameObject.SetActive(true);
	}
	
	public void ResetDuplicateAndThrow() {
		GetComponent<Renderer>().enabled = true;
	}
	
	public void DuplicateAndThrow() {
		// The visible renderer acts as a guard: once thrown, the piece cannot be thrown again
		// until ResetDuplicateAndThrow re-enables it.
		if(GetComponent<Renderer>().enabled)
			StartCoroutine("ThrowIt");
	}
	
	private IEnumerator ThrowIt() {
	Debug.Log("Duplicate and Throw");
		
	// References to objects outside the cloned hierarchy stay shared, so the clone's hotspot
	// fields point at the same detached objects, which are re-pointed at the clone below.
	GameObject dup = Instantiate(gameObject) as GameObject;
	dup.GetComponent<PositionAtTarget>().enabled = false;
	dup.GetComponent<Rigidbody>().useGravity = true;
	dup.GetComponent<Rigidbody>().isKinematic = false;
	
	DuckBreadEat bread = dup.GetComponent<DuckBreadEat>();
	
	// reparent hotspots in next layer
	bread.swimToHotspot.GetComponent<PositionAtTarget>().target = dup.transform;
	bread.eatHotspot.GetComponent<PositionAtTarget>().target = dup.transform;
	bread.eatTrigger.GetComponent<PositionAtTarget>().target = dup.transform;
	
	// Waiting one frame lets the duplicate's position settle before the force is applied.
	yield return null; // wait to position duplicate
	
	// Force is random between minThrowForce and maxThrowForce, aimed through the centre of the
	// main camera's view.
	float throwForce = Random.Range(minThrowForce, maxThrowForce);
	Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f,0.5f,1));
		Vector3 vel = ray.direction.normalized;
		Debug.Log("Velocity of throw: "+vel*throwForce);
		dup.GetComponent<Rigidbody>().AddForce( vel*throwForce );
		dup.GetComponent<Collider>().isTrigger = false;
		
		GetComponent<Renderer>().enabled = false;
		
		breadDrop.JalmeraThrowBreadPiece(dup);
		// One second after the throw the cutscene runs; two seconds later Jalmera stops waiting
		// for a throw.
		yield return new WaitForSeconds(1f);
		if(cutsceneOnThrow != null)
			cutsceneOnThrow.Interact();
			
		yield return new WaitForSeconds(2f);
		if(jalmera != null)
			jalmera.waitingForThrow = false;
	}
	
	public void SwimToBread() {
		breadDrop.SwimToBread(id);
	}
	
	public void TargetThisBread() {
		breadDrop.TargetThisBread(id);
	}
}
