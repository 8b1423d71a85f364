// Stands in for the Unity engine: UnityEngine.CustomYieldInstruction, a wait that lasts while keepWaiting is true.
using System.Collections;

namespace UnityEngine
{
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current => null;

		public bool MoveNext() => keepWaiting;

		public virtual void Reset()
		{
		}
	}
}
