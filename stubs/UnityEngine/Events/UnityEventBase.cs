// Stands in for the Unity engine: UnityEngine.Events.UnityEventBase, the listener list of a UnityEvent (run-time listeners only).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	[Serializable]
	public abstract class UnityEventBase
	{
		readonly List<Delegate> listeners = new List<Delegate>();

		protected void AddDelegate(Delegate call) { if (call != null) listeners.Add(call); }

		protected void RemoveDelegate(Delegate call) { listeners.Remove(call); }

		public void RemoveAllListeners() { listeners.Clear(); }

		/// <summary>The listeners as they stand when the event is invoked; a listener added during the call waits for the next one.</summary>
		protected Delegate[] Snapshot() => listeners.ToArray();
	}
}
