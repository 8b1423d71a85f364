// Stands in for the Unity engine: UnityEngine.Object, the base of every engine object (name, Instantiate, Destroy, finding objects).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public partial class Object
	{
		private static int nextInstanceId = 1;

		private string objectName;
		private int instanceId = nextInstanceId++;

		// True once the object has been destroyed: such an object compares equal to null, as in Unity.
		internal bool IsDestroyed;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public int GetInstanceID() => instanceId;

		// A copy made by Instantiate is a new object with its own instance id (and hash code), as in Unity.
		internal void TakeNewInstanceId() => instanceId = nextInstanceId++;

		public override string ToString() => (name ?? "") + " (" + GetType().FullName + ")";

		public override bool Equals(object other) => other is Object o ? this == o : other == null && IsDestroyed;

		public override int GetHashCode() => instanceId;

		public static implicit operator bool(Object exists) => !ReferenceEquals(exists, null) && !exists.IsDestroyed;

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = ReferenceEquals(x, null) || x.IsDestroyed;
			bool yNull = ReferenceEquals(y, null) || y.IsDestroyed;
			if (xNull || yNull)
			{
				return xNull && yNull;
			}
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) => !(x == y);

		public static Object Instantiate(Object original) => Clone(original, null);

		public static Object Instantiate(Object original, Transform parent) => Clone(original, parent);

		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Clone(original, parent);

		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null);

		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent);

		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, parent);

		// Copies the object; a GameObject or Component is copied with its whole hierarchy, and references
		// inside the copied hierarchy are pointed at the copies, as Unity does.
		internal static Object Clone(Object original, Transform parent)
		{
			if (!original)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}

			GameObject sourceObject = original as GameObject ?? (original as Component)?.gameObject;
			if (sourceObject == null)
			{
				Object copy = (Object)original.MemberwiseClone();
				copy.TakeNewInstanceId();
				copy.IsDestroyed = false;
				copy.name = original.name + "(Clone)";
				return copy;
			}

			var map = new Dictionary<Object, Object>();
			GameObject cloned = sourceObject.CloneHierarchy(map);
			cloned.name = sourceObject.name + "(Clone)";
			foreach (Object copy in map.Values)
			{
				if (copy is Component component && !(copy is Transform))
				{
					RemapReferences(component, map);
				}
			}
			cloned.transform.SetParent(parent);
			cloned.ActivateCloned();
			return original is GameObject ? cloned : map[original];
		}

		// A copy also gets its own lists (their items pointed at the copies too) and its own UI events, with no
		// run-time listeners, as Unity's copies do.
		private static void RemapReferences(Component component, Dictionary<Object, Object> map)
		{
			for (Type type = component.GetType(); type != null && type != typeof(Component); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object value = field.GetValue(component);
					if (value is Object reference && map.TryGetValue(reference, out Object copy))
					{
						field.SetValue(component, copy);
					}
					else if (value is Events.UnityEventBase)
					{
						field.SetValue(component, Activator.CreateInstance(value.GetType()));
					}
					else if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
					{
						var own = (IList)Activator.CreateInstance(value.GetType());
						foreach (object item in list)
						{
							own.Add(item is Object o && map.TryGetValue(o, out Object itemCopy) ? itemCopy : item);
						}
						field.SetValue(component, own);
					}
				}
			}
		}

		public static void Destroy(Object obj) => Destroy(obj, 0f);

		// Destroys the object at the end of the current frame (or after t seconds).
		public static void Destroy(Object obj, float t)
		{
			if (obj)
			{
				StandIn.EngineLoop.ScheduleDestroy(obj, Time.time + t);
			}
		}

		public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);

		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (!obj)
			{
				return;
			}

			if (obj is GameObject gameObject)
			{
				gameObject.DestroyHierarchy();
			}
			else if (obj is Component component)
			{
				component.gameObject.RemoveComponent(component);
			}
			else
			{
				obj.IsDestroyed = true;
			}
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject gameObject = target as GameObject ?? (target as Component)?.gameObject;
			if (gameObject != null)
			{
				gameObject.transform.root.gameObject.KeptOnLoad = true;
			}
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

		// Active objects only, as in Unity.
		public static Object[] FindObjectsOfType(Type type)
		{
			var result = new List<Object>();
			foreach (GameObject gameObject in GameObject.All)
			{
				if (!gameObject.activeInHierarchy)
				{
					continue;
				}

				if (type.IsInstanceOfType(gameObject))
				{
					result.Add(gameObject);
				}

				foreach (Component component in gameObject.Components)
				{
					if (type.IsInstanceOfType(component) && (!(component is Behaviour behaviour) || behaviour.enabled))
					{
						result.Add(component);
					}
				}
			}
			return result.ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object => Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o);

		// The old name of Destroy.
		public static void DestroyObject(Object obj) => Destroy(obj);

		public static void DestroyObject(Object obj, float t) => Destroy(obj, t);
	}
}
