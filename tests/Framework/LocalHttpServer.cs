/*
 * Serves one fixed UTF-8 body on a free loopback port until disposed. The constructor finds the
 * port, starts the listener, then runs a background loop that answers requests one at a time.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Tests.Framework
{
	// A web server on 127.0.0.1 that answers every GET with one text, for the game's HttpModule to load from.
	internal sealed class LocalHttpServer : IDisposable
	{
		private readonly HttpListener listener = new HttpListener();

		public string Url { get; }

		public LocalHttpServer(string body)
		{
			// Port 0 makes the OS pick a free port; the probe is stopped so HttpListener can take
			// it.
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();

			Url = "http://127.0.0.1:" + port + "/";
			listener.Prefixes.Add(Url);
			listener.Start();
			Task.Run(async () =>
			{
				while (listener.IsListening)
				{
					HttpListenerContext context;
					try
					{
						context = await listener.GetContextAsync();
					}
					catch (Exception)
					{
						// Dispose closes the listener, so the pending GetContextAsync throws and
						// the loop ends here.
						return;
					}
					byte[] bytes = Encoding.UTF8.GetBytes(body);
					context.Response.ContentLength64 = bytes.Length;
					context.Response.OutputStream.Write(bytes, 0, bytes.Length);
					context.Response.Close();
				}
			});
		}

		public void Dispose()
		{
			listener.Close();
		}
	}
}
