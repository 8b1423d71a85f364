// Stands in for the Unity engine: UnityEngine.UnityException, the error the engine's API throws (e.g. on a texture that is not readable).
using System;

namespace UnityEngine
{
	public class UnityException : Exception
	{
		public UnityException()
		{
		}

		public UnityException(string message) : base(message)
		{
		}
	}
}
