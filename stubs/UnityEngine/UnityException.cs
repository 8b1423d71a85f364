// Stands in for the Unity engine: UnityEngine.UnityException, the exception the engine's API throws.
namespace UnityEngine
{
	public class UnityException : System.Exception
	{
		public UnityException()
		{
		}

		public UnityException(string message) : base(message)
		{
		}
	}
}
