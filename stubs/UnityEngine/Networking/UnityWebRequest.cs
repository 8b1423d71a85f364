// Stands in for the Unity engine: UnityEngine.Networking.UnityWebRequest. A file:// URL is read from disk for real; the game
// runs offline here, so any other URL fails as a connection error (no response code).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.Networking
{
	public class UnityWebRequest : IDisposable
	{
		public const string kHttpVerbGET = "GET";
		public const string kHttpVerbHEAD = "HEAD";

		private readonly Dictionary<string, string> responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public UnityWebRequest(string url, string method)
		{
			this.url = url;
			this.method = method;
			downloadHandler = new DownloadHandler();
		}

		public string url { get; set; }

		public string method { get; set; }

		public DownloadHandler downloadHandler { get; set; }

		public bool isDone { get; private set; }

		public long responseCode { get; private set; }

		public string error { get; private set; }

		public bool isNetworkError { get; private set; }

		public bool isHttpError => responseCode >= 400;

		public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET);

		public static UnityWebRequest Head(string uri) => new UnityWebRequest(uri, kHttpVerbHEAD);

		public UnityWebRequestAsyncOperation SendWebRequest() => new UnityWebRequestAsyncOperation(this);

		public string GetResponseHeader(string name) => responseHeaders.TryGetValue(name, out string value) ? value : null;

		// Reads a local file (its size and time as headers; its bytes unless this is a HEAD), or fails offline.
		internal void Complete()
		{
			if (isDone)
			{
				return;
			}
			isDone = true;
			if (Uri.TryCreate(url, UriKind.Absolute, out Uri uri) && uri.IsFile)
			{
				if (!File.Exists(uri.LocalPath))
				{
					responseCode = 404;
					error = "HTTP/1.1 404 Not Found";
					return;
				}
				var info = new FileInfo(uri.LocalPath);
				responseCode = 200;
				responseHeaders["Content-Length"] = info.Length.ToString();
				responseHeaders["Last-Modified"] = info.LastWriteTimeUtc.ToString("R");
				if (method != kHttpVerbHEAD && downloadHandler != null)
				{
					downloadHandler.Received = File.ReadAllBytes(uri.LocalPath);
				}
				return;
			}
			isNetworkError = true;
			error = "Cannot resolve destination host";
		}

		public void Dispose()
		{
		}
	}
}
