/*
 * Fills fields and properties marked with SceneObjectAttribute on an object by resolving their
 * paths against the loaded scene. Before that, if the type carries a Prefab attribute and no
 * object with the instance name exists, it spawns that prefab. Fill collects the marked members up
 * the base-type chain, resolves each path to a GameObject, and stores either the object or one of
 * its components through reflection. Clear nulls those same members and destroys every instance
 * this helper has spawned, and the instantiated list is shared across all Fill calls.
 */
namespace IxmeZa
{
	using System;
	using System.Collections.Generic;
	using System.Reflection;
	using Melvezo;
	using UnityEngine;
	using Object = UnityEngine.Object;

	/// <summary>
	/// [SceneObject("경로")] 필드와 프로퍼티를 씬의 계층에서 찾아 채웁니다.
	/// 경로는 씬 루트 오브젝트부터("Root/Child", 그 이름의 루트가 없으면 부모가 있는 오브젝트부터), "./" 로 시작하면 대상 컴포넌트의 오브젝트부터("./Child", "./" 는 그 오브젝트 자신).
	/// 타입이 GameObject 면 그 오브젝트, Transform 이나 컴포넌트면 그 오브젝트의 컴포넌트를 넣습니다.
	/// 클래스에 [Prefab] 이 있고 그 인스턴스가 씬에 없으면, 먼저 프리팹에서 만들고 Clear() 때 없앱니다.
	/// </summary>
	public class InjectionHelper
	{
		/// <summary>
		/// DeclaredOnly, combined with the base-chain walk in GetSceneObjectMembers, makes each
		/// level return its own private members, which a single call on the derived type would not
		/// include.
		/// </summary>
		private const BindingFlags FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		/// <summary>
		/// Every instance spawned by InstantiatePrefab across all Fill calls; Clear destroys them
		/// all, whichever object it is clearing.
		/// </summary>
		private readonly List<GameObject> instantiated = new List<GameObject>();

		public void Fill(object obj)
		{
			Fill(obj, obj.GetType());
		}

		/// <summary>
		/// Uses the static type T, so members declared only on a more derived runtime type are
		/// skipped; Fill(object) uses the runtime type instead.
		/// </summary>
		public void Fill<T>(T obj)
		{
			Fill(obj, typeof(T));
		}

		public void Clear(object obj)
		{
			Clear(obj, obj.GetType());
		}

		public void Clear<T>(T obj)
		{
			Clear(obj, typeof(T));
		}

		private void Fill(object obj, Type type)
		{
			// Runs before member lookup so that paths can resolve into the newly spawned prefab
			// instance.
			InstantiatePrefab(type);

			foreach (MemberInfo member in GetSceneObjectMembers(type))
			{
				var attr = member.GetAttribute<SceneObjectAttribute>(false);
				Type memberType = member.GetFieldOrPropertyType();
				GameObject found = FindSceneObject(obj, attr);
				if (found == null)
				{
					Debug.LogError("InjectionHelper.Fill(): Can't find the SceneObject: " + attr.Path + " / " + member.DumpString());
					continue;
				}

				object value;
				if (memberType == typeof(GameObject))
				{
					value = found;
				}
				else
				{
					value = found.GetComponent(memberType);
					if (value == null)
					{
						Debug.LogError("InjectionHelper.Fill(): Can't find the Component: " + memberType.Name + " on " + attr.Path + " / " + member.DumpString());
						continue;
					}
				}
				SetValue(obj, member, value);
			}
		}

		private void Clear(object obj, Type type)
		{
			foreach (MemberInfo member in GetSceneObjectMembers(type))
			{
				SetValue(obj, member, null);
			}

			for (int i = 0; i < instantiated.Count; ++i)
			{
				if (instantiated[i] != null)
				{
					Object.Destroy(instantiated[i]);
				}
			}
			instantiated.Clear();
		}

		private void InstantiatePrefab(Type type)
		{
			var prefabAttr = type.GetCustomAttribute<PrefabAttribute>(true);
			if (prefabAttr == null)
			{
				return;
			}

			// The default name is the last path segment, e.g. "UI/Popup" gives "Popup"; with no
			// '/', LastIndexOf returns -1 and the whole name is used.
			string instanceName = prefabAttr.InstanceName.IsNullOrEmpty() ? prefabAttr.PrefabName.Substring(prefabAttr.PrefabName.LastIndexOf('/') + 1) : prefabAttr.InstanceName;
			if (GameObject.Find(instanceName) != null)
			{
				return;
			}

			var prefab = Resources.Load<GameObject>(prefabAttr.PrefabName);
			if (prefab == null)
			{
				Debug.LogError("InjectionHelper.Fill(): Can't load the Prefab: " + prefabAttr.PrefabName + " / " + type.FullName);
				return;
			}

			GameObject instance = Object.Instantiate(prefab);
			// Renaming drops Unity's "(Clone)" suffix, so the GameObject.Find check above matches
			// this instance on the next Fill.
			instance.name = instanceName;
			instantiated.Add(instance);
		}

		private static GameObject FindSceneObject(object obj, SceneObjectAttribute attr)
		{
			if (attr.IsLocalPath)
			{
				var component = obj as Component;
				if (component == null)
				{
					return null;
				}

				if (attr.PathTokens.Length == 1)
				{
					return component.gameObject;
				}

				Transform child = component.transform.Find(string.Join("/", attr.PathTokens, 1, attr.PathTokens.Length - 1));
				return child != null ? child.gameObject : null;
			}

			if (attr.PathTokens.IsNullOrEmpty())
			{
				return null;
			}

			GameObject root = GameObject.Find("/" + attr.PathTokens[0]);
			if (root == null)
			{
				return GameObject.Find(attr.Path); // 그 이름의 루트가 없으면 GameObject.Find 처럼 부모가 있는 첫 오브젝트부터 ("Root/ComicsCanvas/..." 의 "ComicsCanvas/...")
			}
			if (attr.PathTokens.Length == 1)
			{
				return root;
			}

			Transform found = root.transform.Find(string.Join("/", attr.PathTokens, 1, attr.PathTokens.Length - 1));
			return found != null ? found.gameObject : null;
		}

		private static IEnumerable<MemberInfo> GetSceneObjectMembers(Type type)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (MemberInfo member in t.GetMembers(FLAGS))
				{
					if ((member is FieldInfo || member is PropertyInfo) && member.GetAttribute<SceneObjectAttribute>(false) != null)
					{
						yield return member;
					}
				}
			}
		}

		private static void SetValue(object obj, MemberInfo member, object value)
		{
			var field = member as FieldInfo;
			if (field != null)
			{
				field.SetValue(obj, value);
			}
			else
			{
				((PropertyInfo)member).SetValue(obj, value, null);
			}
		}
	}
}
