// Stands in for the Unity engine: UnityEngine.WWW, the old web download. The stand-in has no network: a download is done at once, with an error.
namespace UnityEngine
{
	public class WWW
	{
		public WWW(string url)
		{
			this.url = url;
		}

		public string url { get; }

		public bool isDone => true;

		public string error => "no network in the UnityEngine stand-in";
	}
}
