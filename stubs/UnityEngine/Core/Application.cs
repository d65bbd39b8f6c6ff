// Stand-in for UnityEngine.Application, SceneManagement, PlayerPrefs, Screen, Cursor, Debug, Resources, LayerMask and the attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
	public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }
	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		/// <summary>
		/// Fixed values here: isEditor is always false and isPlaying always true, whereas Unity
		/// reports where and whether the game runs.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isMobilePlatform { get { return false; } }
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static string dataPath = Path.Combine(AppContext.BaseDirectory, "Data");
		static string m_PersistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin-prefs");
		/// <summary>
		/// Unity's persistentDataPath has no setter; here setting it also drops the cached
		/// PlayerPrefs so they reload from the new folder.
		/// </summary>
		public static string persistentDataPath { get { return m_PersistentDataPath; } set { m_PersistentDataPath = value; PlayerPrefs.Unload(); } }
		public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; }
		public static int levelCount = 1;
		public static bool isLoadingLevel { get { return false; } }
		public static bool runInBackground;
		public static int targetFrameRate = -1;
		public static string version = "1.0";
		public static string unityVersion = "5.3.0f1";
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static SystemLanguage systemLanguage = SystemLanguage.English;

		public static void LoadLevel(int index) { Loop.ScheduleLoad(index, false); }
		public static void LoadLevel(string name) { Loop.ScheduleLoad(IndexOf(name), false); }
		public static void LoadLevelAdditive(int index) { Loop.ScheduleLoad(index, true); }
		public static void LoadLevelAdditive(string name) { Loop.ScheduleLoad(IndexOf(name), true); }
		public static AsyncOperation LoadLevelAsync(int index) { return Loop.ScheduleLoad(index, false); }
		public static AsyncOperation LoadLevelAsync(string name) { return Loop.ScheduleLoad(IndexOf(name), false); }
		public static AsyncOperation LoadLevelAdditiveAsync(int index) { return Loop.ScheduleLoad(index, true); }

		internal static int IndexOf(string name)
		{
			foreach (KeyValuePair<int, KeyValuePair<string, Action>> l in Loop.levels) if (l.Value.Key == name) return l.Key;
			Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
			return loadedLevel;
		}

		public static bool CanStreamedLevelBeLoaded(int index) { return index >= 0 && index < levelCount; }
		public static void Quit() { Loop.Quit(); }
		/// <summary>
		/// Only logs the URL; Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		/// <summary>
		/// Empty here: no screenshot file is written, unlike Unity.
		/// </summary>
		public static void CaptureScreenshot(string filename) { }

		internal static void Log(string message, string trace, LogType type)
		{
			if (logMessageReceived != null) logMessageReceived(message, trace, type);
		}
	}

	public enum SystemLanguage { English = 10, Unknown = 42 }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		/// <summary>
		/// Progress jumps straight from 0 to 1 here; Unity reports values in between while loading.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public bool allowSceneActivation = true;
		public int priority;
	}

	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;
		/// <summary>
		/// Prefs are kept in a tab-separated text file under persistentDataPath, read once on first
		/// use, instead of Unity's platform store; values change in memory until Save writes the
		/// file.
		/// </summary>
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		internal static void Unload() { prefs = null; }

		static Dictionary<string, object> Prefs
		{
			get
			{
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
					{
						string[] p = line.Split('\t');
						if (p.Length < 3) continue;
						string key = Uri.UnescapeDataString(p[1]), val = Uri.UnescapeDataString(p[2]);
						if (p[0] == "i") prefs[key] = int.Parse(val, CultureInfo.InvariantCulture);
						else if (p[0] == "f") prefs[key] = float.Parse(val, CultureInfo.InvariantCulture);
						else prefs[key] = val;
					}
				return prefs;
			}
		}

		public static void SetInt(string key, int value) { Prefs[key] = value; }
		public static void SetFloat(string key, float value) { Prefs[key] = value; }
		public static void SetString(string key, string value) { Prefs[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) { object v; return Prefs.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { object v; return Prefs.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { object v; return Prefs.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { Prefs.Remove(key); }
		public static void DeleteAll() { Prefs.Clear(); }

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> p in Prefs)
			{
				string type = p.Value is int ? "i" : p.Value is float ? "f" : "s";
				string val = p.Value is float ? ((float)p.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(p.Value, CultureInfo.InvariantCulture);
				lines.Add(type + "\t" + Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(val));
			}
			File.WriteAllLines(FilePath, lines);
		}
	}

	public struct Resolution
	{
		public int width, height, refreshRate;
		public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static bool fullScreen;
		public static float dpi = 96f;
		public static bool lockCursor;
		public static bool showCursor = true;
		public static int sleepTimeout;
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
		public static bool autorotateToPortrait, autorotateToPortraitUpsideDown, autorotateToLandscapeLeft = true, autorotateToLandscapeRight = true;
		public static Resolution[] resolutions = new[]
		{
			new Resolution { width = 1280, height = 720, refreshRate = 60 },
			new Resolution { width = 1600, height = 900, refreshRate = 60 },
			new Resolution { width = 1920, height = 1080, refreshRate = 60 }
		};
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }

		public static void SetResolution(int w, int h, bool full) { SetResolution(w, h, full, 0); }
		/// <summary>
		/// preferredRefreshRate is ignored and no display mode changes; only the reported size and
		/// fullScreen flag are set, and currentResolution always reports 60 Hz.
		/// </summary>
		public static void SetResolution(int w, int h, bool full, int preferredRefreshRate) { width = w; height = h; fullScreen = full; }
	}

	public static class Cursor
	{
		public static CursorLockMode lockState;
		public static bool visible = true;
	}

	public static class Debug
	{
		public static bool isDebugBuild = true;
		static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.WriteLine("[" + (type == LogType.Log ? "Log" : type.ToString()) + "] " + text);
			// The stack trace passed to logMessageReceived is always empty here, unlike Unity.
			Application.Log(text, "", type);
		}
		public static void Log(object message) { Write(LogType.Log, message); }
		/// <summary>
		/// The context object is ignored in these overloads.
		/// </summary>
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
		public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }
		public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
		public static void LogException(Exception e) { Write(LogType.Exception, e); }
		public static void LogException(Exception e, Object context) { Write(LogType.Exception, e); }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f, bool depthTest = true) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f, bool depthTest = true) { }
		public static void Break() { }
		/// <summary>
		/// Logs with LogType.Error here, whereas Unity's Debug.Assert logs with LogType.Assert.
		/// </summary>
		public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
	}

	public static class Resources
	{
		/// <summary>
		/// Unity's untyped Load accepts any asset type; here it builds an AudioClip.
		/// </summary>
		static Type DefaultType { get { return typeof(AudioClip); } }

		public static Object Load(string path) { return Load(path, DefaultType); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		/// <summary>
		/// Never looks for an asset: any non-empty path gives a new, empty object of the type,
		/// named after the last path segment, where Unity returns null for a missing asset.
		/// </summary>
		public static Object Load(string path, Type type)
		{
			if (string.IsNullOrEmpty(path)) return null;
			Object o;
			if (type == typeof(GameObject)) { GameObject go = new GameObject(); go.asset = true; o = go; }
			else o = (Object)Activator.CreateInstance(type, true);
			string[] parts = path.Split('/');
			o.name = parts[parts.Length - 1];
			return o;
		}

		public static Object[] LoadAll(string path) { return LoadAll(path, DefaultType); }
		public static T[] LoadAll<T>(string path) where T : Object { return new[] { Load<T>(path) }; }

		public static Object[] LoadAll(string path, Type type)
		{
			Array a = Array.CreateInstance(type, 1);
			a.SetValue(Load(path, type), 0);
			return (Object[])a;
		}

		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, DefaultType); }
		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
		public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest { asset = Load(path, type), isDone = true }; }
		public static void UnloadAsset(Object assetToUnload) { }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }
	}

	// A bundle file here lists its assets' names, one a line; each loads as Resources gives it.
	public class AssetBundle : Object
	{
		internal string[] assetNames = new string[0];
		public Object[] LoadAllAssets(Type type)
		{
			Array a = Array.CreateInstance(type, assetNames.Length);
			for (int i = 0; i < assetNames.Length; i++) a.SetValue(Resources.Load(assetNames[i], type), i);
			return (Object[])a;
		}
		public void Unload(bool unloadAllLoadedObjects) { }
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		public string url;
		public string error;
		public byte[] bytes;
		public WWW(string url)
		{
			this.url = url;
			string path = url.StartsWith("file://") ? url.Substring(7) : url;
			if (File.Exists(path)) bytes = File.ReadAllBytes(path);
			else error = "Couldn't open file " + path;
		}
		public override bool keepWaiting { get { return false; } }
		public bool isDone { get { return true; } }
		public string text { get { return bytes == null ? "" : System.Text.Encoding.UTF8.GetString(bytes); } }
		public AssetBundle assetBundle { get { return error == null ? new AssetBundle { assetNames = text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries) } : null; } }
		public void Dispose() { }
	}

	public struct LayerMask
	{
		/// <summary>
		/// Layer names come from this fixed table rather than the project's layer settings.
		/// </summary>
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Special", "Ladder", "Wall", "Interactive", "HomeFocus" };
		int m_Mask;
		public int value { get { return m_Mask; } set { m_Mask = value; } }
		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m = new LayerMask(); m.m_Mask = intVal; return m; }
		public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
		public static string LayerToName(int layer) { return layer >= 0 && layer < names.Length ? names[layer] : ""; }
		public static int GetMask(params string[] layerNames)
		{
			int m = 0;
			foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
			return m;
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
	}

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class NonReorderableAttribute : Attribute { }
	public abstract class PropertyAttribute : Attribute { }
	public class RangeAttribute : PropertyAttribute { public float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
	public class TooltipAttribute : PropertyAttribute { public string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
	public class HeaderAttribute : PropertyAttribute { public string header; public HeaderAttribute(string header) { this.header = header; } }
	public class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
	public class MultilineAttribute : PropertyAttribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
	public class TextAreaAttribute : PropertyAttribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class DisallowMultipleComponent : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } public AddComponentMenu(string menuName, int order) { } }
	[AttributeUsage(AttributeTargets.Method)] public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
	[AttributeUsage(AttributeTargets.Class)] public class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; public int order; }
}
