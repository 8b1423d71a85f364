// Stands in for the Unity engine: UnityEngine.WWW, the old one-call download. A file:// URL is read from disk at once; the game
// runs offline here, so any other URL fails with an error.
using System;
using UnityEngine.Networking;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		private readonly UnityWebRequest request;
		private Texture2D loadedTexture;

		public WWW(string url)
		{
			this.url = url;
			request = UnityWebRequest.Get(url);
			request.Complete();
		}

		public string url { get; }

		public bool isDone => request.isDone;

		public override bool keepWaiting => !isDone;

		public string error => request.error;

		public byte[] bytes => request.downloadHandler.data ?? new byte[0];

		public string text => request.downloadHandler.text ?? "";

		// The downloaded image, or null when nothing was downloaded.
		public Texture2D texture
		{
			get
			{
				if (loadedTexture == null && request.downloadHandler.data != null)
				{
					loadedTexture = new Texture2D(2, 2);
					loadedTexture.LoadImage(request.downloadHandler.data);
				}
				return loadedTexture;
			}
		}

		public void Dispose()
		{
		}
	}
}
