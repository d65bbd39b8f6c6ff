// Stand-in for UnityEngine.Light, RenderSettings, LightmapSettings/LightmapData, Skybox, Projector, LensFlare and Flare: lighting state holders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }
	public enum LightShadows { None = 0, Hard = 1, Soft = 2 }
	public enum LightRenderMode { Auto = 0, ForcePixel = 1, ForceVertex = 2 }
	public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }
	public enum LightmapsMode { NonDirectional = 0, CombinedDirectional = 1, SeparateDirectional = 2, Single = 0, Dual = 1, Directional = 2 }

	/// <summary>
	/// Setting these fields only stores the value here and lights nothing; in Unity the same
	/// members are properties that change how the scene is lit.
	/// </summary>
	public sealed class Light : Behaviour
	{
		public LightType type = LightType.Point;
		public Color color = Color.white;
		public float intensity = 1f;
		public float range = 10f;
		public float spotAngle = 30f;
		public LightShadows shadows;
		public float shadowStrength = 1f;
		public float shadowBias = 0.05f;
		public float bounceIntensity = 1f;
		public int cullingMask = -1;
		public Texture cookie;
		public float cookieSize = 10f;
		public Flare flare;
		public LightRenderMode renderMode;
	}

	public static class RenderSettings
	{
		public static bool fog;
		public static Color fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
		public static FogMode fogMode = FogMode.ExponentialSquared;
		public static float fogDensity = 0.01f;
		public static float fogStartDistance = 0f;
		public static float fogEndDistance = 300f;
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
		public static float ambientIntensity = 1f;
		public static Color ambientSkyColor = new Color(0.2f, 0.2f, 0.2f, 1f);
		public static Color ambientEquatorColor = new Color(0.2f, 0.2f, 0.2f, 1f);
		public static Color ambientGroundColor = new Color(0.2f, 0.2f, 0.2f, 1f);
		public static Material skybox;
		public static float haloStrength = 0.5f;
		public static float flareStrength = 1f;
		public static float flareFadeSpeed = 3f;
		public static float reflectionIntensity = 1f;
		public static Light sun;
	}

	public sealed class LightmapData
	{
		public Texture2D lightmapColor;
		public Texture2D lightmapDir;
		public Texture2D lightmapFar { get { return lightmapColor; } set { lightmapColor = value; } }
		public Texture2D lightmapNear { get { return lightmapDir; } set { lightmapDir = value; } }
	}

	public static class LightmapSettings
	{
		public static LightmapData[] lightmaps = new LightmapData[0];
		public static LightmapsMode lightmapsMode = LightmapsMode.NonDirectional;
	}

	public sealed class Skybox : Behaviour
	{
		public Material material;
	}

	public sealed class Projector : Behaviour
	{
		public float nearClipPlane = 0.1f;
		public float farClipPlane = 100f;
		public float fieldOfView = 60f;
		public float aspectRatio = 1f;
		public bool orthographic;
		public float orthographicSize = 2f;
		public int ignoreLayers;
		public Material material;
	}

	public sealed class Flare : Object
	{
	}

	public sealed class LensFlare : Behaviour
	{
		public Flare flare;
		public float brightness = 1f;
		public float fadeSpeed = 1f;
		public Color color = Color.white;
	}
}
