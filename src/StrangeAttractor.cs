/*
 * Bends either particle lines or a mesh through a Clifford-style attractor. Awake adds a
 * SpiritParticles2 component to the main camera and copies this component's settings into it, so
 * those fields must be set before Awake runs. Start scatters one random point inside the unit
 * sphere per particle and caches the mesh's original vertices. Each Update drifts every start
 * point along the diagonal by particle life or by time, passes it through three attractor steps,
 * and feeds the result either to its particle as a new world-space point or back into the mesh as
 * a vertex.
 */
using UnityEngine;


public class StrangeAttractor : MonoBehaviour {

	private Transform myTransform;

	/// <summary>
	/// This component lives on the main camera, not on this object.
	/// </summary>
	private SpiritParticles2 particleSystem;
    public SpiritParticles2.MoveMode moveMode = SpiritParticles2.MoveMode.Manual;
    public int particleCount = 700;
    public float lifespan = 10.7f;
    public float noiseAmount = 0.07f;
    public float moveSpeed = 0.175f;
    public float randOffsetAmount = 0.1f;
	private LivingParticle[] particles;
	public enum ContentType { Lines, Mesh };
	public ContentType contentType;

	// strange attractor attributes
	private Vector3[] startPoints;
	public float a = -2f;
	public float b = -2f;
	public float c = -1.2f;
	public float d = 2f;
	public float e = 0.95f;
	public float f = 1.7f;
	public float particleSpread = 1.82f;
	public float particleFlowSpeed = 0.33f;

    public Material material;

    
    public MeshFilter meshFilter; 
    private Vector3[] meshStartVerts;
    private Vector3[] meshVerts;

    void Awake() {
	    myTransform = this.transform;
	    particleSystem = Camera.main.gameObject.AddComponent<SpiritParticles2>();
        particleSystem.lineMode = SpiritParticles2.LineMode.GLLine;
        particleSystem.shouldUseMousePos = false;
        particleSystem.moveMode = moveMode;
        particleSystem.particleCount = particleCount;
        particleSystem.segmentCount = 1; // only one for GLLines
        particleSystem.emitRate = 0.001f;
        particleSystem.lineMaterial = material;
      

        particleSystem.noiseAmount = noiseAmount;
        particleSystem.moveSpeed = moveSpeed;
        particleSystem.lifespan = lifespan;
        particleSystem.randOffsetAmount = randOffsetAmount;
    }

  	void Start() {
      
    	// generate a pattern for the 3D CliffordAttractor to represent
    	startPoints = new Vector3[particleSystem.particleCount]; 
    	// Update reads this array by particle index, so it must be at least as long as
    	// livingParticles.
    	for (int i = 0; i < startPoints.Length; i++) {
	    	startPoints[i] = Random.insideUnitSphere;
    	}
       
        if (meshFilter != null && contentType == ContentType.Mesh) {
            // The original vertices stay as the fixed input for every frame, so the warping never
            // builds up from frame to frame.
            meshStartVerts = meshFilter.sharedMesh.vertices;
            meshVerts = meshStartVerts;
            if (!meshFilter.gameObject.activeSelf) {
                meshFilter.gameObject.SetActive(true);
            }

        }
  	}

	void Update() {
        if (contentType == ContentType.Lines) {
			// Stored the first time it is non-null; after that, the same array reference is used.
			if (particles  == null){
				particles = particleSystem.livingParticles;
			}

      		if (particles != null){
        		for (int i = 0; i < particles.Length; i ++) {
    				// The start point drifts along (1,1,1) by life times particleFlowSpeed. A
    				// particle with life 3 shifts by about 1 on each axis, so as it ages it sweeps
    				// through other regions of the attractor.
    				Vector3 startPoint = startPoints[i] * particleSpread + 
                        Vector3.one * particles[i].life * particleFlowSpeed; // modulation between spheres
	          		
    		  		// Three passes fold the point deeper into the attractor. Each result lies
    		  		// within 1+|d|, 1+|e| and 1+|f| on x, y and z, which with the defaults is ±3,
    		  		// ±1.95 and ±2.7.
    		  		Vector3 newPosition = Cliffordish(startPoint);
              newPosition = Cliffordish(newPosition); 
              newPosition = Cliffordish(newPosition); 

	          		// Converted to world space through this object's transform, so moving,
	          		// rotating or scaling the object moves the pattern.
	          		particles[i].NewPoint(myTransform.TransformPoint(newPosition));
        		}
      		}

        } else if (contentType == ContentType.Mesh) {
            if (meshFilter != null) {
                // meshFilter.mesh gives this object its own copy of the mesh on first access, so
                // the shared asset is not changed.
                meshVerts = meshFilter.mesh.vertices; 

                for (int i = 0; i < meshVerts.Length; i++) {
                    // Unlike lines, every vertex drifts by the same Time.time offset, so the whole
                    // mesh flows together.
                    Vector3 startPoint = meshStartVerts[i] * particleSpread + 
                        Vector3.one * Time.time * particleFlowSpeed; // modulation between spheres
                        
                    Vector3 newPosition = Cliffordish(startPoint);
                    newPosition = Cliffordish(newPosition); 
                    newPosition = Cliffordish(newPosition); 
                    meshVerts[i] = newPosition;
                }
                meshFilter.mesh.vertices = meshVerts;
                // Normals are recomputed because every vertex has moved.
                meshFilter.mesh.RecalculateNormals();
            }
        }
	}

	/// <summary>
	/// The assignments inside the constructor call run in order, so the z term reads the new x; x
	/// and y use only the input values.
	/// </summary>
	Vector3 Cliffordish(Vector3 point) {
    	return new Vector3(
            point.x = Mathf.Sin(a * point.y) + d * Mathf.Cos(a * point.x),
		    point.y = Mathf.Sin(b * point.z) + e * Mathf.Cos(b * point.y),
		    point.z = Mathf.Sin(c * point.x) + f * Mathf.Cos(c * point.z));
	}
} 
