/*
 * Collects the UDP port numbers and the text tokens of the device protocol. These cover the key
 * names in scan replies, the key/value and pair separators, the scan request and configuration
 * command tokens, and the prefixes of configuration replies. Both parsers and HMSConfiguration
 * read these constants, so changing a string changes both what is sent and what is accepted.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace XCplusDeviceSearch.Communication.Device
{
    enum ScanPorts
    {
        UDPTxPort = 20000,
        UDPRxPort = 20100
    }
    internal static class XCplusUDPTokens
    {
        #region GnuRX Scan Commands

        public const string KEY_VAL_TOKEN = "=";
        public const string DELIMITER = ",";
        public const string SCAN_TYPE_INFO = "info";
        public const string IP_ADDR_ETH = "ip_eth";
        public const string SUBNET_MASK_ETH = "netmask_eth";
        public const string MAC_ADDR_ETH = "mac_eth";
        public const string DHCP_ETH = "dhcp_eth";
        public const string GATEWAY_ETH = "gw_eth";
        public const string IP_ADDR_WLAN = "ip_wlan";
        public const string SUBNET_MASK_WLAN = "netmask_wlan";
        public const string MAC_ADDR_WLAN = "mac_wlan";
        public const string DHCP_WLAN = "dhcp_wlan";
        public const string GATEWAY_WLAN = "gw_wlan";
        public const string IP_ADDR_SERVICE = "ip_service";
        public const string SUBNET_MASK_SERVICE = "netmask_service";
        public const string IP_ADDR_WLAN_AP = "ip_ap";
        public const string SUBNET_MASK_WLAN_AP = "netmask_ap";

        public const string VERSION = "version";
        public const string NAME = "devicename";

        public const string APP_TYPE = "apptype";
        public const string TRUE = "true";
        public const string FALSE = "false";

        #endregion

        #region GUD

        /// <summary>
        /// The same text is sent as the scan request and expected back as the info value of every
        /// valid scan reply.
        /// </summary>
        public const string SCAN_TOKEN = "Pelmeto_XCplus_DeviceSearch";
        public const string CONFIG_TOKEN = "Configure:";

        //tokens returned from the server
        public const string RECONFIG_TOKEN = "Reconfigured:";
        public const string CONFIG_ERR_TOKEN = "Invalid Configuration:";
        public const string CONFIG_ERR_PSWD = "Invalid Password:";

        #endregion gud


        #region methods
        /// <summary>
        /// The scan request is only the scan token in ASCII, with no zero terminator, unlike the
        /// configuration request.
        /// </summary>
        public static Byte[] ScanRequestBytes()
        {
            return Encoding.ASCII.GetBytes(XCplusUDPTokens.SCAN_TOKEN);
        }


        #endregion methods
    }
}
