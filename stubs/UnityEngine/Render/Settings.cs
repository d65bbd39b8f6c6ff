// Stand-in for UnityEngine.QualitySettings, SystemInfo, GL, Graphics and Gizmos: settings as fields, a desktop PC's description, drawing calls that draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ShadowQuality { Disable = 0, HardOnly = 1, All = 2 }
	public enum ShadowProjection { CloseFit = 0, StableFit = 1 }
	public enum AnisotropicFiltering { Disable = 0, Enable = 1, ForceEnable = 2 }
	public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }

	public static class QualitySettings
	{
		static int level = 5;
		/// <summary>
		/// A fixed list here; in Unity the level names come from the project's quality settings.
		/// </summary>
		public static string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		public static int antiAliasing;
		public static int vSyncCount = 1;
		public static float shadowDistance = 150f;
		public static ShadowQuality shadows = ShadowQuality.All;
		public static ShadowProjection shadowProjection = ShadowProjection.StableFit;
		public static int shadowCascades = 4;
		public static int pixelLightCount = 4;
		public static float lodBias = 2f;
		public static int maximumLODLevel;
		public static int masterTextureLimit;
		public static AnisotropicFiltering anisotropicFiltering = AnisotropicFiltering.ForceEnable;
		public static bool softParticles = true;
		public static bool softVegetation = true;
		public static int particleRaycastBudget = 4096;
		public static int maxQueuedFrames = 2;
		public static bool realtimeReflectionProbes = true;
		public static bool billboardsFaceCameraPosition = true;

		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
		/// <summary>
		/// Only the clamped index is stored, and applyExpensiveChanges is ignored; in Unity,
		/// changing level also applies that level's shadow, anti-aliasing and other settings.
		/// </summary>
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = Mathf.Clamp(index, 0, names.Length - 1); }
		public static void IncreaseLevel(bool applyExpensiveChanges = false) { SetQualityLevel(level + 1, applyExpensiveChanges); }
		public static void DecreaseLevel(bool applyExpensiveChanges = false) { SetQualityLevel(level - 1, applyExpensiveChanges); }
	}

	public static class SystemInfo
	{
		public static string deviceModel = "PC";
		public static string deviceName = Environment.MachineName;
		public static string deviceUniqueIdentifier = "00000000000000000000000000000000";
		public static DeviceType deviceType = DeviceType.Desktop;
		public static string operatingSystem = Environment.OSVersion.ToString();
		public static string processorType = "CPU";
		public static int processorCount = Environment.ProcessorCount;
		public static int systemMemorySize = 8192;
		public static string graphicsDeviceName = "Stand-in GPU";
		public static string graphicsDeviceVendor = "None";
		public static string graphicsDeviceVersion = "Stand-in";
		public static int graphicsMemorySize = 2048;
		public static int graphicsShaderLevel = 50;
		public static int maxTextureSize = 16384;
		public static bool supportsImageEffects = true;
		public static bool supportsRenderTextures = true;
		public static bool supportsShadows = true;
		public static bool supportsComputeShaders = true;
		public static bool supportsInstancing = true;
		public static bool supportsGyroscope;
		public static bool supportsAccelerometer;
		public static bool supportsVibration;

		/// <summary>
		/// Always true here, as is SupportsTextureFormat below; Unity answers according to the
		/// running device's graphics support.
		/// </summary>
		public static bool SupportsRenderTextureFormat(RenderTextureFormat format) { return true; }
		public static bool SupportsTextureFormat(TextureFormat format) { return true; }
	}

	public static class GL
	{
		public const int LINES = 1, LINE_STRIP = 2, TRIANGLES = 4, TRIANGLE_STRIP = 5, QUADS = 7, QUAD_STRIP = 8;
		public static Matrix4x4 modelview = Matrix4x4.identity;
		public static bool wireframe;
		public static bool invertCulling;

		/// <summary>
		/// The matrix calls below leave modelview unchanged, whereas in Unity they push, pop, load
		/// or multiply the current modelview matrix.
		/// </summary>
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadIdentity() { }
		public static void LoadOrtho() { }
		public static void LoadPixelMatrix() { }
		public static void LoadProjectionMatrix(Matrix4x4 mat) { }
		public static void MultMatrix(Matrix4x4 m) { }
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Vertex(Vector3 v) { }
		public static void Vertex3(float x, float y, float z) { }
		public static void Color(Color c) { }
		public static void TexCoord(Vector3 v) { }
		public static void TexCoord2(float x, float y) { }
		public static void MultiTexCoord2(int unit, float x, float y) { }
		public static void Viewport(Rect pixelRect) { }
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
		public static void Flush() { }
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
		public static void Blit(Texture source, Material mat, int pass = -1) { }
		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer) { }
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) { }
		public static void DrawMeshNow(Mesh mesh, Vector3 position, Quaternion rotation) { }
		public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix) { }
		public static void DrawTexture(Rect screenRect, Texture texture) { }
		public static void DrawTexture(Rect screenRect, Texture texture, Material mat) { }
		public static void SetRenderTarget(RenderTexture rt) { RenderTexture.active = rt; }
	}

	public static class Gizmos
	{
		public static Color color = UnityEngine.Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;

		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawRay(Ray r) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Vector3 scale) { }
		public static void DrawIcon(Vector3 center, string name, bool allowScaling = true) { }
		public static void DrawFrustum(Vector3 center, float fov, float maxRange, float minRange, float aspect) { }
		public static void DrawGUITexture(Rect screenRect, Texture texture) { }
	}
}
