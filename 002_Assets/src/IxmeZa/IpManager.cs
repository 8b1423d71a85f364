/*
 * Finds a local IP address by walking each network interface's unicast addresses and keeping the
 * last one of the requested family. Ipv4 and Ipv6 run a fresh scan on every access.
 */
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace IxmeZa
{
    public static class IpManager
    {
        public static string Ipv4 => Get();
        public static string Ipv6 => Get(true);

        private static string Get(bool ipv6 = false)
        {
            // Returns null when IPv6 is requested but unsupported, and an empty string when no
            // address of the family is found.
            if (ipv6 && !Socket.OSSupportsIPv6)
            {
                return null;
            }
            else
            {
                var strAddress = string.Empty;

                foreach (NetworkInterface item in NetworkInterface.GetAllNetworkInterfaces())
                {
                    foreach (var ip in item.GetIPProperties().UnicastAddresses)
                    {
                        if (ipv6 && ip.Address.AddressFamily == AddressFamily.InterNetworkV6)
                        {
                            strAddress = ip.Address.ToString();
                        }
                        else if (!ipv6 && ip.Address.AddressFamily == AddressFamily.InterNetwork)
                        {
                            strAddress = ip.Address.ToString();
                        }
                    }
                }

                return strAddress;
            }
        }
    }
}
