/*
 * Builds a flat faceted grid mesh once at start and gives it to this object's MeshFilter. The grid
 * spans 100 by 100 cells over a 200 by 200 unit square centred on the local origin. Each cell is
 * two triangles with six vertices of their own, so no vertex is shared and recalculated normals
 * stay per face. Every vertex also gets a tangent that packs the x and z of the other two corners
 * of its triangle.
 */
using UnityEngine;

public class FacetedNormalMeshHelper : MonoBehaviour {

    private Mesh myMesh;
    private Vector3[] verts;
    private Vector4[] tangents;

	// Use this for initialization
	void Start () {

        Debug.Log("start mesh helper");

        //create new mesh
        CreateMesh();
	
	}



    private void CreateMesh() {

        //store ocean position
        Vector2 oceanPosition = Vector2.zero;

        MeshFilter myMeshFilter = gameObject.GetComponent<MeshFilter>();

        int xSize = 100;
        int zSize = 100;
        float xPlaneSize = 200;
        float zPlaneSize = 200;

		Mesh myMesh = new Mesh ();
		// Counts vertices, not triangles: 100 × 100 cells × 6 gives 60,000, which is also the
		// index count because every index points at its own vertex.
		int totalTris = xSize * zSize * 6;
		Vector3[] verts = new Vector3[totalTris];
		Vector3[] normals = new Vector3[totalTris];
        Vector4[] tangents = new Vector4[totalTris];
		Vector2[] uv = new Vector2[totalTris];
		int[] triangles = new int[totalTris];
		
		int totalIndex = 0;
		
		// we need to adjust plane size to our unit sized tris
        float xPatchSize = xPlaneSize / xSize;
        float zPatchSize = zPlaneSize / zSize;
		
		// Each cell spans xPatchSize = zPatchSize = 200 / 100 = 2 units, so cell (0, 0) covers x
		// and z from -100 to -98.
		for (float zi = 0; zi < zSize; zi++) {
            // set up the vertex grid
            for (float xi = 0; xi < xSize; xi++) {
                verts[totalIndex] = new Vector3(xi * xPatchSize - xPlaneSize / 2 - oceanPosition.x, 0.0f, zi * zPatchSize - zPlaneSize / 2 - oceanPosition.y);
				// UVs are position divided by plane size, so they run from -0.5 to 0.5 rather than
				// 0 to 1.
				uv[totalIndex] = new Vector2(verts[totalIndex].x / xPlaneSize, verts[totalIndex].z / zPlaneSize);
				totalIndex ++;
                verts[totalIndex] = new Vector3(xi * xPatchSize - xPlaneSize / 2 - oceanPosition.x , 0.0f, (zi + 1) * zPatchSize - zPlaneSize / 2 - oceanPosition.y);
				uv[totalIndex] = new Vector2(verts[totalIndex].x / xPlaneSize, verts[totalIndex].z / zPlaneSize);
				totalIndex ++;
                verts[totalIndex] = new Vector3((xi + 1) * xPatchSize - xPlaneSize / 2 - oceanPosition.x, 0.0f, zi * zPatchSize - zPlaneSize / 2 - oceanPosition.y);
				uv[totalIndex] = new Vector2(verts[totalIndex].x / xPlaneSize, verts[totalIndex].z / zPlaneSize);
				totalIndex ++;
                // The second triangle repeats two corners of the first as separate vertices, so
                // moving one triangle's corner never drags a neighbour with it.
                verts[totalIndex] = new Vector3((xi + 1) * xPatchSize - xPlaneSize / 2 - oceanPosition.x, 0.0f, zi * zPatchSize - zPlaneSize / 2 - oceanPosition.y);
				uv[totalIndex] = new Vector2(verts[totalIndex].x / xPlaneSize, verts[totalIndex].z / zPlaneSize);
				totalIndex ++;
                verts[totalIndex] = new Vector3(xi * xPatchSize - xPlaneSize / 2 - oceanPosition.x, 0.0f, (zi + 1) * zPatchSize - zPlaneSize / 2 - oceanPosition.y);
				uv[totalIndex] = new Vector2(verts[totalIndex].x / xPlaneSize, verts[totalIndex].z / zPlaneSize);
				totalIndex ++;
                verts[totalIndex] = new Vector3((xi + 1) * xPatchSize - xPlaneSize / 2 - oceanPosition.x, 0.0f, (zi + 1) * zPatchSize - zPlaneSize / 2 - oceanPosition.y);
				uv[totalIndex] = new Vector2(verts[totalIndex].x / xPlaneSize, verts[totalIndex].z / zPlaneSize);
				totalIndex ++;
			}
		}
		for (int i = 0; i < totalTris; i++) {
			triangles[i] = i;
			normals[i] = Vector3.up;
            tangents[i] = new Vector4(1, 0, 0, 1);
		}
		
		for (int i = 0; i < totalTris; i += 3) {
			Vector3 v = verts[i];
			Vector3 w = verts[i + 1];
			Vector3 vw = verts[i + 2];
			// For cell (0, 0) the first triangle gives Cross((0,0,2), (2,0,0)) = (0,4,0) and the
			// second also gives y = 4, so upward faces keep the first tangent packing below.
			Vector3 normal = Vector3.Cross(w - v, vw - v);

            tangents[i] = new Vector4(w.x, w.z, vw.x, vw.z);
            tangents[i + 1] = new Vector4(vw.x, vw.z, v.x, v.z);
            tangents[i + 2] = new Vector4(v.x, v.z, w.x, w.z);

            if (normal.y < 0.0f) {
                tangents[i] = new Vector4(vw.x, vw.z, w.x, w.z);
                tangents[i + 1] = new Vector4(v.x, v.z, vw.x, vw.z);
            }
		}
		
		myMesh.vertices = verts;
		myMesh.normals = normals;
        myMesh.uv = uv;
        myMesh.triangles = triangles;

        myMesh.RecalculateNormals();
        myMesh.tangents = tangents;

        myMesh.MarkDynamic();
		myMeshFilter.sharedMesh = myMesh;
		myMesh.RecalculateBounds ();

        Debug.Log("Verts; " + myMesh.vertices.Length);
        Debug.Log("Normals; " + myMesh.normals.Length);
        Debug.Log("Tangents; " + myMesh.tangents.Length);
    }
}
