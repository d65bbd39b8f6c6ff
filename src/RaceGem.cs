/*
 * Pickup gem that takes a random material at spawn, grows in from zero scale, bobs above its spawn
 * point and turns to face the first-person camera. A Wagon-tagged trigger contact, a call to Kill
 * or a RaceEndedEvent sets shrink. From then on, Update spins the gem ever faster, lifts it toward
 * one unit above its last bobbing position and destroys it once its scale magnitude falls below
 * 0.1.
 */
using UnityEngine;

public class RaceGem : MonoBehaviour {
	public Material[] gemMaterials;
	public RaceGemGenerator generator;
	public int index;
	Vector3 startPosition;
	float angle;
	
	float angleSpeed;
	
	public bool shrink;
	
	public float bobSpeed = 2.0f;
	public float bobDistance = 0.3f;
	
	public string wagonTag = "Wagon";
	
	ManagedSound pickupSound;
	Vector3 lastPosition;
	
	FirstPersonCamera firstPersonCamera;
	
	void Awake () {
		Events.instance.AddListener<RaceEndedEvent>(OnRaceEnded);
		
		startPosition = transform.position;
		transform.localScale = Vector3.zero;
		
		// The integer Random.Range excludes its upper bound, so index runs from 0 to Length - 1;
		// gemMaterials needs at least one entry.
		index = Random.Range(0, gemMaterials.Length);
		
		transform.Find("Plane").GetComponent<Renderer>().material = gemMaterials[index];
		// The object takes the material's name, and OnTriggerEnter checks that name for
		// "GemGlowBanana".
		transform.name = gemMaterials[index].name;
		
		GameObject soundManager = GameObject.Find("GemPickupSounds");
		if(soundManager != null){
			pickupSound = soundManager.GetComponent<ManagedSound>();
		}
	}
	
	public void OnTriggerEnter (Collider c) {
		if(c.CompareTag(wagonTag)){
			RaceManager.GetInstance().CollectGem(this);
			
			
			shrink = true;
			
			if (pickupSound != null) {
				pickupSound.PlayOnce(false);
			}
			
			if (name == "GemGlowBanana") {
				c.gameObject.GetComponent<GoKart>().DropBanana();
			}
		}
	}
	
	public void Kill () {
		shrink = true;
	}
	
	void OnDestroy () {
		Events.instance.RemoveListener<RaceEndedEvent>(OnRaceEnded);
	}
	
	void OnRaceEnded (RaceEndedEvent e) {
		shrink = true;
	}
	
	// Update is called once per frame
	void Update () {
		if(!shrink){
			// Each frame the scale covers 10% of the remaining gap to one, until its magnitude
			// reaches that of Vector3.one (about 1.732).
			if(transform.localScale.magnitude < Vector3.one.magnitude){
				transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one, 0.1f);
			}
			
			angle += Time.deltaTime * bobSpeed;
			
			// The sine is remapped to 0..1, so the gem rises between 0 and bobDistance above its
			// start (0 to 0.3 by default), with a period of 2π / bobSpeed, about 3.14 s.
			Vector3 offset = Vector3.up * bobDistance * (Mathf.Sin(angle) * 0.5f + 0.5f);
			
			transform.position = startPosition + offset;
			// Saved so the shrink branch lifts the gem from where it stopped bobbing rather than
			// from its spawn point.
			lastPosition = transform.position;
			
			// Reset on every live frame, so the spin-out always starts at 360 degrees per second.
			angleSpeed = 360f;
			
			if (firstPersonCamera == null) {
				firstPersonCamera = GameObject.FindGameObjectWithTag("FirstPersonCamera").GetComponent<FirstPersonCamera>();
			}
			transform.rotation = Quaternion.LookRotation(firstPersonCamera.transform.position - transform.position);
		}else{
			transform.localScale = Vector3.Lerp(transform.localScale, Vector3.zero, Time.deltaTime * 2f);
			transform.Rotate(Vector3.up, angleSpeed * Time.deltaTime);
			// Adds 100 on each frame, so the spin speed grows with frame count: after ten frames
			// it is 1360 degrees per second.
			angleSpeed += 100f;
			transform.position = Vector3.Lerp(transform.position, lastPosition + (Vector3.up), Time.deltaTime * 2);
			if(transform.localScale.magnitude < 0.1f){
				Destroy(gameObject);
			}
		}
	}
}
