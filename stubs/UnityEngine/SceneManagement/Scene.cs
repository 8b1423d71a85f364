// Stands in for the Unity engine: UnityEngine.SceneManagement.Scene, a loaded scene (by name; no scene files are read).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public partial struct Scene
	{
		internal Scene(int handle)
		{
			this.handle = handle;
		}

		public int handle { get; }

		public string name => SceneManager.NameOf(handle);

		/// <summary>
		/// path is just the scene name here, whereas Unity gives the scene's asset path ending in
		/// .unity.
		/// </summary>
		public string path => name;

		public int buildIndex => SceneManager.BuildScenes.IndexOf(name);

		public bool isLoaded => SceneManager.IsLoaded(handle);

		public bool IsValid() => handle != 0 && name != null;

		public int rootCount => Roots().Count();

		public GameObject[] GetRootGameObjects() => Roots().ToArray();

		public void GetRootGameObjects(List<GameObject> rootGameObjects)
		{
			rootGameObjects.Clear();
			rootGameObjects.AddRange(Roots());
		}

		private IEnumerable<GameObject> Roots()
		{
			int h = handle;
			return GameObject.All.Where(o => o.transform.parent == null && o.SceneHandle == h);
		}

		public static bool operator ==(Scene lhs, Scene rhs) => lhs.handle == rhs.handle;

		public static bool operator !=(Scene lhs, Scene rhs) => lhs.handle != rhs.handle;

		public override bool Equals(object other) => other is Scene scene && scene.handle == handle;

		public override int GetHashCode() => handle;
	}
}
