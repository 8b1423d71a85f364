/*
 * Turns a KeyData record into a live GameObject and back. Instantiate loads the named prefab
 * through ResourcesEx, optionally renames it, then calls Apply, which walks the key list and
 * writes each value into a component member found by reflection. UpdateData goes the other way,
 * reading those members on this object into the stored values as strings. Each key is split at its
 * last '/' into a child path and a remainder, and the remainder at its first '.' into a component
 * name and a member name. Keys starting with '#' are skipped both ways.
 */
using System;
using UnityEngine;

namespace Melvezo
{
	[AddComponentMenu("SUF/View/KeyDataComponent")]
	public partial class KeyDataComponent : MonoBehaviour
	{
		public static GameObject Instantiate(KeyData data)
		{
			if (data.PrefabName.IsNullOrEmpty())
			{
				Debug.LogError("KeyDataComponent.Instantiate(): No PrefabName");
				return null;
			}

			GameObject go = ResourcesEx.Instantiate<GameObject>(data.PrefabName);

			if (go == null)
			{
				Debug.LogError("KeyDataComponent.Instantiate(): No such Prefab: " + data.PrefabName);
				return null;
			}

			LinkToPrefab(ref go, data.PrefabName);

			// A non-empty IsntanceName replaces the default clone name.
			if (data.IsntanceName.IsNullOrEmpty() == false)
			{
				go.name = data.IsntanceName;
			}

			Apply(go, data);

			return go;
		}

		public static void Apply(GameObject gameObj, KeyData data, bool removeKeyDataComponent = false)
		{
			KeyData tempoData = null;

			// If gameObj already has a KeyDataComponent, its Data decides which keys are visited;
			// otherwise the keys of data are used. Values are always taken from data, looked up by
			// key.
			KeyDataComponent keyData = gameObj.GetComponent<KeyDataComponent>();

			if (keyData != null)
			{
				tempoData = keyData.Data;

				if (removeKeyDataComponent)
				{
					// Destroy is deferred to the end of the frame, so the Data read above stays
					// usable.
					Destroy(keyData);
				}
			}

			tempoData = tempoData ?? data;

			for (int i = 0; i < tempoData.KeyValues.Count; ++i)
			{
				KeyData.KeyValue kv = tempoData.KeyValues[i];

				kv = data.FindKeyValue(kv.Key);

				// An exception for one key is logged and the loop moves on to the next key.
				try
				{
					Apply(gameObj, kv);
				}
				catch(Exception e)
				{
					Debug.LogException(e);
				}
			}
		}

		public void UpdateData()
		{
			// Stores the current object name so that Instantiate later restores it.
			Data.IsntanceName = name;

			for (int i = 0; i < Data.KeyValues.Count; ++i)
			{
				KeyData.KeyValue kv = Data.KeyValues[i];

				UpdateKeyValue(kv);
			}
		}

		private void UpdateKeyValue(KeyData.KeyValue kv)
		{
			string key = kv.Key;

			// A '#' key keeps its stored value untouched.
			if (key.StartsWith("#"))
				return;

			// The value is cleared first, so any lookup failure below leaves it empty rather than
			// stale.
			kv.Value = string.Empty;

			GameObject gameObj = gameObject;
			
			// Search GameObject
			int pathTokenIndex = key.LastIndexOf('/');

			// For "Panel/Icon/Image.color", "Panel/Icon" is resolved with FindChild from this
			// object, and "Image.color" goes on to the component step.
			if (pathTokenIndex != -1)
			{
				string path;
				key.Slice(pathTokenIndex, out path, out key);

				gameObj = gameObj.FindChild(path);

				if (gameObj == null)
				{
					Debug.Log("KeyDataComponent.UpdateKeyValue(): Invalid Path: " + kv.Key);
					return;
				}
			}

			// Search Component
			int componentTokenIndex = key.IndexOf('.');

			if (componentTokenIndex == -1)
			{
				Debug.Log("KeyDataComponent.UpdateKeyValue(): No Component Part: " + kv.Key);
				return;
			}

			string compoName;
			key.Slice(componentTokenIndex, out compoName, out key);

			// GetComponent(string) matches by type name, so the key must use the class name
			// exactly.
			Component compo = gameObj.GetComponent(compoName);

			if (compo == null)
			{
				Debug.Log("KeyDataComponent.UpdateKeyValue(): No such Component: " + kv.Key);
				return;
			}

			// Search Memeber
			object obj = Reflection.Get(compo, key);

			// A null member value leaves kv.Value empty.
			if (obj == null)
				return;

			kv.Value = ConvertEx.ToString(obj);
		}

		private static void Apply(GameObject gameObj, KeyData.KeyValue kv)
		{
			string key = kv.Key;

			if (key.StartsWith("#"))
				return;

			// Search GameObject
			int pathTokenIndex = key.LastIndexOf('/');

			if (pathTokenIndex != -1)
			{
				string path;
				key.Slice(pathTokenIndex, out path, out key);

				gameObj = gameObj.FindChild(path);

				if (gameObj == null)
				{
					Debug.Log("KeyDataComponent.Apply(): Invalid Path: " + kv.Key);
					return;
				}
			}

			// Search Component
			int componentTokenIndex = key.IndexOf('.');

			if (componentTokenIndex == -1)
			{
				Debug.Log("KeyDataComponent.Apply(): No Component Part: " + kv.Key);
				return;
			}

			string compoName;
			key.Slice(componentTokenIndex, out compoName, out key);

			Component compo = gameObj.GetComponent(compoName);

			if (compo == null)
			{
				Debug.Log("KeyDataComponent.Apply(): No such Component: " + kv.Key);
				return;
			}

			// Set Memeber
			System.Type memberType = GetMemberType(compo, key);

			if (memberType == null)
				return;

			// A null Value is converted as an empty string, and a null conversion result leaves
			// the member unchanged.
			object obj = ConvertEx.ToType(memberType, kv.Value ?? string.Empty);

			if (obj == null)
				return;

			Reflection.Set(compo, key, obj);
		}

		private static Type GetMemberType(object obj, string memberName)
		{
			System.Type objType = obj.GetType();

			// Fields are tried before properties, so a field wins when both share the name;
			// non-public members are not found.
			System.Reflection.FieldInfo field = objType.GetField(memberName, 
					System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance |
					System.Reflection.BindingFlags.Static
				);
			if (field != null)
			{
				return field.FieldType;
			}

			System.Reflection.PropertyInfo property = objType.GetProperty(memberName, 
					System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance |
					System.Reflection.BindingFlags.Static
				);

			if (property != null)
			{
				return property.PropertyType;
			}

			Debug.Log("KeyDataComponent.GetMemberType(): No such Field/Property: " + objType.Name + " / " + memberName);
			return null;
		}

		#region Load Prefabs
		private static void LinkToPrefab(ref GameObject gameObj, string prefabName)
		{
		}
		#endregion
	}
}
