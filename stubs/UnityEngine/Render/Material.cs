// Stand-in for UnityEngine.Material, MaterialPropertyBlock and Shader: tables of named shader properties and keywords, no GPU.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// One named property; colours and vectors share v, floats use v.x.
	[Serializable]
	internal struct ShaderProp
	{
		public string name;
		public Vector4 v;
		public Texture tex;
		public Matrix4x4 m;
		public int kind;
	}

	// A list (not a dictionary) so that Object.Instantiate copies it.
	[Serializable]
	internal class PropTable
	{
		public List<ShaderProp> props = new List<ShaderProp>();

		internal int IndexOf(string name)
		{
			for (int i = 0; i < props.Count; i++) if (props[i].name == name) return i;
			return -1;
		}
		internal bool Has(string name) { return IndexOf(name) >= 0; }
		internal void Set(string name, int kind, Vector4 v, Texture tex, Matrix4x4 m)
		{
			ShaderProp p = new ShaderProp { name = name, kind = kind, v = v, tex = tex, m = m };
			int i = IndexOf(name);
			if (i >= 0) props[i] = p; else props.Add(p);
		}
		internal void Set(string name, Vector4 v, int kind) { Set(name, kind, v, null, Matrix4x4.identity); }
		internal Vector4 Vec(string name, Vector4 fallback) { int i = IndexOf(name); return i >= 0 ? props[i].v : fallback; }
		internal Texture Tex(string name) { int i = IndexOf(name); return i >= 0 ? props[i].tex : null; }
		internal Matrix4x4 Mat(string name) { int i = IndexOf(name); return i >= 0 ? props[i].m : Matrix4x4.identity; }
		internal void CopyFrom(PropTable o) { props = new List<ShaderProp>(o.props); }

		internal static Vector4 V(Color c) { return new Vector4(c.r, c.g, c.b, c.a); }
		internal static Color C(Vector4 v) { return new Color(v.x, v.y, v.z, v.w); }
	}

	public class Material : Object
	{
		internal PropTable table = new PropTable();
		List<string> keywords = new List<string>();
		Shader m_Shader;
		int m_RenderQueue = -1;
		[NonSerialized] internal Renderer owner;

		internal Material() { }
		public Material(Shader shader) { m_Shader = shader; name = ""; }
		public Material(Material source)
		{
			m_Shader = source.m_Shader;
			name = source.name;
			CopyPropertiesFromMaterial(source);
			m_RenderQueue = source.m_RenderQueue;
		}

		public Shader shader { get { return m_Shader; } set { m_Shader = value; } }
		/// <summary>
		/// An unset queue reads 2000 whatever the shader, while a Unity material then reports its
		/// shader's queue.
		/// </summary>
		public int renderQueue { get { return m_RenderQueue >= 0 ? m_RenderQueue : 2000; } set { m_RenderQueue = value; } }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
		/// <summary>
		/// Always 1, while Unity returns the number of passes in the shader.
		/// </summary>
		public int passCount { get { return 1; } }

		static string N(int id) { return Shader.IDToName(id); }
		/// <summary>
		/// True only for names set on this material or copied into it, while Unity answers from the
		/// properties the shader declares.
		/// </summary>
		public bool HasProperty(string name) { return table.Has(name); }
		public bool HasProperty(int nameID) { return table.Has(N(nameID)); }
		public void SetFloat(string name, float value) { table.Set(name, new Vector4(value, 0f, 0f, 0f), 0); }
		public void SetFloat(int nameID, float value) { SetFloat(N(nameID), value); }
		public float GetFloat(string name) { return table.Vec(name, Vector4.zero).x; }
		public float GetFloat(int nameID) { return GetFloat(N(nameID)); }
		public void SetInt(string name, int value) { SetFloat(name, value); }
		public void SetInt(int nameID, int value) { SetFloat(N(nameID), value); }
		public int GetInt(string name) { return (int)GetFloat(name); }
		public int GetInt(int nameID) { return (int)GetFloat(N(nameID)); }
		public void SetColor(string name, Color value) { table.Set(name, PropTable.V(value), 1); }
		public void SetColor(int nameID, Color value) { SetColor(N(nameID), value); }
		// A colour never set reads white, the look of a blank placeholder material.
		public Color GetColor(string name) { return PropTable.C(table.Vec(name, Vector4.one)); }
		public Color GetColor(int nameID) { return GetColor(N(nameID)); }
		public void SetVector(string name, Vector4 value) { table.Set(name, value, 2); }
		public void SetVector(int nameID, Vector4 value) { SetVector(N(nameID), value); }
		public Vector4 GetVector(string name) { return table.Vec(name, Vector4.zero); }
		public Vector4 GetVector(int nameID) { return GetVector(N(nameID)); }
		public void SetTexture(string name, Texture value) { table.Set(name, 3, Vector4.zero, value, Matrix4x4.identity); }
		public void SetTexture(int nameID, Texture value) { SetTexture(N(nameID), value); }
		public Texture GetTexture(string name) { return table.Tex(name); }
		public Texture GetTexture(int nameID) { return GetTexture(N(nameID)); }
		public void SetMatrix(string name, Matrix4x4 value) { table.Set(name, 4, Vector4.zero, null, value); }
		public void SetMatrix(int nameID, Matrix4x4 value) { SetMatrix(N(nameID), value); }
		public Matrix4x4 GetMatrix(string name) { return table.Mat(name); }
		public Matrix4x4 GetMatrix(int nameID) { return GetMatrix(N(nameID)); }

		// Texture scale and offset live in "<name>_ST" as (scale x, scale y, offset x, offset y), as in Unity.
		Vector4 ST(string name) { return table.Vec(name + "_ST", new Vector4(1f, 1f, 0f, 0f)); }
		public void SetTextureOffset(string name, Vector2 value) { Vector4 s = ST(name); table.Set(name + "_ST", new Vector4(s.x, s.y, value.x, value.y), 2); }
		public void SetTextureScale(string name, Vector2 value) { Vector4 s = ST(name); table.Set(name + "_ST", new Vector4(value.x, value.y, s.z, s.w), 2); }
		public Vector2 GetTextureOffset(string name) { Vector4 s = ST(name); return new Vector2(s.z, s.w); }
		public Vector2 GetTextureScale(string name) { Vector4 s = ST(name); return new Vector2(s.x, s.y); }

		public string[] shaderKeywords { get { return keywords.ToArray(); } set { keywords = new List<string>(value ?? new string[0]); } }
		public void EnableKeyword(string keyword) { if (!keywords.Contains(keyword)) keywords.Add(keyword); }
		public void DisableKeyword(string keyword) { keywords.Remove(keyword); }
		public bool IsKeywordEnabled(string keyword) { return keywords.Contains(keyword); }

		public void CopyPropertiesFromMaterial(Material mat)
		{
			table.CopyFrom(mat.table);
			keywords = new List<string>(mat.keywords);
		}

		/// <summary>
		/// Does nothing and always returns true, while Unity activates the pass for drawing and can
		/// return false.
		/// </summary>
		public bool SetPass(int pass) { return true; }

		public void Lerp(Material start, Material end, float t)
		{
			foreach (ShaderProp p in start.table.props)
			{
				if (p.kind > 2) continue;
				Vector4 b = end.table.Vec(p.name, p.v);
				table.Set(p.name, p.v + (b - p.v) * Mathf.Clamp01(t), p.kind);
			}
		}
	}

	public sealed class MaterialPropertyBlock
	{
		internal PropTable table = new PropTable();

		public bool isEmpty { get { return table.props.Count == 0; } }
		public void Clear() { table.props.Clear(); }
		public void SetFloat(string name, float value) { table.Set(name, new Vector4(value, 0f, 0f, 0f), 0); }
		public void SetFloat(int nameID, float value) { SetFloat(Shader.IDToName(nameID), value); }
		public float GetFloat(string name) { return table.Vec(name, Vector4.zero).x; }
		public void SetColor(string name, Color value) { table.Set(name, PropTable.V(value), 1); }
		public void SetColor(int nameID, Color value) { SetColor(Shader.IDToName(nameID), value); }
		public Color GetColor(string name) { return PropTable.C(table.Vec(name, Vector4.zero)); }
		public void SetVector(string name, Vector4 value) { table.Set(name, value, 2); }
		public Vector4 GetVector(string name) { return table.Vec(name, Vector4.zero); }
		public void SetTexture(string name, Texture value) { table.Set(name, 3, Vector4.zero, value, Matrix4x4.identity); }
		public Texture GetTexture(string name) { return table.Tex(name); }
		public void SetMatrix(string name, Matrix4x4 value) { table.Set(name, 4, Vector4.zero, null, value); }
		public Matrix4x4 GetMatrix(string name) { return table.Mat(name); }
	}

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
		static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
		static readonly List<string> idNames = new List<string>();
		static readonly HashSet<string> globalKeywords = new HashSet<string>();
		static readonly PropTable globals = new PropTable();

		public static int globalMaximumLOD = int.MaxValue;
		public int maximumLOD = int.MaxValue;

		internal Shader() { }

		/// <summary>
		/// Always true, while Unity reports whether the shader can run on the current hardware.
		/// </summary>
		public bool isSupported { get { return true; } }
		/// <summary>
		/// Fixed at 2000, while Unity reads the queue from the shader.
		/// </summary>
		public int renderQueue { get { return 2000; } }

		public static Shader Find(string name)
		{
			Shader s;
			// Makes and caches a shader for any name, so this never returns null, unlike Unity,
			// which returns null when no shader of that name exists.
			if (!found.TryGetValue(name, out s) || s == null) { s = new Shader(); s.name = name; found[name] = s; }
			return s;
		}

		public static int PropertyToID(string name)
		{
			int id;
			if (!ids.TryGetValue(name, out id)) { id = idNames.Count; ids[name] = id; idNames.Add(name); }
			return id;
		}
		internal static string IDToName(int id) { return id >= 0 && id < idNames.Count ? idNames[id] : "#" + id; }

		public static void EnableKeyword(string keyword) { globalKeywords.Add(keyword); }
		public static void DisableKeyword(string keyword) { globalKeywords.Remove(keyword); }
		public static bool IsKeywordEnabled(string keyword) { return globalKeywords.Contains(keyword); }

		public static void SetGlobalFloat(string name, float value) { globals.Set(name, new Vector4(value, 0f, 0f, 0f), 0); }
		public static void SetGlobalFloat(int nameID, float value) { SetGlobalFloat(IDToName(nameID), value); }
		public static float GetGlobalFloat(string name) { return globals.Vec(name, Vector4.zero).x; }
		public static void SetGlobalInt(string name, int value) { SetGlobalFloat(name, value); }
		public static int GetGlobalInt(string name) { return (int)GetGlobalFloat(name); }
		public static void SetGlobalColor(string name, Color value) { globals.Set(name, PropTable.V(value), 1); }
		public static void SetGlobalColor(int nameID, Color value) { SetGlobalColor(IDToName(nameID), value); }
		public static Color GetGlobalColor(string name) { return PropTable.C(globals.Vec(name, Vector4.zero)); }
		public static void SetGlobalVector(string name, Vector4 value) { globals.Set(name, value, 2); }
		public static void SetGlobalVector(int nameID, Vector4 value) { SetGlobalVector(IDToName(nameID), value); }
		public static Vector4 GetGlobalVector(string name) { return globals.Vec(name, Vector4.zero); }
		public static void SetGlobalTexture(string name, Texture value) { globals.Set(name, 3, Vector4.zero, value, Matrix4x4.identity); }
		public static void SetGlobalTexture(int nameID, Texture value) { SetGlobalTexture(IDToName(nameID), value); }
		public static Texture GetGlobalTexture(string name) { return globals.Tex(name); }
		public static void SetGlobalMatrix(string name, Matrix4x4 value) { globals.Set(name, 4, Vector4.zero, null, value); }
		public static void SetGlobalMatrix(int nameID, Matrix4x4 value) { SetGlobalMatrix(IDToName(nameID), value); }
		public static Matrix4x4 GetGlobalMatrix(string name) { return globals.Mat(name); }
		/// <summary>
		/// Empty, while Unity compiles and warms up all loaded shaders here.
		/// </summary>
		public static void WarmupAllShaders() { }
	}
}
