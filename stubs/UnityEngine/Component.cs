// Stands in for the Unity engine: UnityEngine.Component, a part attached to a GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform => gameObject.transform;

		public override string name
		{
			// With no GameObject the component keeps the name itself; in Unity every live
			// component belongs to a GameObject and shares its name.
			get { return gameObject != null ? gameObject.name : base.name; }
			set
			{
				if (gameObject != null)
				{
					gameObject.name = value;
				}
				else
				{
					base.name = value;
				}
			}
		}

		// A copy of this component for another object, its fields copied (Transform makes its own, without children).
		internal virtual Component CloneFor(GameObject owner)
		{
			// MemberwiseClone copies every field shallowly, so the copy shares reference-typed
			// values with the original, unlike Unity's Instantiate, which copies through
			// serialization.
			var copy = (Component)MemberwiseClone();
			copy.TakeNewInstanceId();
			copy.gameObject = owner;
			copy.IsDestroyed = false;
			return copy;
		}

		public T GetComponent<T>() => gameObject.GetComponent<T>();

		public Component GetComponent(Type type) => gameObject.GetComponent(type);

		public Component GetComponent(string type) => gameObject.GetComponent(type);

		public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);

		public T[] GetComponents<T>() => gameObject.GetComponents<T>();

		public Component[] GetComponents(Type type) => gameObject.GetComponents(type);

		public void GetComponents<T>(List<T> results) => gameObject.GetComponents(results);

		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

		public T GetComponentInChildren<T>(bool includeInactive) => gameObject.GetComponentInChildren<T>(includeInactive);

		public Component GetComponentInChildren(Type type) => gameObject.GetComponentInChildren(type);

		public Component GetComponentInChildren(Type type, bool includeInactive) => gameObject.GetComponentInChildren(type, includeInactive);

		public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

		public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);

		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => gameObject.GetComponentsInChildren(includeInactive, results);

		public void GetComponentsInChildren<T>(List<T> results) => gameObject.GetComponentsInChildren(results);

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => gameObject.GetComponentsInChildren(type, includeInactive);

		public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();

		public Component GetComponentInParent(Type type) => gameObject.GetComponentInParent(type);

		public T[] GetComponentsInParent<T>(bool includeInactive = false) => gameObject.GetComponentsInParent<T>(includeInactive);

		public Component[] GetComponentsInParent(Type type, bool includeInactive = false) => gameObject.GetComponentsInParent(type, includeInactive);
	}
}
