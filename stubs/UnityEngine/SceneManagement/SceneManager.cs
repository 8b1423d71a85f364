// Stands in for the Unity engine: UnityEngine.SceneManagement.SceneManager. No scene files exist: loading a scene
// takes effect on the next frame, and a single load destroys the objects of the loaded scenes (not those kept by
// DontDestroyOnLoad) and makes the new scene, empty, the active one, as Unity does before the scene's own objects would come.
using System.Collections.Generic;
using System.Linq;
using System;

namespace UnityEngine.SceneManagement
{
	public partial class SceneManager
	{
		// Scene names in build order; the host sets the first scene.
		internal static readonly List<string> BuildScenes = new List<string>();

		private static readonly Dictionary<int, string> names = new Dictionary<int, string>();
		private static readonly List<int> loaded = new List<int>();
		private static int nextHandle = 1;
		private static int activeHandle;

		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		public static event Action<Scene> sceneUnloaded;

		public static event Action<Scene, Scene> activeSceneChanged;

		public static int sceneCount => loaded.Count;

		public static int sceneCountInBuildSettings => BuildScenes.Count;

		internal static string NameOf(int handle) => names.TryGetValue(handle, out string n) ? n : null;

		internal static bool IsLoaded(int handle) => loaded.Contains(handle);

		internal static int ActiveHandle => activeHandle;

		// The first scene, opened by the host before any object is made: build index 0, as a restart loads it.
		internal static Scene OpenFirst(string sceneName)
		{
			BuildScenes.Remove(sceneName);
			BuildScenes.Insert(0, sceneName);
			Scene scene = Add(sceneName);
			activeHandle = scene.handle;
			return scene;
		}

		public static Scene GetActiveScene() => new Scene(activeHandle);

		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.isLoaded)
			{
				return false;
			}

			Scene old = GetActiveScene();
			activeHandle = scene.handle;
			activeSceneChanged?.Invoke(old, scene);
			return true;
		}

		public static Scene GetSceneAt(int index) => new Scene(loaded[index]);

		public static Scene GetSceneByName(string name) => new Scene(loaded.FirstOrDefault(h => names[h] == name));

		public static Scene GetSceneByBuildIndex(int buildIndex) => GetSceneByName(BuildScenes[buildIndex]);

		public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

		public static void LoadScene(int sceneBuildIndex) => LoadScene(BuildScenes[sceneBuildIndex], LoadSceneMode.Single);

		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => LoadScene(BuildScenes[sceneBuildIndex], mode);

		public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadSceneAsync(sceneName, mode);

		public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(BuildScenes[sceneBuildIndex], LoadSceneMode.Single);

		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) => LoadSceneAsync(BuildScenes[sceneBuildIndex], mode);

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => new AsyncOperation(() => Load(sceneName, mode));

		public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));

		public static AsyncOperation UnloadSceneAsync(Scene scene) => new AsyncOperation(() => Unload(scene));

		private static Scene Add(string sceneName)
		{
			int handle = nextHandle++;
			names[handle] = sceneName;
			loaded.Add(handle);
			return new Scene(handle);
		}

		private static void Load(string sceneName, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				foreach (int handle in loaded.ToArray())
				{
					Unload(new Scene(handle));
				}
			}

			Scene scene = Add(sceneName);
			Time.LevelLoadTime = Time.time;
			if (mode == LoadSceneMode.Single)
			{
				Scene old = GetActiveScene();
				activeHandle = scene.handle;
				activeSceneChanged?.Invoke(old, scene);
			}
			Debug.Log("SceneManager: scene '" + sceneName + "' loaded (" + mode + ")");
			sceneLoaded?.Invoke(scene, mode);
		}

		private static void Unload(Scene scene)
		{
			foreach (GameObject root in scene.GetRootGameObjects())
			{
				if (!root.KeptOnLoad)
				{
					Object.DestroyImmediate(root);
				}
			}
			loaded.Remove(scene.handle);
			sceneUnloaded?.Invoke(scene);
		}
	}
}
