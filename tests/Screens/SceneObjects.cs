using System;
using System.Reflection;
using Melvezo;
using UnityEngine;

namespace Tests.Screens
{
	// Scenes are not written: a view's scene object, built for the screen tests.
	internal static class SceneObjects
	{
		// A scene object with the component and, first, the parts its [SceneObject("./...")] fields look up, each built so
		internal static GameObject Build(string name, Type type, GameObject parent = null)
		{
			// A RectTransform, as for UI objects.
			var go = new GameObject(name, typeof(RectTransform));
			if (parent != null)
				go.transform.SetParent(parent.transform);
			foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
			{
				var path = field.GetCustomAttribute<SceneObjectAttribute>()?.PathTokens;
				// Only fields whose path starts at "." and names at least one child, typed as a
				// Component or a GameObject, are built.
				if (path == null || path[0] != "." || path.Length == 1 || !(typeof(Component).IsAssignableFrom(field.FieldType) || field.FieldType == typeof(GameObject)))
					continue;
				var at = go;
				for (int i = 1; i < path.Length; i++)
					at = at.transform.Find(path[i])?.gameObject ?? (i < path.Length - 1 || field.FieldType == typeof(GameObject) ? Child(at, path[i]) : Build(path[i], field.FieldType, at));
				// The component is added only when the found or built object lacks it.
				if (field.FieldType != typeof(GameObject) && at.GetComponent(field.FieldType) == null)
					at.AddComponent(field.FieldType);
			}
			// The view's component goes on last, after every part it looks up exists.
			if (type != typeof(GameObject))
				go.AddComponent(type);
			return go;
		}

		private static GameObject Child(GameObject parent, string name)
		{
			var go = new GameObject(name, typeof(RectTransform));
			go.transform.SetParent(parent.transform);
			return go;
		}
	}
}
