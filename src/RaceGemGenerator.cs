/*
 * Checkpoint that also spawns pickups and obstacles. When active and the race is running, it
 * spawns one animal and one gem the first time the first-person camera comes within generateRange.
 * It rearms only after the camera moves beyond that range. Gem positions are sideways offsets
 * along the checkpoint's right vector, and filledGemSlots records which offsets hold a gem. TurnOn
 * must run before Generate, because it allocates filledGemSlots.
 */
using UnityEngine;

public class RaceGemGenerator : MonoBehaviour {
	public GameObject[] gemPrefabs;
	public GameObject[] animalPrefabs;
	public float[] gemSlots;
	public RaceGem[] filledGemSlots;
	public Vector3 gemOffset = Vector3.zero;
	public bool isActive = false;
	
	public float generateRange = 3.0f;
	public float howFarAnimalInFront = 1.0f;

	public bool hasGenerated = false;
	
	FirstPersonCamera firstPersonCamera;
	
	public void TurnOn () {
		Debug.Log("Turn On Generator:" + this);
		isActive = true;
		hasGenerated = false;
		// A fresh array sized to gemSlots drops any gem references from an earlier race.
		filledGemSlots = new RaceGem[gemSlots.Length];
	}
	
	public void TurnOff () {
		isActive = false;
	}
	void Awake () {
		Events.instance.AddListener<RaceEndedEvent>(OnRaceEnded);
	}
	
	void OnDestroy () {
		Events.instance.RemoveListener<RaceEndedEvent>(OnRaceEnded);
	}
	
	void OnRaceEnded (RaceEndedEvent e) {
		TurnOff();
	}

	// Update is called once per frame
	public void Update () {
		if (isActive && RaceManager.GetInstance().isRacing) {
			
			if (firstPersonCamera == null) {
				firstPersonCamera = GameObject.FindGameObjectWithTag("FirstPersonCamera").GetComponent<FirstPersonCamera>();
			}
			
			// The two checks give one spawn per approach; at a distance exactly equal to
			// generateRange, neither branch runs.
			if (Vector3.Distance (transform.position, firstPersonCamera.transform.position) < generateRange && !hasGenerated) {
				hasGenerated = true;
				Generate();
			}else if (Vector3.Distance (transform.position, firstPersonCamera.transform.position) > generateRange){
				hasGenerated = false;
			}
		}
	}
	
	/// <summary>
	/// Clears only the first matching entry; a gem that is not found leaves the array unchanged.
	/// </summary>
	public void ClearGemSlot (RaceGem gem) {
		for(int i = 0; i < filledGemSlots.Length; i++){
			if(filledGemSlots[i] == gem){
				filledGemSlots[i] = null;
				break;
			}
		}
	}
	
	public void Generate () {
		if (animalPrefabs.Length > 0) {
			GameObject animalPrefab = animalPrefabs[Random.Range(0, animalPrefabs.Length)];
			// The animal is placed howFarAnimalInFront along the checkpoint's forward axis and
			// faces the checkpoint's right vector.
			GameObject animal = (GameObject)GameObject.Instantiate(animalPrefab, transform.position + transform.forward * howFarAnimalInFront, Quaternion.LookRotation(transform.right, Vector3.up));
			RaceTrackAnimal rta = animal.GetComponent<RaceTrackAnimal>();
			rta.generator = this;
		}
		
		GameObject gemPrefab = gemPrefabs[Random.Range(0, gemPrefabs.Length)];

		//Find open gem slots
		System.Collections.Generic.List<int> openGemSlots = new System.Collections.Generic.List<int>();
		for (int i = 0; i < filledGemSlots.Length; i++) {
			// Unity's object truth test treats destroyed gems as false, so slots whose gem has
			// been destroyed count as open.
			if (!filledGemSlots[i]) {
				openGemSlots.Add(i);
			}
		}
		
		if (openGemSlots.Count > 0) {
			// Example: gemSlots {-1, 0, 1} with slot 1 filled gives openGemSlots [0, 2]; picking
			// entry 1 places the gem at position + gemOffset + right * 1.
			int slot = Random.Range(0, openGemSlots.Count);
			
			Vector3 pos = transform.position + gemOffset + transform.right * gemSlots[openGemSlots[slot]];
			GameObject gem = (GameObject)GameObject.Instantiate(gemPrefab, pos, Quaternion.identity);
			
			RaceGem rg = gem.GetComponent<RaceGem>();
			rg.generator = this;
			
			filledGemSlots[openGemSlots[slot]] = gem.GetComponent<RaceGem>();
		}
	}
}
