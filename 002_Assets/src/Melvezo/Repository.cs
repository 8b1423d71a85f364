/*
 * Builds a name-to-object map from an inspector list of resources and exposes it through the
 * static Singleton. FirstAwake builds the map and makes the non-Combine instance the Singleton. In
 * Awake, a Combine instance merges its resources into an existing Singleton and destroys its own
 * GameObject. With no Singleton set yet, it logs a warning outside edit mode and stays separate.
 * Every static lookup reads Singleton.NameMap, so it needs a live Singleton.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Melvezo
{
	[ExecuteInEditMode]
	[AddComponentMenu("SUF/Repository")]
	public class Repository : MonoBehaviour, IFirstAwake
	{
		public static Repository Singleton;

		// 에디터 상에서 테스트용
		public bool ArrangeNow;

		// 합칠수 있는 Repository
		public bool Combine;

		public List<Object> Resources;

		public Dictionary<string, Object> NameMap = new Dictionary<string, Object>();

		int IFirstAwake.FirstAwakePriority
		{
			// 3000 for the main repository and 3001 for Combine instances, so the two kinds are
			// ordered apart.
			get { return 3000 + (this.Combine ? 1 : 0); }
		}

		void IFirstAwake.FirstAwake()
		{
			this.Arrange();

			if (this.Combine)
				return;

			// After the error, the later non-Combine repository still becomes the Singleton.
			if (Singleton != null)
				Debug.LogError("Repository: Repository component duplicated!!");

			Singleton = this;
		}

		void Awake()
		{
			if (this.Combine)
			{
				if (Singleton == null)
				{
					if (!ApplicationEx.IsEditingMode)
						Debug.LogWarning("Repository.Awake(): Can't fine the Repository to combine: " + this.name);

					return;
				}

				Singleton.CombineFrom(this);
				Destroy(this.gameObject);
			}
		}

		void Update()
		{
			// An inspector toggle: set it and the next Update rebuilds the map once.
			// ExecuteInEditMode lets this run in the editor too.
			if (this.ArrangeNow)
			{
				this.ArrangeNow = false;
				this.Arrange();
			}
		}

		void OnDestroy()
		{
			if (!this.Combine)
				Singleton = null;
		}

		/// <summary>
		/// Unknown names give false here, while Find logs an error and returns null.
		/// </summary>
		public static bool Contains(string name)
		{
			return Repository.Singleton.NameMap.GetOrDefault(name) != null;
		}

		public static Object Find(string name)
		{
			var obj = Repository.Singleton.NameMap.GetOrDefault(name);
			if (obj == null)
				Debug.LogError("Repository.Find(): FAIL: " + name);

			return obj;
		}

		public static T Find<T>(string name) where T : class
		{
			var obj = Repository.Singleton.NameMap.GetOrDefault(name);
			if (obj == null)
				Debug.LogError("Repository.Find<T>(): FAIL: " + name);

			// An object of another type yields null without any log, because the name itself was
			// found.
			return obj as T;
		}

		public static T FindComponentOf<T>(string name) where T : Component
		{
			// Names that map to a non-GameObject asset fail here too. A GameObject without T
			// returns null with no log.
			var gameObj = Repository.Singleton.NameMap.GetOrDefault(name) as GameObject;
			if (gameObj == null)
			{
				Debug.LogError("Repository.FindComponentOf<T>(): FAIL: " + name);
				return null;
			}

			return gameObj.GetComponent<T>();
		}

		public static GameObject Instantiate(string name)
		{
			var obj = Repository.Find<GameObject>(name);
			if (obj == null)
			{
				Debug.LogError("Repository.Instantate(): Can't fine the name(" + name + ")");
				return null;
			}

			return GameObject.Instantiate<GameObject>(obj);
		}

		public static GameObject Instantiate(string name, Vector3 pos, Quaternion rot)
		{
			var obj = Repository.Find<GameObject>(name);
			if (obj == null)
			{
				Debug.LogError("Repository.Instantate(): Can't fine the name(" + name + ")");
				return null;
			}

			return GameObject.Instantiate<GameObject>(obj, pos, rot);
		}

		/* default instance를 변경하는 함수입니다.
		 *  prefab과 instance를 바꾸는 실수가 발생할 수 있음으로 주의하셔야 합니다.
		 */
		public static void ReplacePrefabToInstance(string name, Object obj)
		{
			// Only names that already exist can be replaced. A later Arrange rebuilds the map from
			// Resources and drops the replacement.
			var map = Singleton.NameMap;
			if (!map.ContainsKey(name))
			{
				Debug.LogError("Repository.ReplacePrefabToInstance(): Can't fine the name(" + name + ")");
				return;
			}

			map[name] = obj;
		}

		private void Arrange()
		{
			// Removes nulls and repeated references, then sorts ordinally by type name plus object
			// name. Example: "GameObjectb" sorts before "Texture2Da". This order decides which of
			// two same-named resources is kept.
			this.Resources.RemoveAll(r => r == null);
			this.Resources = this.Resources.Distinct().ToList();
			this.Resources.Sort((l, r) =>
				string.CompareOrdinal(l.GetType().Name + l.name, r.GetType().Name + r.name));

			this.NameMap.Clear();
			for (int i = 0; i < this.Resources.Count; ++i)
			{
				var res = this.Resources[i];
				this.AddName(res);
			}
		}

		private bool AddName(Object resource)
		{
			// The first object added under a name stays and later ones are rejected. The check
			// comes before recursion, so a list that contains itself stops here.
			if (this.NameMap.ContainsKey(resource.name))
			{
				Debug.LogError("Repository: Resource.name(" + resource.name + ") is duplicated");
				return false;
			}

			this.NameMap.Add(resource.name, resource);

			// Members of an ObjectList are also registered under their own names, recursively and
			// after the list itself.
			var group = resource as ObjectList;
			if (group != null)
			{
				for (int i = 0; i < group.Objects.Count; ++i)
				{
					var obj = group.Objects[i];
					if (obj != null)
						this.AddName(obj);
				}
			}

			return true;
		}

		private void CombineFrom(Repository rhs)
		{
			// The merged list is fully re-sorted and re-mapped, so names clashing with existing
			// ones are reported as duplicates.
			this.Resources.AddRange(rhs.Resources);
			this.Arrange();
		}
	}
}
