// Stand-in for UnityEngine.SceneManagement: scene loads go through the loop like Application.LoadLevel.
namespace UnityEngine.SceneManagement
{
	/// <summary>
	/// Hands scene loads to the loop by build index; Scene.isLoaded is always true here, unlike
	/// Unity.
	/// </summary>
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
		public bool isLoaded { get { return true; } }
	}

	public static class SceneManager
	{
		public static int sceneCountInBuildSettings { get { return Application.levelCount; } }
		public static void LoadScene(int index, LoadSceneMode mode = LoadSceneMode.Single) { Loop.ScheduleLoad(index, mode == LoadSceneMode.Additive); }
		public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single) { LoadScene(Application.IndexOf(name), mode); }
		public static AsyncOperation LoadSceneAsync(int index, LoadSceneMode mode = LoadSceneMode.Single) { return Loop.ScheduleLoad(index, mode == LoadSceneMode.Additive); }
		public static Scene GetActiveScene() { return new Scene { name = Application.loadedLevelName, buildIndex = Application.loadedLevel }; }
	}
}
