/*
 * Builds a star field from a prefab in three groups, each under its own child object, and spins
 * the groups around the vertical axis at slow, normal and fast speeds. Each frame it turns every
 * star toward the main camera and brightens the star material from a smoothed sum of four music
 * levels. Awake must size the arrays before Start fills them through NewStar. GrowStarBGField
 * separately tweens a background particle field onto the camera.
 */
using UnityEngine;
using Holoville.HOTween;

public class StarField : MonoBehaviour {	
	public Transform starPrefab;	
	public int starCount = 99;

	public float fieldWidthRadius = 20f;	
	public float fieldHeightRadius = 10f;	
	
	public float slowRotateSpeed = 1f;
	public float normalRotateSpeed = 2f;
	public float fastRotateSpeed = 4f;

	public float starMinSize = 0.1f;
	public float starMaxSize = 0.7f;

	public float starMinColor = 0.3f;
	public float starMaxColor = 0.5f;
	
	public Transform[,] stars;  //hax z coords
	Transform[] starParents;
	
	//audio kicker kick
	public RadiationMusic music;
	public float musicLevel;

	public PAParticleField starBGPAPartField;

	void Awake () {
		// Integer division: 99 stars give three rows of 33, and any remainder from a count not
		// divisible by three is dropped.
		stars = new Transform[3,starCount/3];
		starParents = new Transform[3];
	}
	
	// Use this for initialization
	void Start () {
		for (int j=0; j<3; j++) {
			GameObject gO = new GameObject();
			gO.name = "Star field " + j;
			gO.transform.parent = this.transform;
			starParents[j] = gO.transform;
			for (int i=0; i<starCount/3; i++) {
				NewStar(j,i);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 camPos = Camera.main.transform.position;		

		float newMusicLevel = music.musicLevels[0] + music.musicLevels[1] + music.musicLevels[2] + music.musicLevels[3];
		// Moves 2% of the way to the new level each frame, smoothing spikes.
		musicLevel = Mathf.Lerp(musicLevel,newMusicLevel,0.02f);
		for (int j=0; j<3; j++) {
			float rotSpeed = Time.deltaTime*slowRotateSpeed;
			if (j == 1) {
				rotSpeed = Time.deltaTime*normalRotateSpeed;
			} else if (j == 2) {
				rotSpeed = Time.deltaTime*fastRotateSpeed;
			}
			starParents[j].Rotate(Vector3.up,rotSpeed);
			for (int i=0; i<starCount/3; i++) {
				stars[j,i].LookAt(camPos);
				stars[j,i].localScale = Vector3.one;
			}
		}
		
		// Lerp clamps its factor, so summed levels above 1 hold the maximum colour.
		float starColorVal = Mathf.Lerp(starMinColor, starMaxColor, musicLevel);
		Color starColor = new Color(starColorVal,starColorVal,starColorVal,1);
		// Setting the shared material once tints every star rendered with that material.
		stars[0,0].GetComponent<Renderer>().sharedMaterial.SetColor("_TintColor",starColor);
	}
	
	void NewStar (int groupID, int starID) {
		// Random point in an ellipsoid, fieldWidthRadius across x and z and fieldHeightRadius in
		// y.
		Vector3 randSpawn = Vector3.Scale(Random.insideUnitSphere,new Vector3(fieldWidthRadius,fieldHeightRadius,fieldWidthRadius));
		
		Transform star = Instantiate(starPrefab, transform.position+randSpawn, Quaternion.identity) as Transform;			
		star.name = "Star " + groupID + "-" + starID;		
		star.parent = starParents[groupID];
		star.localScale = Vector3.one;

		stars[groupID,starID] = star;
	}

	public void GrowStarBGField () {
		starBGPAPartField.transform.parent = UnityEngine.Camera.main.transform;
		// Grows fieldSize to 0.5 over 0.7 s; the position tween waits those 0.7 s, then slides the
		// field onto the camera over 7 s.
		HOTween.To( starBGPAPartField, 0.7f, "fieldSize", new Vector3(0.5f,0.5f,0.5f), false, EaseType.EaseOutExpo, 0);
		HOTween.To( starBGPAPartField.transform, 7f, "localPosition", Vector3.zero, false, EaseType.EaseInOutQuad, 0.7f);
	}
}
