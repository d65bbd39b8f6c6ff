// Stand-in for the dynamic water asset's base types (mesh base, settings, native library, buoyancy, water volume, ambient solver): managed path only.
using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace IxdaRen.DynamicWaterSystem
{
	public interface IDynamicWaterSettings
	{
		bool CalculateNormals { get; }
		bool UseFastNormals { get; }
		bool SetTangents { get; }
		bool MeshBakeObstructionData { get; }
	}

	// Floats its rigidbody in the water volume that it is in: the water's density against its own lifts the share of the
	// body (its collider's height) below the surface, and the water drags it, so it rests at the surface or sinks.
	public class BuoyancyForce : MonoBehaviour
	{
		public float Density = 700f;
		const float WaterDrag = 3f;

		void FixedUpdate()
		{
			Rigidbody body = GetComponent<Rigidbody>();
			if (body == null || body.isKinematic) return;
			Collider own = GetComponent<Collider>();
			Bounds b = own != null ? own.bounds : new Bounds(body.position, Vector3.zero);
			FluidVolume water = FluidVolume.Holding(b);
			if (water == null) return;
			float level = water.Bounds.max.y;
			float under = b.size.y > 0f ? Mathf.Clamp01((level - b.min.y) / b.size.y) : (b.center.y <= level ? 1f : 0f);
			body.AddForce(-Physics.gravity * under * water.Density / Density - body.velocity * under * WaterDrag, ForceMode.Acceleration);
		}
	}

	// The water of a dynamic water object: its collider's bounds hold the water, and their top is the surface.
	public class FluidVolume : MonoBehaviour
	{
		public float Density = 1000f;

		public Bounds Bounds
		{
			get { Collider c = GetComponent<Collider>(); return c != null ? c.bounds : new Bounds(transform.position, Vector3.zero); }
		}

		// The scene's enabled volume that the bounds reach into, or null.
		public static FluidVolume Holding(Bounds b)
		{
			foreach (FluidVolume v in FindObjectsOfType<FluidVolume>()) if (v.Bounds.Intersects(b)) return v;
			return null;
		}
	}

	[Serializable]
	public class Wave
	{
		public float Amplitude = 0.1f;
		public float Frequency = 1f;
		public float Speed = 1f;
	}

	public class DynamicWaterSolverAdvancedAmbient : MonoBehaviour
	{
		public Wave[] Waves = { new Wave(), new Wave() };
	}
}

namespace IxdaRen.DynamicWaterSystem.Internal
{
	public struct MeshData
	{
		public Vector3[] Vertices;
		public Vector3[] Normals;
		public Vector2[] UV;
		public Color32[] Colors32;
		public Vector4[] Tangents;
		public int[] Triangles;
	}

	public static class FastFunctions
	{
		[StructLayout(LayoutKind.Explicit)]
		public struct FloatIntUnion
		{
			[FieldOffset(0)] public float f;
			[FieldOffset(0)] public int i;
		}
	}

	public static class DynamicWaterNativeLibrary
	{
		public static bool CanUseNative { get { return false; } }

		public static void UpdateMeshSmooth(bool calculateNormals, bool useFastNormals, float nodeSize, int gridX, int gridY, float[] field, byte[] fieldObstruction, Vector3[] vertices, Vector3[] normals)
		{
			throw new NotSupportedException("The native water library is not available");
		}
	}

	public abstract class DynamicWaterMeshBase
	{
		protected IDynamicWaterSettings _settings;
		protected Mesh _mesh;
		protected MeshData _meshData;
		protected Vector2Int _grid;
		protected float _nodeSize;
		protected Vector2 _size;
		protected bool _isDirty;

		public bool IsReady { get; protected set; }
		public Mesh Mesh { get { return _mesh; } }
		public Vector2Int Grid { get { return _grid; } }
		public float NodeSize { get { return _nodeSize; } }
		public bool IsDirty { get { return _isDirty; } set { _isDirty = value; } }

		protected DynamicWaterMeshBase(IDynamicWaterSettings settings, int resolution, Vector2 size, byte[] fieldObstruction)
		{
			_settings = settings;
			_size = size;
			GridMath.CalculateGrid(resolution, size, out _grid, out _nodeSize);
			_mesh = new Mesh();
			_mesh.MarkDynamic();
			AllocateMeshData();
			CreateMeshGrid(fieldObstruction);
			_mesh.vertices = _meshData.Vertices;
			_mesh.normals = _meshData.Normals;
			_mesh.uv = _meshData.UV;
			_mesh.colors32 = _meshData.Colors32;
			if (_settings.SetTangents) _mesh.tangents = _meshData.Tangents;
			_mesh.triangles = _meshData.Triangles;
			IsReady = true;
		}

		public abstract void UpdateMesh(float[] field, byte[] fieldObstruction);
		protected abstract void CreateMeshGrid(byte[] fieldObstruction = null);
		protected abstract void AllocateMeshData();

		protected void AllocateMeshData(ref MeshData data, int triangleCount, int vertexCount, bool tangents)
		{
			data.Vertices = new Vector3[vertexCount];
			data.Normals = new Vector3[vertexCount];
			data.UV = new Vector2[vertexCount];
			data.Colors32 = new Color32[vertexCount];
			data.Tangents = tangents ? new Vector4[vertexCount] : null;
			data.Triangles = new int[triangleCount];
		}
	}
}
