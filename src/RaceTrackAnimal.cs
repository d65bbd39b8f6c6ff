/*
 * Obstacle animal spawned by a checkpoint generator that grows in from zero scale. When a
 * Wagon-tagged collider hits it, it takes an impulse along the wagon's forward direction, moves
 * the shared hit sound onto itself, plays a random clip and triggers goKartSounds.JalmeraLaugh. A
 * RaceEndedEvent or Kill makes it shrink; before it is destroyed, it unparents the sound object.
 */
using UnityEngine;

public class RaceTrackAnimal : MonoBehaviour {
	public RaceGemGenerator generator;
	public int index;
	Vector3 startPosition;
	
	public bool shrink;
	
	public string wagonTag = "Wagon";
	ManagedSound animalHitSound;
	GoKartSounds goKartSounds;
	int soundIndex;
	
	void Awake () {
		Events.instance.AddListener<RaceEndedEvent>(OnRaceEnded);
		
		startPosition = transform.position;
		transform.localScale = Vector3.zero;
		
		GameObject soundManager = GameObject.Find("AnimalHitSounds");
		if(soundManager != null){
			animalHitSound = soundManager.GetComponent<ManagedSound>();
		}
		
		GameObject go = GameObject.Find("Wagon");
		if (go != null) {
			goKartSounds = go.GetComponent<GoKartSounds>();
		}
	}
	
	void OnDestroy () {
		Events.instance.RemoveListener<RaceEndedEvent>(OnRaceEnded);
	}
	
	void OnRaceEnded (RaceEndedEvent e) {
		Kill();
	}
	
	public void OnCollisionEnter (Collision collision) {
		// The loop runs once for each contact, so a collision with several wagon contacts applies
		// the impulse and plays the sound once for each of them.
		foreach (ContactPoint contact in collision.contacts) {
			if(contact.otherCollider.CompareTag(wagonTag)){
				Debug.Log("Wagon Hit");
				
				// The wagon's forward vector plus a slight upward tilt, normalized, scaled by an
				// impulse of 20 at the contact point.
				Vector3 dir = (contact.otherCollider.transform.forward + Vector3.up * 0.1f).normalized;
				GetComponent<Rigidbody>().AddForceAtPosition(dir * 20, contact.point, ForceMode.Impulse);
				
				animalHitSound.transform.parent = transform;
				animalHitSound.transform.localPosition = Vector3.zero;
				
				// Clip 0 or 1 by default; names containing "Chicken" use clip 2 or 3, since the
				// upper bound is exclusive.
				int soundIndex = Random.Range(0,2);
				if (gameObject.name.Contains("Chicken")) {
					soundIndex = Random.Range(2,4);
				}
				animalHitSound.PlayAtIndex(soundIndex);
				
				if (goKartSounds != null) {
					goKartSounds.JalmeraLaugh(Random.Range(0.2f, 0.7f));
				}
			}
		}
	}
	
	public void Kill () {
		shrink = true;
	}
	
	// Update is called once per frame
	void Update () {
		if(!shrink){
			if(transform.localScale.magnitude < Vector3.one.magnitude){
				transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one, 0.1f);
			}
		}else{
			transform.localScale = Vector3.Lerp(transform.localScale, Vector3.zero, Time.deltaTime * 2f);
			if(transform.localScale.magnitude < 0.1f){
				Debug.Log("Destroyed Animal");
				// The sound object was parented here on hit, and destroying a GameObject also
				// destroys its children, so it is detached first.
				animalHitSound.transform.parent = null;
				Destroy(gameObject);
			}
		}
	}
}
