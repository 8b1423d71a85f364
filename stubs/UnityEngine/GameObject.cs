// Stands in for the Unity engine: UnityEngine.GameObject, held in memory with its components and its place in the hierarchy.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed partial class GameObject : Object
	{
		// Every live GameObject of the loaded scenes, in creation order.
		internal static readonly List<GameObject> All = new List<GameObject>();

		internal readonly List<Component> Components = new List<Component>();
		private bool activeSelfValue = true;

		// Set by DontDestroyOnLoad on a root object: it outlives scene loads.
		internal bool KeptOnLoad;

		// The scene the object was made in.
		internal readonly int SceneHandle = SceneManagement.SceneManager.ActiveHandle;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, new Type[0])
		{
		}

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			All.Add(this);
			AttachComponent(new Transform());
			foreach (Type type in components)
			{
				AddComponent(type);
			}
		}

		// For copies: made without components.
		private GameObject(string name, bool active)
		{
			this.name = name;
			activeSelfValue = active;
			All.Add(this);
		}

		public Transform transform { get; private set; }

		public GameObject gameObject => this;

		public bool activeSelf => activeSelfValue;

		public bool activeInHierarchy => !IsDestroyed && activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (activeSelfValue == value)
			{
				return;
			}

			bool wasActive = activeInHierarchy;
			activeSelfValue = value;
			if (wasActive != activeInHierarchy)
			{
				PropagateActivation(activeInHierarchy);
			}
		}

		// Sends Awake/OnEnable or OnDisable to the behaviours of this object and its children whose activity changed.
		internal void PropagateActivation(bool active)
		{
			if (active)
			{
				foreach (Component component in Components.OrderBy(StandIn.EngineLoop.OrderOf).ToArray())
				{
					(component as MonoBehaviour)?.Activate();
				}
			}
			else
			{
				foreach (Component component in Components.ToArray())
				{
					if (component is MonoBehaviour behaviour)
					{
						if (behaviour.enabled && behaviour.IsAwake)
						{
							behaviour.SendMessageCall("OnDisable");
						}
						behaviour.StopAllCoroutines();
					}
				}
			}

			foreach (Transform child in transform.Children.ToArray())
			{
				if (child.gameObject.activeSelf)
				{
					child.gameObject.PropagateActivation(active);
				}
			}
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type componentType)
		{
			if (componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
			{
				Debug.LogError("AddComponent asking for invalid type " + componentType);
				return null;
			}

			// [RequireComponent(typeof(X), ...)]: the required components are added first.
			foreach (CustomAttributeData require in SelfAndBaseTypes(componentType).SelectMany(type => type.CustomAttributes).Where(a => a.AttributeType == typeof(RequireComponent)))
			{
				foreach (CustomAttributeTypedArgument argument in require.ConstructorArguments)
				{
					if (argument.Value is Type required && GetComponent(required) == null)
					{
						AddComponent(required);
					}
				}
			}

			var component = (Component)Activator.CreateInstance(componentType, true);
			AttachComponent(component);
			if (component is MonoBehaviour behaviour && activeInHierarchy)
			{
				behaviour.Activate();
			}
			return component;
		}

		// RequireComponent holds for subclasses too (a UI Image needs the RectTransform its Graphic base requires).
		private static System.Collections.Generic.IEnumerable<Type> SelfAndBaseTypes(Type type)
		{
			for (; type != null; type = type.BaseType)
				yield return type;
		}

		// A Transform subclass (RectTransform) takes the place of the Transform, keeping its parent and children.
		private void AttachComponent(Component component)
		{
			component.gameObject = this;
			// Any Transform type, a plain Transform too, replaces the current Transform in this
			// stub; Unity refuses to add a second plain Transform and lets only a RectTransform
			// take the Transform's place.
			if (component is Transform newTransform)
			{
				Transform old = transform;
				if (old != null)
				{
					newTransform.TakePlaceOf(old);
					Components.Remove(old);
					old.IsDestroyed = true;
				}
				transform = newTransform;
				Components.Insert(0, newTransform);
				return;
			}
			Components.Add(component);
		}

		internal void RemoveComponent(Component component)
		{
			if (component is MonoBehaviour behaviour)
			{
				behaviour.Deactivate();
			}
			Components.Remove(component);
			component.IsDestroyed = true;
		}

		internal void DestroyHierarchy()
		{
			if (IsDestroyed)
			{
				return;
			}

			foreach (Transform child in transform.Children.ToArray())
			{
				child.gameObject.DestroyHierarchy();
			}

			foreach (Component component in Components.ToArray())
			{
				if (component is MonoBehaviour behaviour)
				{
					behaviour.Deactivate();
				}
			}

			transform.Detach();
			foreach (Component component in Components)
			{
				component.IsDestroyed = true;
			}
			IsDestroyed = true;
			All.Remove(this);
		}

		// Copies this object, its components (fields copied) and its children; the copy is not activated yet.
		internal GameObject CloneHierarchy(Dictionary<Object, Object> map)
		{
			var copy = new GameObject(name, activeSelfValue);
			map[this] = copy;
			foreach (Component component in Components)
			{
				Component cloned = component.CloneFor(copy);
				map[component] = cloned;
				if (cloned is Transform clonedTransform)
				{
					copy.transform = clonedTransform;
				}
				copy.Components.Add(cloned);
			}

			foreach (Transform child in transform.Children)
			{
				GameObject childCopy = child.gameObject.CloneHierarchy(map);
				childCopy.transform.SetParent(copy.transform);
			}
			return copy;
		}

		internal void ActivateCloned()
		{
			if (activeInHierarchy)
			{
				PropagateActivation(true);
			}
		}

		/// <summary>
		/// In this stub, a T that is neither a Component nor an interface just gives null; Unity
		/// throws ArgumentException for it.
		/// </summary>
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

		public Component GetComponent(Type type) => Components.FirstOrDefault(type.IsInstanceOfType);

		public Component GetComponent(string type) => Components.FirstOrDefault(c => c.GetType().Name == type || c.GetType().FullName == type);

		public bool TryGetComponent<T>(out T component)
		{
			component = GetComponent<T>();
			return component != null;
		}

		public T[] GetComponents<T>() => Components.OfType<T>().ToArray();

		public Component[] GetComponents(Type type) => Components.Where(type.IsInstanceOfType).ToArray();

		public void GetComponents<T>(List<T> results)
		{
			results.Clear();
			results.AddRange(Components.OfType<T>());
		}

		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

		public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);

		public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);

		public Component GetComponentInChildren(Type type, bool includeInactive) => ComponentsInChildren(type, includeInactive).FirstOrDefault();

		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

		public T[] GetComponentsInChildren<T>(bool includeInactive) => ComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();

		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
		{
			results.Clear();
			results.AddRange(ComponentsInChildren(typeof(T), includeInactive).Cast<T>());
		}

		public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => ComponentsInChildren(type, includeInactive).ToArray();

		public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));

		public Component GetComponentInParent(Type type) => ComponentsInParent(type, false).FirstOrDefault();

		public T[] GetComponentsInParent<T>(bool includeInactive = false) => ComponentsInParent(typeof(T), includeInactive).Cast<T>().ToArray();

		public Component[] GetComponentsInParent(Type type, bool includeInactive = false) => ComponentsInParent(type, includeInactive).ToArray();

		// This object first, whatever its state, then its children depth-first; inactive children only when asked.
		private IEnumerable<Component> ComponentsInChildren(Type type, bool includeInactive)
		{
			foreach (Component component in Components.Where(type.IsInstanceOfType).ToArray())
			{
				yield return component;
			}

			foreach (Transform child in transform.Children.ToArray().Where(c => includeInactive || c.gameObject.activeSelf))
			{
				foreach (Component component in child.gameObject.ComponentsInChildren(type, includeInactive))
				{
					yield return component;
				}
			}
		}

		private IEnumerable<Component> ComponentsInParent(Type type, bool includeInactive)
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				if (!includeInactive && !t.gameObject.activeInHierarchy)
				{
					continue;
				}

				foreach (Component component in t.gameObject.Components.Where(type.IsInstanceOfType).ToArray())
				{
					yield return component;
				}
			}
		}

		// Finds an active object by name, or by a path "Root/Child/Grandchild" from a root object.
		public static GameObject Find(string name)
		{
			string path = name.TrimStart('/');
			int slash = path.IndexOf('/');
			string rootName = slash < 0 ? path : path.Substring(0, slash);
			foreach (GameObject gameObject in All.ToArray())
			{
				if (slash < 0)
				{
					if (gameObject.name == path && gameObject.activeInHierarchy && (!name.StartsWith("/") || gameObject.transform.parent == null))
					{
						return gameObject;
					}
					continue;
				}

				if (gameObject.name == rootName && (!name.StartsWith("/") || gameObject.transform.parent == null))
				{
					Transform found = gameObject.transform.Find(path.Substring(slash + 1));
					if (found != null && found.gameObject.activeInHierarchy)
					{
						return found.gameObject;
					}
				}
			}
			return null;
		}
	}
}
