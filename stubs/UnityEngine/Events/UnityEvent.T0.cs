// Stands in for the Unity engine: UnityEngine.Events.UnityEvent<T0>, an event with one argument that calls its listeners in the order they were added.
using System;

namespace UnityEngine.Events
{
	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) => AddDelegate(call);

		public void RemoveListener(UnityAction<T0> call) => RemoveDelegate(call);

		public void Invoke(T0 arg0)
		{
			foreach (var call in Snapshot()) ((UnityAction<T0>)call)(arg0);
		}
	}
}
