// Stands in for the Unity engine: UnityEngine.Networking.UnityWebRequestAsyncOperation, a sent request, done on the next frame.
namespace UnityEngine.Networking
{
	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		internal UnityWebRequestAsyncOperation(UnityWebRequest request) : base(request.Complete)
		{
			webRequest = request;
		}

		public UnityWebRequest webRequest { get; }
	}
}
