/*
 * Moves an animal toward a target transform that rides a spinning carousel, and places one star
 * mesh per particle joint. Each star blends between a drifting random offset and the joint's own
 * position, weighted by orderLerp. Start spawns the stars under a separate proxy object and starts
 * one coroutine per star that picks a new random offset every 2 s. RadiationGame drives orderLerp,
 * elevationScale and particleSystemScale from outside, and Update turns them into spread, bob
 * height and star placement. EnableCarousel and DisableCarousel switch whether the animal chases
 * its target.
 */
using UnityEngine;
using System.Collections;

public class RadiationAnimal : MonoBehaviour {
	
	// Animator int "Action" codes of a star animal.
	public enum Primary { NONE = 0, LEAP }
	
	/// <summary>
	/// Set by RadiationGame to the animal's index, and used here as a phase offset so the animals
	/// bob out of step.
	/// </summary>
	public int id = -1;
	
	private Transform myTransform;
	
	public bool isOnCarousel = true;
	public bool isCreated = false;
	public bool isMovingToCarousel = false;
	/// <summary>
	/// 0 puts the stars at waterOffset height and 1 at their joints' height.
	/// </summary>
	public float elevationScale = 0;
	public float carouselTransitionTime = -1;
	
	public Vector3 offset = Vector3.zero;
	public float waterOffset = 0;
	
	public Transform target;
	/// <summary>
	/// Kept in 0..1; 0 means scattered stars and a tight spread, 1 means stars on their joints and
	/// a wide spread.
	/// </summary>
	public float orderLerp = 0;
	public Transform[] particleJoints;
	public Transform particleMeshPrefab;
	public Transform[] particles;
	public Vector3[] randomOffsets;
	public Vector3[] newRandomOffsets;
	
	public float particleSystemScale = 1;
	
	public Renderer rend;
	public Flip flip;
	public WhispSystem whispSystem;
	public RadiationGame radGame;
	
	public float rotateSpeed = -1;
	public float vertSpeed = -1;
	public float spread = -1;
	
	public float orderRotateSpeed = 40;
	public float orderVertSpeed = 3;
	public float orderSpread = 2;
	public float chaosSpread = 0.2f;
	public float carouselVertSpeed = 3;
	public float carouselHeight = .25f;
	
	public Vector3 flipRotateAroundOffset = Vector3.zero;
	
	void Awake() {
		myTransform = transform;
		
		rend = GetComponentInChildren<SkinnedMeshRenderer>();
		flip = GetComponent<Flip>();
		
		if(target) {
			target.position = myTransform.position;
			target.rotation = myTransform.rotation;
		}
		// These arrays are sized to the joint count here and filled in Start, so each index
		// matches one joint.
		particles = new Transform[particleJoints.Length];
		randomOffsets = new Vector3[particleJoints.Length];
		newRandomOffsets = new Vector3[particleJoints.Length];
	}
	
	void Start() {
		// The stars are parented to this proxy rather than the animal, because Update sets their
		// world positions directly each frame.
		GameObject proxy = new GameObject();
		proxy.name = "_"+gameObject.name+"Proxy";
		
		for(int i=0; i<particleJoints.Length; i++) {
			particles[i] = Instantiate(particleMeshPrefab, particleJoints[i].position, Quaternion.identity) as Transform;
			particles[i].name = "Star "+i;
			particles[i].parent = proxy.transform;
			randomOffsets[i] = Random.insideUnitSphere;
		}
		
		// Local height mapped into the animal's own space; e.g. localPosition.y 0.5 with scale.y 2
		// gives -0.25, the local y used at elevationScale 0.
		waterOffset = -myTransform.localPosition.y * ( 1 / myTransform.localScale.y );
		
		for(int i=0; i<newRandomOffsets.Length; i++) {
			// The first wait is random in 0.4–2 s so the stars do not all pick new offsets in the
			// same frame.
			StartCoroutine(NewRandomOffset(Random.Range(0.4f,2f), i));
		}
	}
	
	void Update() {
		rotateSpeed = orderRotateSpeed;
		vertSpeed = orderVertSpeed;
		// orderLerp 0 gives chaosSpread (0.2) and 1 gives orderSpread (2).
		spread = Mathf.Lerp(chaosSpread, orderSpread, orderLerp);
		
		Vector3 targetOffset = offset.normalized * spread * particleSystemScale;
		// Lerp clamps its factor, so the bob reaches its full carouselHeight once orderLerp is
		// about 0.77 (1 / 1.3) or more.
		targetOffset.y += Mathf.Sin((Time.time * vertSpeed) + (id * 0.632f)) * Mathf.Lerp(0, carouselHeight, orderLerp * 1.3f);
		target.localPosition = targetOffset;
		
		if(flip.isFlipping) {
			// Turns by a full circle scaled by the flip's per-frame progress, so one complete flip
			// adds 360 degrees around -x.
			target.Rotate(-Vector3.right, flip.animationLerpDelta * 360);
		}
		
		target.parent.Rotate(Vector3.up, Time.deltaTime * rotateSpeed);
		
		if(isOnCarousel) {
			// Normally covers 80% of the gap each frame. Right after EnableCarousel the factor
			// instead ramps from 0 to 1 over 2 s by SmoothStep, until the animal is within 0.003
			// of the target.
			float lerp = 0.8f;
			
			if(isMovingToCarousel) {
				if( (myTransform.position - target.position).magnitude < 0.003f ) {
					isMovingToCarousel = false;
				} else {
					lerp = Mathf.SmoothStep(0,1, ( Time.time - carouselTransitionTime ) * 0.5f );
				}
			}
			
			myTransform.position = Vector3.Slerp(myTransform.position, target.position, lerp);
			myTransform.rotation = Quaternion.Lerp(myTransform.rotation, target.rotation, lerp);
		}
		
		for(int i=0; i<particleJoints.Length; i++) {
			
			// Eases 2% per frame toward the newest random offset, so the stars drift instead of
			// jumping.
			randomOffsets[i] = Vector3.Lerp(randomOffsets[i], newRandomOffsets[i], 0.02f);
			
			Vector3 localJoint = myTransform.InverseTransformPoint(particleJoints[i].position);
			// With the 1.3 factor the random offset has fully faded once orderLerp is about 0.77.
			Vector3 lerpedRandOffsetLocalPos = Vector3.Lerp(localJoint + randomOffsets[i], localJoint, orderLerp*1.3f) * particleSystemScale;
			// The blended y is thrown away; height comes only from the water-to-zero lerp plus the
			// scaled joint height.
			lerpedRandOffsetLocalPos.y = Mathf.Lerp(waterOffset, 0, elevationScale) + (localJoint.y * particleSystemScale);
			
			particles[i].position = myTransform.TransformPoint(lerpedRandOffsetLocalPos);
			// Turns each star to face the main camera.
			particles[i].LookAt(Camera.main.transform);
			
		}
		
		whispSystem.driverPosOffset = myTransform.TransformDirection(Vector3.forward*0.01f);
	}
	
	public void EnableCarousel() {
		isOnCarousel = true;
		isMovingToCarousel = true;
		carouselTransitionTime = Time.time;
	}
	
	public void DisableCarousel() {
		isOnCarousel = false;
		isMovingToCarousel = false;
	}
	
	/// <summary>
	/// Runs for the lifetime of the object and replaces offset r every 2 s after the first wait.
	/// </summary>
	IEnumerator NewRandomOffset(float waitTime, int r) {
		yield return new WaitForSeconds(waitTime);
		
		while(true) {
			newRandomOffsets[r] = Random.insideUnitSphere;
		
			yield return new WaitForSeconds(2f);
		}
	}
	
	public void HitNebula(Nebula nebula) {
	}
	
	
}
