// Stands in for the Unity engine: UnityEngine.Events.UnityEvent, an event that calls its listeners in the order they were added.
using System;

namespace UnityEngine.Events
{
	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) => AddDelegate(call);

		public void RemoveListener(UnityAction call) => RemoveDelegate(call);

		public void Invoke()
		{
			foreach (var call in Snapshot()) ((UnityAction)call)();
		}
	}
}
