// Stand-in for UnityEngine.Renderer and its kinds (mesh, skinned, sprite, line, trail): materials, bounds from the transform, flags; draws nothing.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
}

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		Material[] m_Materials = new Material[0];
		public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;
		public bool receiveShadows = true;
		public string sortingLayerName = "Default";
		public int sortingLayerID;
		public int sortingOrder;
		public int lightmapIndex = -1;
		public Vector4 lightmapScaleOffset = new Vector4(1f, 1f, 0f, 0f);
		public bool useLightProbes = true;
		public Transform probeAnchor;
		MaterialPropertyBlock m_Block;

		public bool castShadows { get { return shadowCastingMode != ShadowCastingMode.Off; } set { shadowCastingMode = value ? ShadowCastingMode.On : ShadowCastingMode.Off; } }
		/// <summary>
		/// Here this is only enabled plus active in the hierarchy; Unity reports whether any camera
		/// currently renders the object.
		/// </summary>
		public bool isVisible { get { return enabled && gameObject != null && gameObject.activeInHierarchy; } }

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
		}
		public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); } }

		// The renderer's own copy of a shared material, made on the first read (as Unity's Renderer.material).
		Material Own(int i)
		{
			Material m = m_Materials[i];
			if (m == null || m.owner == this) return m;
			Material copy = new Material(m);
			copy.name = m.name + " (Instance)";
			copy.owner = this;
			m_Materials[i] = copy;
			return copy;
		}
		public Material material
		{
			get { return m_Materials.Length > 0 ? Own(0) : null; }
			set { sharedMaterial = value; }
		}
		public Material[] materials
		{
			get { for (int i = 0; i < m_Materials.Length; i++) Own(i); return sharedMaterials; }
			set { sharedMaterials = value; }
		}

		public void SetPropertyBlock(MaterialPropertyBlock properties)
		{
			m_Block = null;
			if (properties != null) { m_Block = new MaterialPropertyBlock(); m_Block.table.CopyFrom(properties.table); }
		}
		public void GetPropertyBlock(MaterialPropertyBlock dest)
		{
			dest.Clear();
			if (m_Block != null) dest.table.CopyFrom(m_Block.table);
		}

		internal virtual Bounds LocalBounds() { return new Bounds(Vector3.zero, Vector3.one); }

		// World-space box around the local bounds' eight corners.
		public Bounds bounds
		{
			get
			{
				Bounds l = LocalBounds();
				if (this is LineRenderer && ((LineRenderer)this).useWorldSpace) return l;
				Transform t = transform;
				Vector3 c = l.center, e = l.extents;
				Bounds w = new Bounds(t.TransformPoint(c), Vector3.zero);
				for (int i = 0; i < 8; i++)
					w.Encapsulate(t.TransformPoint(c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
				return w;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
		internal override Bounds LocalBounds()
		{
			MeshFilter f = GetComponent<MeshFilter>();
			return f != null && f.sharedMesh != null ? f.sharedMesh.bounds : base.LocalBounds();
		}
	}

	public enum SkinQuality { Auto = 0, Bone1 = 1, Bone2 = 2, Bone4 = 4 }

	public class SkinnedMeshRenderer : Renderer
	{
		Mesh m_Mesh;
		public Transform[] bones = new Transform[0];
		public Transform rootBone;
		public SkinQuality quality;
		public bool updateWhenOffscreen;
		public Bounds localBounds = new Bounds(Vector3.zero, Vector3.one);
		List<float> blendWeights = new List<float>();

		public Mesh sharedMesh
		{
			get { return m_Mesh; }
			set { m_Mesh = value; if (value != null) localBounds = value.bounds; }
		}
		public void SetBlendShapeWeight(int index, float value)
		{
			while (blendWeights.Count <= index) blendWeights.Add(0f);
			blendWeights[index] = value;
		}
		public float GetBlendShapeWeight(int index) { return index < blendWeights.Count ? blendWeights[index] : 0f; }
		/// <summary>
		/// Copies only the shared mesh's vertex positions, with no skinning, blend shapes, normals
		/// or triangles; Unity writes the fully posed mesh into the target.
		/// </summary>
		public void BakeMesh(Mesh mesh) { mesh.vertices = m_Mesh != null ? m_Mesh.vertices : new Vector3[0]; }
		internal override Bounds LocalBounds() { return localBounds; }
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX, flipY;

		internal override Bounds LocalBounds() { return sprite != null ? sprite.bounds : new Bounds(); }
	}

	public sealed class LineRenderer : Renderer
	{
		Vector3[] m_Positions = new Vector3[0];
		public bool useWorldSpace = true;
		public float startWidth = 1f, endWidth = 1f;
		public Color startColor = Color.white, endColor = Color.white;

		public int positionCount { get { return m_Positions.Length; } set { Array.Resize(ref m_Positions, Math.Max(0, value)); } }
		public int numPositions { get { return positionCount; } set { positionCount = value; } }
		public void SetVertexCount(int count) { positionCount = count; }
		public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
		public Vector3 GetPosition(int index) { return m_Positions[index]; }
		public void SetPositions(Vector3[] positions) { m_Positions = (Vector3[])positions.Clone(); }
		public int GetPositions(Vector3[] positions) { int n = Math.Min(positions.Length, m_Positions.Length); Array.Copy(m_Positions, positions, n); return n; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }

		internal override Bounds LocalBounds()
		{
			if (m_Positions.Length == 0) return new Bounds();
			Bounds b = new Bounds(m_Positions[0], Vector3.zero);
			foreach (Vector3 p in m_Positions) b.Encapsulate(p);
			return b;
		}
	}

	public sealed class TrailRenderer : Renderer
	{
		public float time = 5f;
		public float startWidth = 1f, endWidth = 1f;
		public Color startColor = Color.white, endColor = Color.white;
		public bool autodestruct;
		public float minVertexDistance = 0.1f;

		public void Clear() { }
	}
}
