/*
 * Finds the machine's IPv4 address by resolving its own host name and taking the first
 * InterNetwork entry.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace CortexUtility
{
    public static class Network
    {   // Returns the local machine IP address
        public static string LocalIpAddress()
        {
            var localIp = "";
            try
            {
                var host = Dns.GetHostEntry(Dns.GetHostName());
                foreach (var ip in host.AddressList.Where(ip => ip.AddressFamily == AddressFamily.InterNetwork))
                {
                    localIp = ip.ToString();
                    break;
                }
                return localIp;
            }
            catch (Exception)
            {
                // Any failure, such as DNS resolution throwing, returns the same empty string as
                // finding no IPv4 address.
                return localIp;
            }
        }
    }
}
