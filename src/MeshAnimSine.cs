/*
 * Ripples a mesh each frame by moving every vertex from its original position along one axis. The
 * motion is a sine wave whose phase depends on the vertex's coordinate along a second axis, and
 * normals are recomputed afterwards.
 */
using UnityEngine;

public class MeshAnimSine : MonoBehaviour {
	Mesh mesh;
	Vector3[] verts;
	Vector3[] normals;
	Vector3[] defaults;
	public enum AxisOfEffect{X,Y,Z}
	public float power = 0.015f;
	public float speed = 3f;
	public float scale = 0.1f;
	public AxisOfEffect axisOfEffect = AxisOfEffect.Y;
	public AxisOfEffect axisOfWaves;
	private float lastPower, lastSpeed, lastScale = 0f;
	
	void Start() {
		mesh = GetComponent<MeshFilter>().mesh;
		// Optimizing before copying matters, since it can reorder vertices and defaults must match
		// the final order.
		mesh.Optimize();
		verts = new Vector3[mesh.vertices.Length];
		normals = new Vector3[mesh.normals.Length];
		defaults = new Vector3[mesh.vertices.Length];
		for (int i = 0; i < mesh.vertices.Length; i++) {
			defaults[i] = mesh.vertices[i];
		}
	}
	
	void Update() {
		verts = mesh.vertices;
		normals = mesh.normals;
		Vector3 vertex;
		float theAmplitude;
		float waveIndex = 0f;
		for (int i = 0; i < verts.Length; i++) {
			vertex = defaults[i];
			theAmplitude = 0f;
			// Displacement applies only when power, speed and scale match last frame. On a frame
			// where any of them changed, vertices return to their defaults; this includes the
			// first frame with nonzero settings, since the last values start at 0.
			if (power == lastPower && speed == lastSpeed && scale == lastScale) {
				if (axisOfEffect == AxisOfEffect.X) {
					theAmplitude = vertex.x;
				} else if (axisOfEffect == AxisOfEffect.Y) {
					theAmplitude = vertex.y;
				} else if (axisOfEffect == AxisOfEffect.Z) {
					theAmplitude = vertex.z;
				}
				waveIndex = 0f;
				if (axisOfWaves == AxisOfEffect.X) {
					waveIndex = vertex.x;
				} else if (axisOfWaves == AxisOfEffect.Y) {
					waveIndex = vertex.y;
				} else if (axisOfWaves == AxisOfEffect.Z) {
					waveIndex = vertex.z;
				}
				// Example: time 1, waveIndex 2, scale 0.1, speed 3 and power 0.015 give sin(3.6) *
				// 0.015, about -0.0066.
				theAmplitude = Mathf.Sin((Time.time + waveIndex * scale)*speed)*power;
			}
			if (axisOfEffect == AxisOfEffect.X) {
				vertex.x += theAmplitude;
			} else if (axisOfEffect == AxisOfEffect.Y) {
				vertex.y += theAmplitude;
			} else if (axisOfEffect == AxisOfEffect.Z) {
				vertex.z += theAmplitude;
			}
			verts[i] = vertex;
		}
		mesh.vertices = verts;
		mesh.RecalculateNormals();
		lastPower = power; lastSpeed = speed; lastScale = scale;
	}
}
