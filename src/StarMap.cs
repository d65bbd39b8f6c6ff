/*
 * Lays out one star per bone for each animal skeleton on a map, scattered at random. Each frame it
 * eases every group from that scattered layout toward the stored skeleton shape, turns the stars
 * to the camera and picks their material from the reticle and ridden state. All stars live in one
 * flat array, where each animal owns a block the size of the first skeleton's bone count.
 * ExplodeAnimal reveals one animal's hidden stars and bounces them out and back along local z
 * before flagging that animal as created in the radiation game.
 */
using UnityEngine;
using System.Collections;

public class StarMap : MonoBehaviour {

	public RadiationGame radGame;
	
	[SerializeField] public AnimalSkeletons[] skeletons;
	/// <summary>
	/// Per-star offset added to local z in Update; ExplodeAnimal animates it and settles it back to
	/// 0.
	/// </summary>
	private float[] explodeElevation;
	private float[] explodeScale;
	public float explodeScaleFrom;
	public float explodeElevationFrom;
	/// <summary>
	/// Map-local group centres; a group is selected when the reticle lies within
	/// selectDistThreshold of its centre.
	/// </summary>
	public Vector2[] skeletonCenters;
	
	public Transform starPrefab;
	public Transform[] stars;
	public Material[] starMats;
	public Material starSelectingMat;
	public Material starSelectedMat;
	public bool[] hasRiddens;
	/// <summary>
	/// Per-animal blend target: 0 shows the scattered layout and 1 the stored skeleton shape, while
	/// easedLerps chases it gradually.
	/// </summary>
	public float[] lerps;
	private float[] easedLerps;
	public Vector2 reticlePos;
	/// <summary>
	/// -1 means no group is under the reticle; rebuilt from scratch every frame.
	/// </summary>
	public int selectedID = -1;
	public float selectDistThreshold = 0.15f;
	public float skeletonScale = 0.15f;
	public float skelDistFromCenter = 0.3f;
	public float skelStarScale = 0.2f;
	public float skelOffsetForScale = -0.04f;
	
	public SkeletalLines skeletalLines;
	
	private Transform cam;

	public bool explodeAnimal0;
	public bool explodeAnimal1;
	public bool explodeAnimal2;
	public bool explodeAnimal3;
	
	public float explodeScaleTo = 1.0f;
	public float explodeElevationTo = 0.1f;
	public float lerpEaseSpeed = 0.03f;
	
	public void ExplodeAnimal(int animalIndex, Vector3 position, float seconds) {
		// The peak height is the given world point's y in this map's local space, but Update
		// applies it along local z.
		explodeElevationFrom = transform.InverseTransformPoint(position).y;
		explodeElevationTo = 0;
		StartCoroutine(doExplodeAnimal(animalIndex, seconds));
	}
	IEnumerator doExplodeAnimal(int animalIndex, float seconds) {
		float t = 0;
		// Animal a's stars start at a times the first skeleton's bone count, so animal 2 with 20
		// bones starts at index 40.
		int animalStartIndex = animalIndex * skeletons[0].bonePositions.Length;
		Debug.Log("Explode: "+animalIndex+" starting: "+animalStartIndex);
		
		var elevations = new Holoville.HOTween.TweenVar[skeletons[0].bonePositions.Length];
		// create a tweener for each elevation speed
		for(int i = 0; i < skeletons[0].bonePositions.Length; ++i) {
			// Each bone gets its own tween from 0 up to a randomly raised peak over a duration of
			// 1, so the stars rise unevenly.
			elevations[i] = new Holoville.HOTween.TweenVar(explodeElevationTo, explodeElevationFrom + Random.value*0.2f, 1, Holoville.HOTween.EaseType.EaseOutSine);
		}
		
		int boneCount = skeletons[0].bonePositions.Length;
		for(int i = 0; i < boneCount; ++i) {
			Transform star = stars[animalStartIndex + i];
			star.GetComponent<Renderer>().enabled = true;
		}
		
		// t runs from 0 to 1 over the given seconds, and PingPong(t, 0.5) * 2 goes 0 to 1 and
		// back. The tween is sampled at 0.5 at both t = 0.25 and t = 0.75, and the stars peak
		// mid-explosion.
		while(t < 1) {
			for(int i = 0; i < skeletons[0].bonePositions.Length; ++i) {
				int starIndex = animalStartIndex + i;
				explodeScale[starIndex] = 1;
				explodeElevation[starIndex] = elevations[i].Update(Mathf.PingPong(t, 0.5f)*2);
			}
			t += Time.deltaTime/seconds;
			yield return null;
		}

		// The loop can end with heights slightly off zero, so they are zeroed before the animal is
		// flagged created.
		for(int i = 0; i < skeletons[0].bonePositions.Length; ++i) {
			int starIndex = animalStartIndex + i;
			explodeElevation[starIndex] = 0f;
		}
		
		radGame.radAnimals[animalIndex].isCreated = true;
	}
	
	// Use this for initialization
	void Start () {
		skeletalLines = Camera.main.GetComponent<SkeletalLines>();
		
		int numAnimals = radGame.radAnimals.Length;
		// Sized from the radiation game's animal count times the first skeleton's bone count, so
		// every skeleton must have that many bones and there must be no more skeletons than
		// animals.
		stars = new Transform[numAnimals * skeletons[0].bonePositions.Length];
		hasRiddens = new bool[numAnimals];
		explodeElevation = new float[numAnimals * skeletons[0].bonePositions.Length];
		explodeScale = new float[numAnimals * skeletons[0].bonePositions.Length];
		Debug.Log("Animal Length: "+numAnimals);
		skeletonCenters = new Vector2[numAnimals];
		lerps = new float[numAnimals];
		easedLerps = new float[numAnimals];
		
		GameObject hldr = new GameObject();
		hldr.name = "StarHolder";
		// set positions of skeleton sprites (like axon population module/list/nodes)
		// define the bone positions within the skeleton area
		cam = Camera.main.transform;
		
		// FOUR SKELETONS
		for(int a = 0; a < skeletons.Length; a++) {
			if(a == 0) {
				// Up to four groups sit on a cross around the map centre at skelDistFromCenter,
				// with the fourth moved to y -0.15. Any further skeleton keeps a centre of (0, 0).
				skeletonCenters[0] = Vector3.up * skelDistFromCenter;
			}
			else if(a == 1) {
				skeletonCenters[1] = -Vector3.right * skelDistFromCenter;
			}
			else if(a == 2) {
				skeletonCenters[2] = -Vector3.up * skelDistFromCenter;
			}
			else if(a == 3) {
				skeletonCenters[3] = Vector3.right * skelDistFromCenter;
				skeletonCenters[3].y = -0.15f;
			}
			for(int i = 0; i < skeletons[a].bonePositions.Length; i++) {
				Transform instantiatedObj = Instantiate(starPrefab, Vector3.zero, Quaternion.identity) as Transform;
				instantiatedObj.name = "AnimalStar "+a+"-"+i;
				instantiatedObj.parent = hldr.transform;
				// A unit-circle point scaled by skeletonScale overwrites bonePositions, and Update
				// doubles and scales it again. With the defaults, a point at (1, 0) ends 0.045
				// from the group centre.
				Vector2 v = Random.insideUnitCircle;
				Vector3 pos = new Vector3(v.x, v.y, 0)*skeletonScale;
				pos.z = -0.01f;
				skeletons[a].bonePositions[i] = pos;
				
				instantiatedObj.position = transform.TransformPoint(pos);
				instantiatedObj.localScale = Vector3.one;
				// Hidden until ExplodeAnimal enables this animal's block.
				instantiatedObj.GetComponent<Renderer>().enabled = false;
				instantiatedObj.GetComponent<Renderer>().material = starMats[a];
				
				int starIndex = a*skeletons[0].bonePositions.Length + i;
				stars[starIndex] = instantiatedObj;
				explodeScale[starIndex] = explodeScaleFrom;
				// Starts at explodeElevationTo, 0.1 by default, which ExplodeAnimal later sets to
				// 0.
				explodeElevation[starIndex] = explodeElevationTo;
			}
		}
	}

	// Update is called once per frame
	void Update () {
		
		selectedID = -1;
		for(int a = 0; a < skeletons.Length; a++) {
			// Every group is tested, so when circles overlap the last matching index wins.
			if((reticlePos - skeletonCenters[a]).magnitude < selectDistThreshold) {
				selectedID = a;
			}
			
			int count = skeletons[0].bonePositions.Length;
			for(int i = 0; i < count; i++) {
				
				int starIndex = a * count + i;
				Transform star = stars[starIndex];
				star.LookAt(cam);
				
				Vector3 startPos = skeletons[a].startBonePositions[i];
				startPos.y += skelOffsetForScale;
				
				// SmoothStep at 0.03 moves easedLerps about 0.26% of the remaining gap per call.
				// It runs once per bone, so a group of 20 bones closes about 5% of the gap each
				// frame.
				easedLerps[a] = Mathf.SmoothStep(easedLerps[a], lerps[a], lerpEaseSpeed);
				Vector3 pos = Vector3.Lerp(skeletons[a].bonePositions[i]*2, startPos, easedLerps[a]);
				// the bone star starts bigger than the actual fit onscreen, scale it by a constant
				pos *= skeletonScale;
				
				// The centre is added after scaling, so skeletonScale shrinks the shape but not
				// its placement on the map.
				pos += new Vector3(skeletonCenters[a].x, skeletonCenters[a].y, 0);

				pos.z = -0.01f;
				// Stars sit at local z -0.01 plus their explosion offset.
				pos.z += explodeElevation[starIndex];
				
				star.position = transform.TransformPoint(pos);
				
				// The reticle highlight takes priority over the ridden look, which takes priority
				// over the animal's own material.
				if(a != selectedID) {
					if(!hasRiddens[a]) {
						star.GetComponent<Renderer>().sharedMaterial = starMats[a];
					}
					else {
						star.GetComponent<Renderer>().sharedMaterial = starSelectedMat;
					}
				}
				else {
					star.GetComponent<Renderer>().sharedMaterial = starSelectingMat;
				}
			}
		}
		
		// Falls back to the object tagged Player when the main camera had no SkeletalLines.
		if(skeletalLines == null && GameObject.FindGameObjectWithTag("Player")) {
			skeletalLines = GameObject.FindGameObjectWithTag("Player").GetComponent<SkeletalLines>();
		}
		
		skeletalLines.mapSelectedID = selectedID;
	}
	
	void SaveBones(int a) {
		RadiationAnimal animal = radGame.radAnimals[a];
		
		// Arrays are created only when missing, sized by the animal's joint count. Both then hold
		// joint positions relative to the animal root, so bonePositions starts equal to the saved
		// shape.
		if(skeletons[a].startBonePositions == null) {
			skeletons[a].startBonePositions = new Vector3[animal.particleJoints.Length];
		}
		if(skeletons[a].bonePositions == null) {
			skeletons[a].bonePositions = new Vector3[animal.particleJoints.Length];
		}
		
		for(int i = 0; i < animal.particleJoints.Length; ++i) {
			skeletons[a].startBonePositions[i] = animal.particleJoints[i].position - animal.transform.position;
			skeletons[a].bonePositions[i] = skeletons[a].startBonePositions[i];
		}
	}
	
	public void RodeAnimal(int a) {
		// Marking is one-way here, so a ridden animal keeps starSelectedMat whenever it is not
		// under the reticle.
		if(!hasRiddens[a]) {
			hasRiddens[a] = true;
		}
	}
}
