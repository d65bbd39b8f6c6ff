using UnityEngine;
using System.Collections;

[RequireComponent( typeof(AudioLowPassFilter) )]
[RequireComponent( typeof(AudioSource) )] 

public class RoomSound : MonoBehaviour {


	private float roomCheckTimer;
	public bool showRoomCheckRays;
	public float roomCheckInterval = 0.5f;
	public LayerMask layerMask;
	public Transform player;
	private ManagedSound source;
	private AudioLowPassFilter lpFilter;

	private Vector3 t_playerPosition;

	// these are clamped to [0,maxAvgArea]
	public float averagedArea = 500.0f;
	
	private float targetCutoff = 5000.0f;
	
	// the longest ray length; this is also the enforced max average area averagedArea can be
	public float longestDistanceMeasured = 20; // this gets used about 8 times for Measuring.

	private float maxAvgArea ; 

	public float maxLPCutoff = 22000.0f;
	public float minLPCutoff = 500.0f ;
	private float raycastOffset;
	private float cutoffRange;

	public float minimumVolume = 0.25f; // when fully enclosed
	public float maximumVolume = 1.0f; // when suroundings are fully open (relative to source intensity)
	private float volumeRange = 1.0f;
	private float targetVolume = 1.0f;
	
	//
	// Control Settings
	//
	
	// The speed of the transition from closed to open. suggested 1 to 4.
	public float integrationTime = 0.5f; // interval

	
	
	void Start () {

		if (player == null) {
			GameObject mainCamera = GameObject.Find("Main Camera");
			if (mainCamera != null) {
				player = mainCamera.transform;
			} else {
				Debug.LogWarning("RoomSound needs a transform for 'player' in order to work.");
			}
				
		}
		
		source = gameObject.GetComponent<ManagedSound>();
		
		lpFilter = gameObject.GetComponent<AudioLowPassFilter>();
		cutoffRange = maxLPCutoff - minLPCutoff;
		
		maxAvgArea = Mathf.PI*Mathf.Pow(longestDistanceMeasured,2.0f);

		
		volumeRange = maximumVolume - minimumVolume;
		
		lpFilter.cutoffFrequency = minLPCutoff + cutoffRange/2.0f;
		source.externalVolumeFactor = minimumVolume + volumeRange/2.0f ;
		
		t_playerPosition = player.position;
		
		if (player != null) {

			Measure();
			
			StartCoroutine(RoomCheck());
			StartCoroutine(Adjust());
		}
	}
	
	IEnumerator RoomCheck() {
		while (true) {
			if (roomCheckTimer < roomCheckInterval) {
				roomCheckTimer += Time.deltaTime;
			} else {
				
				if (Vector3.Distance(t_playerPosition, player.position) > 0.35f) {
					Measure();
					
				}
				float targetCalc = averagedArea/maxAvgArea;
				
				targetCutoff = minLPCutoff + Mathf.Clamp(targetCalc*cutoffRange, 0.0f, cutoffRange);
				targetVolume = minimumVolume + Mathf.Clamp(targetCalc*volumeRange, 0.0f ,volumeRange);
			}
			
			yield return 0;
		}
	}
	
	void Measure() {
		
		// offset the rays between 2 interval points.
		if (raycastOffset == 0.0f) {
			raycastOffset = 22.5f;
		} else {
			raycastOffset = 0.0f;
		}
		// make the raycast:
		roomCheckTimer = 0.0f;
		

		float rayDistanceSum = 0.0f;
		float raycount = 8.0f;

		for (float i = 1; i <= raycount; i++) {
			RaycastHit hit;
			Vector3 raycastDirection = Quaternion.AngleAxis(45.0f*i + raycastOffset, Vector3.up) * Vector3.forward;
			
			
			if (Physics.SphereCast(new Vector3(player.position.x, player.position.y, player.position.z),
			                       0.1f,
								   raycastDirection,
			                       out hit,
			                       longestDistanceMeasured, 
			                       layerMask)) {

				if (showRoomCheckRays) {
					Debug.DrawLine(player.position, hit.point);
				}
				
				rayDistanceSum += hit.distance; 
			} else {
				rayDistanceSum += longestDistanceMeasured;
				
			}
		}
		
		rayDistanceSum = Mathf.Clamp(rayDistanceSum / raycount, 1.0f, longestDistanceMeasured);
		
		//
		// Simplified space: area = PI * R(squared), where R is the average ray distance
		//
		
		averagedArea = Mathf.Clamp(Mathf.PI*Mathf.Pow(rayDistanceSum,2.0f), 0.0f, maxAvgArea);
		t_playerPosition = player.position;
	}
	
	IEnumerator Adjust() {
		
		// Method #1 (driven by player position):
		
		while (true) {
			
			
			lpFilter.cutoffFrequency = Mathf.Lerp(lpFilter.cutoffFrequency, targetCutoff, integrationTime * Time.deltaTime);
			source.externalVolumeFactor = Mathf.Lerp(source.externalVolumeFactor, targetVolume, integrationTime * Time.deltaTime);

			yield return 0;
		}
	}
	
}
