// Stands in for the Unity engine: UnityEngine.Networking.DownloadHandler, the body a UnityWebRequest received.
namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		internal byte[] Received;

		public byte[] data => Received;

		public string text => Received != null ? System.Text.Encoding.UTF8.GetString(Received) : null;

		public bool isDone => Received != null;
	}
}
