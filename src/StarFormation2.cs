/*
 * Drives a staged sequence on timers and per-frame checks: a point-cloud mesh of stardust fades
 * in, a second object is switched on, and later a strange attractor is enabled, shaped by
 * accumulated player sway and then tweened into a preset form. Update smooths the free-aim input
 * into a lagging cursor. It runs one-time entry actions by comparing the current state with the
 * state saved at the end of the previous frame, and keeps the dust vertices drifting with noise.
 * The attractor's shape values come from the settings array, with entry 0 as the base form and
 * entry nebulaID as the target that the unroll tween reaches.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class StarFormation2 : MonoBehaviour {

	public enum FormationState {
		None,
		Dust,
		CollectDust,
		Formation,
		Nebula,
		Exit
	};

	public FormationState formationState;
	/// <summary>
	/// Written only at the very end of Update, so during Update it holds last frame's state, and a
	/// mismatch with formationState marks the first frame of a new state.
	/// </summary>
	public FormationState prevFormState;
	
	public MeshFilter stardustMesh;
	private Material stardustMeshMat;

	public Vector3[] verts;
	public bool[] isStarCollecteds;
	public Transform jalmera;
	private int[] indices;

	private Transform camTransform;
	public int nebulaID;
	
	public StrangeAttractor attractor;
	private Vector3 attractorStartPos = Vector3.zero;
	public StrangeAttractorSettings[] attractorSettingses;
	public float nebulaCreationShake;
	/// <summary>
	/// Runs from 0 to 1 under the unroll tween, which addresses this field by its string name in
	/// UnrollNebula, so renaming it breaks the tween.
	/// </summary>
	public float nebulaUnrollLerp;
	/// <summary>
	/// Starting d and f for the unroll, captured from the attractor when the unroll begins so the
	/// player's shaping blends into the target instead of jumping back to the base form.
	/// </summary>
	private float nebulaUnrollD;
	private float nebulaUnrollF;
	
	public Vector2 inputCursor = Vector2.zero;
	public Vector2 inputAccel = Vector2.zero;
	public float inputAccelPower = 0.1f;
	public float inputAccelDamping = 0.7f;
	public Vector2 inputVel = Vector2.zero;
	public float inputVelMax = 0.5f;
	public float inputVelDamping = 0.6f;
	public float inputDamping = 0.9f;
	
	private AC.PlayerInput playerInput;
	
	// Use this for initialization
	void Start () {
	
		// get the mesh, make sure it has indices for the points
		
		verts = stardustMesh.sharedMesh.vertices;
		indices = new int[verts.Length];
		isStarCollecteds = new bool[verts.Length];
		
		camTransform = Camera.main.transform;
		
		// .vertices requires us to set the whole array back, not just one element
		for(int i = 0; i < verts.Length;i++) {
			isStarCollecteds[i] = false;
			indices[i] = i;
			// Each dust point gets a random height between 0.05 and 0.15.
			verts[i].y = Random.Range(0.05f, 0.15f);
		}
		
		stardustMesh.sharedMesh.vertices = verts;
		
		// use point mesh
		stardustMesh.sharedMesh.SetIndices(indices, MeshTopology.Points, 0);
		
		// Reading .material gives this renderer its own material instance, and alpha 0 keeps the
		// dust invisible until the fade-in.
		stardustMeshMat = stardustMesh.GetComponent<Renderer>().material;
		stardustMeshMat.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0));
		// hide the stardust object
		stardustMesh.GetComponent<Renderer>().enabled = false;
		
		formationState = FormationState.None;
		
		nebulaID = 0;
		attractor.enabled = false;
		attractorStartPos = Vector3.zero;
		nebulaCreationShake = 0;
		
		nebulaUnrollLerp = 0;
		nebulaUnrollD = attractorSettingses[0].d;
		nebulaUnrollF = attractorSettingses[0].f;
		
		playerInput = AC.KickStarter.playerInput;
		
		inputCursor = Vector2.zero;
		inputAccel = Vector2.zero;
		inputVel = Vector2.zero;
		
		// Starts the chain: Dust after 2 seconds, and entering Dust schedules CollectDust 3
		// seconds after that.
		Invoke("GoToDust", 2);
	}
	
	// Update is called once per frame
	void Update () {

		// A damped spring pulls inputCursor toward the free-aim value, since normalized times
		// magnitude is just the gap itself. For example, a gap of (1, 0) with the defaults adds
		// 0.1 to acceleration, damping makes it 0.07, velocity becomes 0.07 (under the 0.5 cap)
		// and then 0.042 after its own damping, and the cursor moves by that times the frame time.
		Vector2 inputForce = playerInput.freeAim - inputCursor;
		inputAccel += inputForce.normalized * inputForce.magnitude * inputAccelPower;
		inputAccel *= inputAccelDamping;
		inputVel += inputAccel;
		inputVel = Vector2.ClampMagnitude(inputVel, inputVelMax);
		inputVel *= inputVelDamping;
		inputCursor += inputVel * Time.deltaTime;
		
		// rotX feeds the nebula shake counter below.
		float rotX = inputCursor.x * 0.07f;
		float rotY = inputCursor.y * 0.07f;
		
		
		if(formationState == FormationState.Dust) {
			if(prevFormState == FormationState.None) {
				Invoke("GoToCollectDust", 3);
				// Entry action for Dust, run once: the renderer is shown at zero alpha and the
				// tint is tweened to 0.75 alpha over two seconds so the dust fades in.
				stardustMeshMat.SetColor("color", new Color(0.5f, 0.5f, 0.5f, 0));
				stardustMesh.GetComponent<Renderer>().enabled = true;
				
				HOTween.To(stardustMeshMat,
			           2.0f,
			           "color",
			           new Holoville.HOTween.Plugins.PlugSetColor(new Color(0.5f, 0.5f, 0.5f, 0.75f)).Property("_TintColor"),
					   false,
			           EaseType.EaseInOutQuad,
			           0);
				
			}
		}
		else if(formationState == FormationState.CollectDust) {
			if(prevFormState == FormationState.Dust) {
				jalmera.gameObject.SetActive(true);
			}
		}
		else if(formationState == FormationState.Formation) {
			if(prevFormState == FormationState.CollectDust) {
				
			}
		}
		else if(formationState == FormationState.Nebula) {
			// Zeroing acceleration and velocity on entry restarts the cursor's motion from rest,
			// so motion from earlier stages doesn't count as shake.
			if(prevFormState != FormationState.Nebula) {
				inputAccel = Vector2.zero;
				inputVel = Vector2.zero;
			}
			// The attractor is set up only when the nebula stage is entered straight from
			// Formation.
			if(prevFormState == FormationState.Formation) {
				nebulaCreationShake = 0;
				
				EnableAttractor();
			}
			
			// Shake grows by the absolute cursor x times 0.07 each frame, so it measures
			// accumulated sideways sway and never decreases within this stage.
			nebulaCreationShake += Mathf.Abs(rotX);
			
			// InverseLerp clamps, so shake of 0.5 or less gives f = 0.01, shake 1.25 gives
			// halfway, f = 0.34, and f peaks near 0.45 as shake nears 1.5. Between 1.5 and 2 f
			// keeps its last value.
			if(nebulaCreationShake > 0.1f && nebulaCreationShake < 1.5f) {
				attractor.f = Mathf.Lerp(0.01f, 0.67f, Mathf.InverseLerp(0.5f, 2, nebulaCreationShake));
			}
			else if(nebulaCreationShake >= 2) {
				// Past shake 2 the cursor's x steers d, with a dead zone of 0.1 either side, and d
				// is kept within ±4.7.
				if(Mathf.Abs(inputCursor.x) > 0.1f) {
					attractor.d += inputCursor.x*0.5f;
				}
				attractor.d = Mathf.Clamp(attractor.d, -4.7f, 4.7f);
			}
			// Unrolling is offered only once shake reaches 4, and each press restarts the unroll
			// from the current d and f.
			if(nebulaCreationShake >= 4) {
				if(OuyaIntegration.GetButtonDown("InteractionA")) {
					
					// Unroll the nebula pattern from the base form to the correct form
					UnrollNebula();
				}
			}
			
			// Smoothly sine waved scaling of nebula
			float sine = Mathf.Sin(2 * Time.time) * 0.04f;
			// The time offset shifts the phase, so y breathes out of step with x and z, and each
			// axis stays between 0.96 and 1.04.
			float cosin = Mathf.Sin(2 * (Time.time+1.423f)) * 0.04f;
			attractor.transform.localScale = new Vector3(1+sine, 1+cosin, 1.0f+sine);
			
			// Turns the attractor 12 degrees per second about its own up axis.
			attractor.transform.Rotate(Vector3.up, Time.deltaTime*12);
		}
		
		if(formationState != FormationState.None) {
			// update mesh vertex positions
			verts = stardustMesh.sharedMesh.vertices;
			for(int i = 0; i < verts.Length; i++) {
				
				Vector3 vert = verts[i];
				
				// per dust particle random seed
				float seed = i * 3.0f;
				
				// put 3 seedless into each coordinate or time to get 3D vectors to offset the vertices
				Vector3 offset = Vector3.zero;
				offset.x = Simplex.SimplexNoise(2.012321f, 0.4923f, 0.2342f, vert.y+vert.z, Time.time + 2308.1243f + seed);
				// Vertical drift is a fifth of horizontal drift, keeping the dust close to its
				// flat layer.
				offset.y = Simplex.SimplexNoise(2.012321f, 0.4923f, 0.2342f, vert.x+vert.z, Time.time + 7823.236f + seed)*0.2f;
				offset.z = Simplex.SimplexNoise(2.012321f, 0.4923f, 0.2342f, vert.x+vert.y, Time.time + 1589.238f + seed);
				
				// want very small changes
				offset *= 0.003f;
				
				verts[i] += offset;
			}
			stardustMesh.sharedMesh.vertices = verts;
		}
		
		
		prevFormState = formationState;
	}
	
	void GoToDust() {
		formationState = FormationState.Dust;
	}
	
	void GoToCollectDust() {
		formationState = FormationState.CollectDust;
	}
	
	void GoToFormation() {
		formationState = FormationState.Formation;
	}
	
	void GoToNebula() {
		formationState = FormationState.Nebula;
	}
	
	void CenterNebula() {
		StartCoroutine(CoCenterNebula());
	}
	
	IEnumerator CoCenterNebula() {
		// WaitForSeconds(0) still yields, so the centering tween is created on a later frame
		// rather than inside the unroll's OnComplete callback. It moves the attractor over 5
		// seconds to 2 units above the start point, undoing the cursor offset.
		yield return new WaitForSeconds(0);
		HOTween.To(attractor.transform, 5,
			new TweenParms().NewProp("position",
				attractorStartPos + Vector3.up * 2)
				.Ease(Holoville.HOTween.EaseType.EaseInOutQuad)
			);
	}
	
	void EnableAttractor() {
		// nebulaID advances before use, so the first nebula targets settings entry 1 with entry 0
		// kept as the base form. The array needs nebulaID + 1 entries.
		nebulaID++;
		
		// This object's position becomes the anchor that CoCenterNebula later returns the
		// attractor to.
		attractorStartPos = transform.position;
		attractor.transform.position = attractorStartPos;
		attractor.enabled = true;
		
		attractor.a = attractorSettingses[0].a;
		attractor.b = attractorSettingses[0].b;
		attractor.c = attractorSettingses[0].c;
		attractor.d = attractorSettingses[0].d;
		attractor.e = attractorSettingses[0].e;
		attractor.f = attractorSettingses[0].f;
		
		// Always move the strange attractor 1 unit up in the stars
		Vector3 pos = attractor.transform.position + Vector3.up * 1;
		HOTween.To(attractor.transform, 1, new TweenParms().NewProp("position", pos).Ease(Holoville.HOTween.EaseType.EaseInOutQuad));
	}
	
	void UnrollNebula() {
		// Only d and f are captured, because those are the two values the player shapes. a, b, c
		// and e always start from the base entry.
		nebulaUnrollLerp = 0;
		nebulaUnrollD = attractor.d;
		nebulaUnrollF = attractor.f;
		float lerpTime = 0.7f;
		
		// Lerp between the settings
		HOTween.To(this, lerpTime, new TweenParms()
			.NewProp("nebulaUnrollLerp", 1f)
			.Ease(Holoville.HOTween.EaseType.EaseOutQuad)
			.OnUpdate(UnrollNebulaUpdate)
			.OnComplete(CenterNebula)
			);
		
		// Move the strange attractor to the position defined by the user,
		// then have it meditate to the center
		Vector3 pos = attractor.transform.position + new Vector3(inputCursor.x, inputCursor.y, 0) * 2;
		
		// The target is the current position plus twice the cursor, so a cursor of (0.3, -0.1)
		// shifts it 0.6 in x and -0.2 in y over the same 0.7 seconds as the shape blend.
		HOTween.To(attractor.transform, lerpTime, new TweenParms()
			.NewProp("position", pos).Ease(Holoville.HOTween.EaseType.EaseOutQuad));
	}
	
	void UnrollNebulaUpdate() {
		// Lerp shape var values
		attractor.a = Mathf.Lerp(attractorSettingses[0].a, attractorSettingses[nebulaID].a, nebulaUnrollLerp);
		attractor.b = Mathf.Lerp(attractorSettingses[0].b, attractorSettingses[nebulaID].b, nebulaUnrollLerp);
		attractor.c = Mathf.Lerp(attractorSettingses[0].c, attractorSettingses[nebulaID].c, nebulaUnrollLerp);
		attractor.d = Mathf.Lerp(nebulaUnrollD, attractorSettingses[nebulaID].d, nebulaUnrollLerp);
		attractor.e = Mathf.Lerp(attractorSettingses[0].e, attractorSettingses[nebulaID].e, nebulaUnrollLerp);
		attractor.f = Mathf.Lerp(nebulaUnrollF, attractorSettingses[nebulaID].f, nebulaUnrollLerp);
	}
}
