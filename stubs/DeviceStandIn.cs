// Stand-in for one device on the network, for the tests: it listens on 127.0.0.1 at a free port
// (the request port of the test), answers the scan request with a key=value reply built from its
// own fields and a configuration request for its own MAC address with "Reconfigured:", taking over
// the values the request carries. It stays silent to anything else, a configuration for another
// MAC address among it.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using XCplusDeviceSearch.Communication.Device;

namespace XCplusDeviceSearch.Tests
{
    internal class DeviceStandIn : IDisposable
    {
        private readonly UdpClient _udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));

        public DeviceStandIn()
        {
            Fields = DefaultFields();
            Thread thread = new Thread(Serve);
            thread.IsBackground = true;
            thread.Start();
        }

        public Dictionary<string, string> Fields { get; private set; }

        public int Port
        {
            get { return ((IPEndPoint)_udp.Client.LocalEndPoint).Port; }
        }

        /// <summary>
        /// A device that answers on its Ethernet interface at 127.0.0.1; its WLAN is off.
        /// </summary>
        public static Dictionary<string, string> DefaultFields()
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            fields[XCplusUDPTokens.SCAN_TYPE_INFO] = XCplusUDPTokens.SCAN_TOKEN;
            fields[XCplusUDPTokens.VERSION] = "1.4.2";
            fields[XCplusUDPTokens.NAME] = "Panel-7";
            fields[XCplusUDPTokens.MAC_ADDR_ETH] = "00:30:11:0A:0B:0C";
            fields[XCplusUDPTokens.IP_ADDR_ETH] = "127.0.0.1";
            fields[XCplusUDPTokens.SUBNET_MASK_ETH] = "255.0.0.0";
            fields[XCplusUDPTokens.GATEWAY_ETH] = "0.0.0.0";
            fields[XCplusUDPTokens.DHCP_ETH] = "false";
            fields[XCplusUDPTokens.MAC_ADDR_WLAN] = "00:30:11:0A:0B:0D";
            fields[XCplusUDPTokens.IP_ADDR_WLAN] = "0.0.0.0";
            fields[XCplusUDPTokens.SUBNET_MASK_WLAN] = "0.0.0.0";
            fields[XCplusUDPTokens.GATEWAY_WLAN] = "0.0.0.0";
            fields[XCplusUDPTokens.DHCP_WLAN] = "true";
            fields[XCplusUDPTokens.IP_ADDR_SERVICE] = "0.0.0.0";
            fields[XCplusUDPTokens.SUBNET_MASK_SERVICE] = "0.0.0.0";
            fields[XCplusUDPTokens.IP_ADDR_WLAN_AP] = "0.0.0.0";
            fields[XCplusUDPTokens.SUBNET_MASK_WLAN_AP] = "0.0.0.0";
            fields[XCplusUDPTokens.APP_TYPE] = "display";
            return fields;
        }

        public static string ScanReply(Dictionary<string, string> fields)
        {
            StringBuilder reply = new StringBuilder();
            foreach (KeyValuePair<string, string> field in fields)
            {
                reply.Append(field.Key + XCplusUDPTokens.KEY_VAL_TOKEN + field.Value + XCplusUDPTokens.DELIMITER);
            }
            return reply.ToString();
        }

        private void Serve()
        {
            try
            {
                while (true)
                {
                    IPEndPoint sender = null;
                    string request = Encoding.ASCII.GetString(_udp.Receive(ref sender)).TrimEnd('\0');
                    string reply = null;
                    if (request == XCplusUDPTokens.SCAN_TOKEN)
                    {
                        reply = ScanReply(Fields);
                    }
                    else if (request.StartsWith(XCplusUDPTokens.CONFIG_TOKEN + " " + Fields[XCplusUDPTokens.MAC_ADDR_ETH] + XCplusUDPTokens.DELIMITER))
                    {
                        // The values after the MAC address become the device's own.
                        Dictionary<string, string> values = ResponseParserTools.GetResponseValues(request.Substring(request.IndexOf(XCplusUDPTokens.DELIMITER) + 1), XCplusUDPTokens.KEY_VAL_TOKEN, XCplusUDPTokens.DELIMITER);
                        foreach (KeyValuePair<string, string> value in values ?? new Dictionary<string, string>())
                        {
                            Fields[value.Key] = value.Value;
                        }
                        reply = XCplusUDPTokens.RECONFIG_TOKEN + " " + Fields[XCplusUDPTokens.MAC_ADDR_ETH];
                    }
                    if (reply != null)
                    {
                        byte[] replyBytes = Encoding.ASCII.GetBytes(reply);
                        _udp.Send(replyBytes, replyBytes.Length, sender);
                    }
                }
            }
            catch (SocketException)
            {
                // closed by Dispose
            }
            catch (ObjectDisposedException)
            {
                // closed by Dispose
            }
        }

        public void Dispose()
        {
            _udp.Close();
        }
    }
}
