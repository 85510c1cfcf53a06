/*
 * Lists the IPv4 addresses that UdpScanner binds one socket to each when MultiIpAddr is set, so
 * requests go out from every active interface.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace XCplusDeviceSearch.Communication.Network
{
    internal static class LocalNetwork
    {
        /// <summary>
        /// IPv4 addresses of this computer's interfaces that are up, loopback left out.
        /// </summary>
        public static List<IPAddress> GetIPv4Addresses()
        {
            List<IPAddress> addresses = new List<IPAddress>();
            foreach (NetworkInterface netInterface in NetworkInterface.GetAllNetworkInterfaces())
            {
                // Interfaces that are down and the loopback adapter are skipped; if nothing is
                // left, RunRequest opens no sockets and ends with Success and no replies.
                if (netInterface.OperationalStatus != OperationalStatus.Up ||
                    netInterface.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                {
                    continue;
                }
                foreach (UnicastIPAddressInformation addrInfo in netInterface.GetIPProperties().UnicastAddresses)
                {
                    // Only IPv4 addresses are kept, to match the InterNetwork sockets UdpScanner
                    // creates.
                    if (addrInfo.Address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        addresses.Add(addrInfo.Address);
                    }
                }
            }
            return addresses;
        }
    }
}
