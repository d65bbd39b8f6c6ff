// Stand-in for UnityEngine.Texture, Texture2D, RenderTexture, Cubemap and Sprite: sizes, settings and a real pixel array, nothing on a GPU.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, RGBAHalf = 17, RGBAFloat = 20 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Shadowmap = 3, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, ARGB2101010 = 8, DefaultHDR = 9, ARGBFloat = 11, RGFloat = 12, RGHalf = 13, RFloat = 14, RHalf = 15, R8 = 16 }
	public enum RenderTextureReadWrite { Default = 0, Linear = 1, sRGB = 2 }

	public class Texture : Object
	{
		internal int m_Width = 2, m_Height = 2;
		public TextureWrapMode wrapMode;
		public FilterMode filterMode = FilterMode.Bilinear;
		public int anisoLevel = 1;
		public float mipMapBias;

		protected Texture() { }

		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
		public Vector2 texelSize { get { return new Vector2(1f / width, 1f / height); } }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		public TextureFormat format = TextureFormat.RGBA32;
		public int mipmapCount = 1;

		internal Texture2D() : this(2, 2) { }
		/// <summary>
		/// The mipmap argument is ignored and mipmapCount stays 1, while Unity's texture made by
		/// this constructor has a full mip chain.
		/// </summary>
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_Width = width; m_Height = height; this.format = format;
			pixels = new Color[Math.Max(0, width * height)];
			name = "";
		}

		static Texture2D Filled(Color c)
		{
			Texture2D t = new Texture2D(4, 4);
			for (int i = 0; i < t.pixels.Length; i++) t.pixels[i] = c;
			return t;
		}
		static Texture2D s_White, s_Black;
		public static Texture2D whiteTexture { get { return s_White ?? (s_White = Filled(Color.white)); } }
		public static Texture2D blackTexture { get { return s_Black ?? (s_Black = Filled(new Color(0f, 0f, 0f, 0f))); } }

		int Wrap(int v, int n)
		{
			if (wrapMode == TextureWrapMode.Clamp) return Mathf.Clamp(v, 0, n - 1);
			return ((v % n) + n) % n;
		}
		public Color GetPixel(int x, int y)
		{
			if (pixels.Length == 0) return new Color(0f, 0f, 0f, 0f);
			return pixels[Wrap(y, m_Height) * m_Width + Wrap(x, m_Width)];
		}
		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) pixels[y * m_Width + x] = color;
		}
		public Color GetPixelBilinear(float u, float v)
		{
			float x = u * m_Width - 0.5f, y = v * m_Height - 0.5f;
			int x0 = Mathf.FloorToInt(x), y0 = Mathf.FloorToInt(y);
			float fx = x - x0, fy = y - y0;
			Color a = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx);
			Color b = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx);
			return Color.Lerp(a, b, fy);
		}
		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		public Color[] GetPixels(int miplevel) { return GetPixels(); }
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] r = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++) r[j * blockWidth + i] = GetPixel(x + i, y + j);
			return r;
		}
		public void SetPixels(Color[] colors) { Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length)); }
		public void SetPixels(Color[] colors, int miplevel) { SetPixels(colors); }
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
		}
		public Color32[] GetPixels32()
		{
			Color32[] r = new Color32[pixels.Length];
			for (int i = 0; i < r.Length; i++) r[i] = pixels[i];
			return r;
		}
		public void SetPixels32(Color32[] colors) { for (int i = 0; i < colors.Length && i < pixels.Length; i++) pixels[i] = colors[i]; }
		public void Apply() { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }
		public bool Resize(int width, int height)
		{
			m_Width = width; m_Height = height; pixels = new Color[width * height];
			return true;
		}
		/// <summary>
		/// Returns true without touching the size or pixels; Unity decodes PNG or JPG data, resizes
		/// the texture to the image and fills its pixels.
		/// </summary>
		public bool LoadImage(byte[] data) { return true; }
		/// <summary>
		/// An empty array here; Unity returns the PNG-encoded pixels.
		/// </summary>
		public byte[] EncodeToPNG() { return new byte[0]; }
		/// <summary>
		/// Does nothing here; Unity copies pixels from the active render target into the texture.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
	}

	public class RenderTexture : Texture
	{
		public int depth;
		public RenderTextureFormat format;
		public bool useMipMap;
		public bool generateMips = true;
		public int antiAliasing = 1;
		bool created;

		public static RenderTexture active;

		internal RenderTexture() { }
		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			m_Width = width; m_Height = height; this.depth = depth; this.format = format; name = "";
		}
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite) : this(width, height, depth, format) { }

		public bool Create() { created = true; return true; }
		public void Release() { created = false; }
		public bool IsCreated() { return created; }
		public void DiscardContents() { }
		/// <summary>
		/// Each call makes a new texture, and ReleaseTemporary does nothing; Unity reuses matching
		/// temporary textures from a pool.
		/// </summary>
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default)
		{
			return new RenderTexture(width, height, depthBuffer, format);
		}
		public static void ReleaseTemporary(RenderTexture temp) { }
	}

	public class Cubemap : Texture
	{
		internal Cubemap() { }
		public Cubemap(int size, TextureFormat format, bool mipmap) { m_Width = m_Height = size; }
	}

	public sealed class Sprite : Object
	{
		Texture2D m_Texture;
		Rect m_Rect;
		Vector2 m_Pivot;
		float m_PixelsPerUnit = 100f;

		internal Sprite() { m_Rect = new Rect(0f, 0f, 2f, 2f); m_Pivot = new Vector2(1f, 1f); }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			Sprite s = new Sprite();
			s.m_Texture = texture; s.m_Rect = rect; s.m_PixelsPerUnit = pixelsPerUnit;
			s.m_Pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
			s.name = texture != null ? texture.name : "";
			return s;
		}

		public Texture2D texture { get { return m_Texture; } }
		public Rect rect { get { return m_Rect; } }
		public Rect textureRect { get { return m_Rect; } }
		public Vector2 pivot { get { return m_Pivot; } }
		public float pixelsPerUnit { get { return m_PixelsPerUnit; } }
		public Bounds bounds
		{
			get
			{
				Vector3 size = new Vector3(m_Rect.width / m_PixelsPerUnit, m_Rect.height / m_PixelsPerUnit, 0.2f);
				Vector3 center = new Vector3((m_Rect.width * 0.5f - m_Pivot.x) / m_PixelsPerUnit, (m_Rect.height * 0.5f - m_Pivot.y) / m_PixelsPerUnit, 0f);
				return new Bounds(center, size);
			}
		}
	}
}
