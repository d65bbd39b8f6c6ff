// Stand-in for UnityEngine.Mesh and MeshFilter: vertex data and index lists with real normal and bounds computation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }

	[Serializable]
	internal class SubMesh
	{
		public int[] indices = new int[0];
		public MeshTopology topology;
	}

	public sealed class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		Vector3[] m_Normals = new Vector3[0];
		Vector4[] m_Tangents = new Vector4[0];
		Vector2[] m_UV = new Vector2[0], m_UV2 = new Vector2[0];
		Color[] m_Colors = new Color[0];
		List<SubMesh> subMeshes = new List<SubMesh> { new SubMesh() };
		Bounds m_Bounds;
		[NonSerialized] internal MeshFilter owner;

		public Mesh() { name = ""; }

		static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

		public Vector3[] vertices { get { return Copy(m_Vertices); } set { m_Vertices = Copy(value); RecalculateBounds(); } }
		public Vector3[] normals { get { return Copy(m_Normals); } set { m_Normals = Copy(value); } }
		public Vector4[] tangents { get { return Copy(m_Tangents); } set { m_Tangents = Copy(value); } }
		public Vector2[] uv { get { return Copy(m_UV); } set { m_UV = Copy(value); } }
		public Vector2[] uv1 { get { return uv2; } set { uv2 = value; } }
		public Vector2[] uv2 { get { return Copy(m_UV2); } set { m_UV2 = Copy(value); } }
		public Color[] colors { get { return Copy(m_Colors); } set { m_Colors = Copy(value); } }
		public Color32[] colors32
		{
			get { Color32[] r = new Color32[m_Colors.Length]; for (int i = 0; i < r.Length; i++) r[i] = m_Colors[i]; return r; }
			set { m_Colors = new Color[value == null ? 0 : value.Length]; for (int i = 0; i < m_Colors.Length; i++) m_Colors[i] = value[i]; }
		}
		public int vertexCount { get { return m_Vertices.Length; } }
		public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }

		public int subMeshCount
		{
			get { return subMeshes.Count; }
			set { while (subMeshes.Count < value) subMeshes.Add(new SubMesh()); if (value >= 1 && subMeshes.Count > value) subMeshes.RemoveRange(value, subMeshes.Count - value); }
		}

		// All triangle submeshes joined, as Unity's triangles getter gives them.
		public int[] triangles
		{
			get
			{
				List<int> all = new List<int>();
				foreach (SubMesh s in subMeshes) if (s.topology == MeshTopology.Triangles) all.AddRange(s.indices);
				return all.ToArray();
			}
			set { subMeshes = new List<SubMesh> { new SubMesh { indices = Copy(value) } }; RecalculateBounds(); }
		}
		public int[] GetTriangles(int submesh) { return subMeshes[submesh].topology == MeshTopology.Triangles ? Copy(subMeshes[submesh].indices) : new int[0]; }
		public int[] GetIndices(int submesh) { return Copy(subMeshes[submesh].indices); }
		public MeshTopology GetTopology(int submesh) { return subMeshes[submesh].topology; }
		public void SetTriangles(int[] triangles, int submesh) { SetIndices(triangles, MeshTopology.Triangles, submesh); }
		public void SetIndices(int[] indices, MeshTopology topology, int submesh)
		{
			// An index past the last submesh adds submeshes here, while Unity reports the index as
			// out of bounds and sets nothing.
			subMeshCount = Math.Max(subMeshCount, submesh + 1);
			subMeshes[submesh] = new SubMesh { indices = Copy(indices), topology = topology };
		}

		public void Clear() { Clear(false); }
		public void Clear(bool keepVertexLayout)
		{
			m_Vertices = new Vector3[0]; m_Normals = new Vector3[0]; m_Tangents = new Vector4[0];
			m_UV = new Vector2[0]; m_UV2 = new Vector2[0]; m_Colors = new Color[0];
			subMeshes = new List<SubMesh> { new SubMesh() };
			m_Bounds = new Bounds();
		}

		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0) { m_Bounds = new Bounds(); return; }
			Vector3 min = m_Vertices[0], max = m_Vertices[0];
			foreach (Vector3 v in m_Vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
			m_Bounds = new Bounds((min + max) * 0.5f, max - min);
		}

		// Area-weighted face normals summed at each vertex of the triangle submeshes.
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[m_Vertices.Length];
			foreach (SubMesh s in subMeshes)
			{
				if (s.topology != MeshTopology.Triangles) continue;
				for (int i = 0; i + 2 < s.indices.Length; i += 3)
				{
					int a = s.indices[i], b = s.indices[i + 1], c = s.indices[i + 2];
					Vector3 f = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
					n[a] += f; n[b] += f; n[c] += f;
				}
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			m_Normals = n;
		}

		/// <summary>
		/// Empty here, so tangents keep whatever was last assigned; Unity computes them from the
		/// mesh's normals and UVs.
		/// </summary>
		public void RecalculateTangents() { }
		public void MarkDynamic() { }
		public void Optimize() { }
		/// <summary>
		/// With markNoLongerReadable true, Unity makes the mesh's data unreadable from scripts;
		/// here it stays readable.
		/// </summary>
		public void UploadMeshData(bool markNoLongerReadable) { }
	}

	public sealed class MeshFilter : Component
	{
		Mesh m_Mesh;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }

		// The filter's own copy of the shared mesh, made on the first read.
		public Mesh mesh
		{
			get
			{
				if (m_Mesh == null) { m_Mesh = new Mesh(); m_Mesh.owner = this; }
				else if (m_Mesh.owner != this)
				{
					Mesh copy = (Mesh)Object.Instantiate(m_Mesh);
					copy.name = m_Mesh.name + " Instance";
					copy.owner = this;
					m_Mesh = copy;
				}
				return m_Mesh;
			}
			set { m_Mesh = value; }
		}
	}
}
