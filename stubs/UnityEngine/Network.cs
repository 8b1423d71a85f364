// Stands in for the Unity engine: UnityEngine.Network (legacy networking), only the local player's IP address.
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace UnityEngine
{
	public static class Network
	{
		public static NetworkPlayer player => new NetworkPlayer(LocalAddress());

		private static string LocalAddress()
		{
			try
			{
				IPAddress address = Dns.GetHostAddresses(Dns.GetHostName()).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
				return address != null ? address.ToString() : IPAddress.Loopback.ToString();
			}
			catch (SocketException)
			{
				return IPAddress.Loopback.ToString();
			}
		}
	}

	public struct NetworkPlayer
	{
		internal NetworkPlayer(string ipAddress)
		{
			this.ipAddress = ipAddress;
		}

		public string ipAddress { get; }
	}
}
