// Stands in for the Unity engine: UnityEngine.Transform, here the hierarchy only (parent, children, sibling order).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Transform : Component, IEnumerable
	{
		private Transform parentValue;
		internal List<Transform> Children = new List<Transform>();

		internal Transform()
		{
		}

		public Transform parent
		{
			get { return parentValue; }
			set { SetParent(value); }
		}

		public void SetParent(Transform p) => SetParent(p, true);

		/// <summary>
		/// worldPositionStays is ignored here, whereas Unity keeps the world position, rotation and
		/// scale when it is true. A parent that lies under this transform is not refused either, as
		/// it is in Unity.
		/// </summary>
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentValue)
			{
				return;
			}

			bool wasActive = gameObject.activeInHierarchy;
			parentValue?.Children.Remove(this);
			parentValue = p;
			p?.Children.Add(this);
			if (wasActive != gameObject.activeInHierarchy)
			{
				gameObject.PropagateActivation(!wasActive);
			}
		}

		// Leaves the parent without activation messages (the object is being destroyed).
		internal void Detach()
		{
			parentValue?.Children.Remove(this);
			parentValue = null;
		}

		public int childCount => Children.Count;

		public Transform GetChild(int index) => Children[index];

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.parentValue != null)
				{
					t = t.parentValue;
				}
				return t;
			}
		}

		// Finds a child by name, or a descendant by a path "Child/Grandchild"; inactive children too.
		public Transform Find(string n)
		{
			Transform current = this;
			foreach (string part in n.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in current.Children)
				{
					if (child.name == part)
					{
						next = child;
						break;
					}
				}

				if (next == null)
				{
					return null;
				}
				current = next;
			}
			return current;
		}

		public Transform FindChild(string n) => Find(n);

		public bool IsChildOf(Transform p)
		{
			for (Transform t = this; t != null; t = t.parentValue)
			{
				if (t == p)
				{
					return true;
				}
			}
			return false;
		}

		public void DetachChildren()
		{
			foreach (Transform child in Children.ToArray())
			{
				child.SetParent(null);
			}
		}

		/// <summary>
		/// A root object gives 0 here, whereas in Unity it is its index among the scene's roots.
		/// SetSiblingIndex likewise leaves roots unordered.
		/// </summary>
		public int GetSiblingIndex() => parentValue != null ? parentValue.Children.IndexOf(this) : 0;

		public void SetSiblingIndex(int index)
		{
			if (parentValue == null)
			{
				return;
			}

			List<Transform> siblings = parentValue.Children;
			siblings.Remove(this);
			siblings.Insert(System.Math.Max(0, System.Math.Min(index, siblings.Count)), this);
		}

		public void SetAsFirstSibling() => SetSiblingIndex(0);

		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

		public IEnumerator GetEnumerator() => Children.ToArray().GetEnumerator();

		// A RectTransform added to the object takes over this Transform's place in the hierarchy.
		internal void TakePlaceOf(Transform old)
		{
			parentValue = old.parentValue;
			if (parentValue != null)
			{
				parentValue.Children[parentValue.Children.IndexOf(old)] = this;
			}
			Children = old.Children;
			foreach (Transform child in Children)
			{
				child.parentValue = this;
			}
		}

		internal override Component CloneFor(GameObject owner)
		{
			var copy = (Transform)base.CloneFor(owner);
			copy.parentValue = null;
			copy.Children = new List<Transform>();
			return copy;
		}
	}
}
