/*
 * Animates a mesh into moving faceted waves and keeps it centred under the Player-tagged object.
 * At a throttled rate, Update moves each vertex into world space, resets its height to the
 * object's height, adds a sine wave along world x and one along world z, optionally flattens
 * vertices near the player, then writes them back in local space and recalculates normals. Since
 * the mesh follows the player while waves are sampled in world coordinates, the wave pattern stays
 * put as the mesh slides beneath it.
 */
using UnityEngine;

public class FacetedOcean : MonoBehaviour {

    Transform myTransform;
    Mesh myMesh;
    Vector3[] verts;

    public Vector3[] meterGridElevation;



    public float xSpeed = 0.86f;
    public float xDepth = 0.64f;
    public float xScale = 3.02f;
    public float zSpeed = 1.0f;
    public float zScale = 1.0f;
    public float xPhase = 0;
    public float zPhase = 0;
    public float zDepth = 0;
    public float flatSpread = 3.0f;
    public float minDepth = 0.01f;

    Vector3 startPos;

    public bool noWavesAroundPlayer = false;
    public float noWavesAroundPlayerRadius = 3.0f;
    private Transform player;

    public float second;
    public bool shouldFollowPlayer = true;
    public float frameRate = 60;

    void Start() {

        //grab transform
        myTransform = transform;

        // Reading .mesh gives this object its own mesh copy, so the vertex edits below do not
        // alter a shared mesh asset.
        myMesh = GetComponent<MeshFilter>().mesh;
        verts = myMesh.vertices;

        startPos = myTransform.position;
        player = GameObject.FindGameObjectWithTag("Player").transform;

        //slow down the framerate a bit if we're on the mobile platform
        if (Application.platform == RuntimePlatform.Android) {
            frameRate = 15f;
        }
    }

    void Update() {
        second += Time.deltaTime;
        // Throttles rebuilds: at frameRate 60 more than about 0.0167 s must build up first, and
        // resetting second to 0 below drops any leftover.
        if (second > (1.0f / frameRate)) {
            verts = myMesh.vertices;
            float posY = myTransform.position.y;

            float xtime = Time.time * xSpeed;
            float ztime = Time.time * zSpeed;
            // Vertices are taken three at a time, so their count must be a multiple of three.
            for (int i = 0; i < verts.Length; i += 3) {
                Vector3 vertA = verts[i];
                Vector3 vertB = verts[i + 1];
                Vector3 vertC = verts[i + 2];

                Vector3 worldVertA = myTransform.TransformPoint(vertA);
                Vector3 worldVertB = myTransform.TransformPoint(vertB);
                Vector3 worldVertC = myTransform.TransformPoint(vertC);

                worldVertA.y = posY;
                // The spread factor uses the local x, measured from the mesh centre that follows
                // the player: with flatSpread 3 and xDepth 0.64, local x 0 gives amplitude 0.64 ×
                // 1 × 0.00001, while local x 50 gives 0.64 × 7500.01 × 0.00001, about 0.048.
                worldVertA.y += Mathf.Sin(xPhase + xtime + worldVertA.x * xScale) * xDepth * Mathf.Max(flatSpread * vertA.x * vertA.x + minDepth, 1) * 0.00001f;
                worldVertA.y += Mathf.Sin(zPhase + ztime + worldVertA.z * zScale) * zDepth * Mathf.Max(flatSpread * vertA.z * vertA.z + minDepth, 1) * 0.00001f;

                worldVertB.y = posY;
                worldVertB.y += Mathf.Sin(xPhase + xtime + worldVertB.x * xScale) * xDepth * Mathf.Max(flatSpread * vertB.x * vertB.x + minDepth, 1) * 0.00001f;
                worldVertB.y += Mathf.Sin(zPhase + ztime + worldVertB.z * zScale) * zDepth * Mathf.Max(flatSpread * vertB.z * vertB.z + minDepth, 1) * 0.00001f;

                worldVertC.y = posY;
                worldVertC.y += Mathf.Sin(xPhase + xtime + worldVertC.x * xScale) * xDepth * Mathf.Max(flatSpread * vertC.x * vertC.x + minDepth, 1) * 0.00001f;
                worldVertC.y += Mathf.Sin(zPhase + ztime + worldVertC.z * zScale) * zDepth * Mathf.Max(flatSpread * vertC.z * vertC.z + minDepth, 1) * 0.00001f;
                
                //smooth out the peaks around the player
                if (noWavesAroundPlayer && player != null) {
                    Vector2 playerPos = new Vector2(player.position.x, player.position.z);
                    
                    float distToPlayer = Vector2.Distance(new Vector2(worldVertA.x, worldVertA.z), playerPos);
                    if (distToPlayer < noWavesAroundPlayerRadius) {
                        // The blend weight is 1 at the player and 0 at the radius edge, so with
                        // radius 3 a vertex 1.5 units away moves halfway back to posY.
                        worldVertA.y = Mathf.Lerp(worldVertA.y, posY, Mathf.InverseLerp(noWavesAroundPlayerRadius, 0, distToPlayer));
                    }

                    distToPlayer = Vector2.Distance(new Vector2(worldVertB.x, worldVertB.z), playerPos);
                    if (distToPlayer < noWavesAroundPlayerRadius) {
                        worldVertB.y = Mathf.Lerp(worldVertB.y, posY, Mathf.InverseLerp(noWavesAroundPlayerRadius, 0, distToPlayer));
                    }

                    distToPlayer = Vector2.Distance(new Vector2(worldVertC.x, worldVertC.z), playerPos);
                    if (distToPlayer < noWavesAroundPlayerRadius) {
                        worldVertC.y = Mathf.Lerp(worldVertC.y, posY, Mathf.InverseLerp(noWavesAroundPlayerRadius, 0, distToPlayer));
                    }
                }

                verts[i] = myTransform.InverseTransformPoint(worldVertA);
                verts[i + 1] = myTransform.InverseTransformPoint(worldVertB);
                verts[i + 2] = myTransform.InverseTransformPoint(worldVertC);
            }
            

            myMesh.vertices = verts;
            myMesh.RecalculateNormals();

            second = 0;
        }

        //make sure this guy follows
        if( player == null ) {
            player = GameObject.FindGameObjectWithTag("Player").transform;
        }
        // Recentres on the player in x and z but keeps the starting height, which is what posY
        // reads on the next rebuild.
        myTransform.position = new Vector3(player.position.x, startPos.y, player.position.z);
    }

}
