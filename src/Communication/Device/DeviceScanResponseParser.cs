/*
 * Turns the raw bytes of a scan reply into a DeviceScanResponseEventArgs. Parse converts the bytes
 * to text and splits them into pairs on the "=" and "," tokens. It then checks the info key
 * against the scan token and reads every expected key in a fixed order, validating addresses,
 * masks and flags. Set RemoteIpAddr before calling Parse, because it is copied into the result.
 * After Parse, Response holds the filled object and Error holds a report whenever Parse returned
 * false.
 */
using System;
using System.Collections.Generic;
using System.Text;

using XCplusDeviceSearch.Communication.Scanner;

namespace XCplusDeviceSearch.Communication.Device
{
    internal class DeviceScanResponseParser : IUdpResponseParser
    {
        #region fields
        #region private members
        private DeviceScanResponseEventArgs _scanResponse;
        #endregion private members

        #endregion fields

        #region constructor
        /// <summary>
        /// The result object is created once here and reused by every Parse call, so Response
        /// always returns this same instance. Both IP strings start empty rather than null, so the
        /// IpAddr override never sees null before the first parse.
        /// </summary>
        public DeviceScanResponseParser()
        {
            _scanResponse = new DeviceScanResponseEventArgs();
            _scanResponse.IpAddrEth = "";
            _scanResponse.IpAddrWlan = "";
        }
        #endregion

        #region IUdpResponseParser implementation

        public bool Parse(byte[] response)
        {
            if (response == null)
            {
                throw new ArgumentNullException("response");
            }
            // Clears the report from an earlier call; Error is written again only on a failing
            // path.
            this.Error = "";
            string hmsResponse = ResponseParserTools.ResponseToString(response);
            StringBuilder error = new StringBuilder();
            // The report opens with a header and the whole reply text, so every later failure line
            // appears under the reply that caused it.
            error.AppendLine("Error Parsing ScanResponse");
            error.AppendLine(hmsResponse);
            // Copied before any check, so the result carries the sender address even when parsing
            // fails.
            _scanResponse.RemoteIpAddr = this.RemoteIpAddr;

            Dictionary<string, string> hmsResponseKeyValue =
                ResponseParserTools.GetResponseValues(hmsResponse,
                XCplusUDPTokens.KEY_VAL_TOKEN, XCplusUDPTokens.DELIMITER);
            // A null result from GetResponseValues ends parsing at once with false, and no field
            // is read.
            if (hmsResponseKeyValue == null)
            {
                error.AppendLine("Cant detect key value pairs");
                this.Error = error.ToString();
                return false;
            }
            // key always names the entry being read, so when an indexer throws
            // KeyNotFoundException the catch block can say which key was absent.
            string key = "";
            // Bad values don't stop parsing. Each one clears this flag and adds a line, so one
            // report can list several bad fields.
            bool parseSuccess = true;
            try
            {
                //SCAN_TYPE_INFO
                key = XCplusUDPTokens.SCAN_TYPE_INFO;
                string info = hmsResponseKeyValue[XCplusUDPTokens.SCAN_TYPE_INFO];
                // The info value must equal the scan token exactly (case-sensitive). Any other
                // reply type is rejected before a single field is read.
                if (info != XCplusUDPTokens.SCAN_TOKEN)
                {
                    error.AppendLine("Invalid response type " + info);
                    error.AppendLine("Expected response type " + XCplusUDPTokens.SCAN_TOKEN);
                    this.Error = error.ToString();
                    return false;
                }
                _scanResponse.Info = info;

                //VERSION
                key = XCplusUDPTokens.VERSION;
                // Version and device name are stored as received; only their presence is required.
                string rawVal = hmsResponseKeyValue[XCplusUDPTokens.VERSION];
                _scanResponse.Version = rawVal;

                //NAME
                key = XCplusUDPTokens.NAME;
                rawVal = hmsResponseKeyValue[XCplusUDPTokens.NAME];
                _scanResponse.Name = rawVal;

                //MAC ADDR ETH
                key = XCplusUDPTokens.MAC_ADDR_ETH;
                rawVal = hmsResponseKeyValue[XCplusUDPTokens.MAC_ADDR_ETH];
                // An invalid value is still stored, so Response carries the raw text even when
                // Parse returns false.
                if (!ResponseParserTools.ParseMacAddr(rawVal))
                {
                	parseSuccess = false;
                	error.AppendLine(rawVal + " Invalid value for key " + key);
                }
                _scanResponse.MacAddrEth = rawVal;

                //IPADDR ETH
                key = XCplusUDPTokens.IP_ADDR_ETH;
                rawVal = hmsResponseKeyValue[XCplusUDPTokens.IP_ADDR_ETH];
                if (!ResponseParserTools.ParseIPAddr(rawVal))
                {
                    parseSuccess = false;
                    error.AppendLine(rawVal + " Invalid value for key " + key);
                }
                _scanResponse.IpAddrEth = rawVal;
                
				//SUBNET MASK ETH
				key = XCplusUDPTokens.SUBNET_MASK_ETH;
				rawVal = hmsResponseKeyValue[XCplusUDPTokens.SUBNET_MASK_ETH];
				if (!ResponseParserTools.ParseSubnetMask(rawVal))
				{
					parseSuccess = false;
					error.AppendLine(rawVal + " Invalid value for key " + key);
				}
				_scanResponse.SubnetMaskEth = rawVal;

                //GATEWAY ETH
                key = XCplusUDPTokens.GATEWAY_ETH;
                rawVal = hmsResponseKeyValue[key];
                if (!ResponseParserTools.ParseIPAddr(rawVal))
                {
                    parseSuccess = false;
                    error.AppendLine(rawVal + " Invalid value for key " + key);
                }
                _scanResponse.GatewayEth = rawVal;

                //DHCP ETH
                key = XCplusUDPTokens.DHCP_ETH;
                rawVal = hmsResponseKeyValue[key];
                bool dhcpOn;
                // Boolean.TryParse accepts "true" or "false" in any letter case, with surrounding
                // whitespace. On failure DhcpEth keeps its previous value: false for a new parser,
                // or whatever an earlier Parse call set.
                if (Boolean.TryParse(rawVal, out dhcpOn) == false)
                {
                    parseSuccess = false;
                    error.AppendLine(rawVal + " Invalid value for key " + key);
                }
                else
                {
                    _scanResponse.DhcpEth = dhcpOn;
                }

				//MAC ADDR WLAN
				key = XCplusUDPTokens.MAC_ADDR_WLAN;
				rawVal = hmsResponseKeyValue[XCplusUDPTokens.MAC_ADDR_WLAN];
				if (!ResponseParserTools.ParseMacAddr(rawVal))
				{
					parseSuccess = false;
					error.AppendLine(rawVal + " Invalid value for key " + key);
				}
				_scanResponse.MacAddrWlan = rawVal;

				//IPADDR WLAN
				key = XCplusUDPTokens.IP_ADDR_WLAN;
				rawVal = hmsResponseKeyValue[XCplusUDPTokens.IP_ADDR_WLAN];
				if (!ResponseParserTools.ParseIPAddr(rawVal))
				{
					parseSuccess = false;
					error.AppendLine(rawVal + " Invalid value for key " + key);
				}
				_scanResponse.IpAddrWlan = rawVal;

				//SUBNET MASK WLAN
				key = XCplusUDPTokens.SUBNET_MASK_WLAN;
				rawVal = hmsResponseKeyValue[XCplusUDPTokens.SUBNET_MASK_WLAN];
				if (!ResponseParserTools.ParseSubnetMask(rawVal))
				{
					parseSuccess = false;
					error.AppendLine(rawVal + " Invalid value for key " + key);
				}
				_scanResponse.SubnetMaskWlan = rawVal;

				//GATEWAY WLAN
				key = XCplusUDPTokens.GATEWAY_WLAN;
				rawVal = hmsResponseKeyValue[key];
				if (!ResponseParserTools.ParseIPAddr(rawVal))
				{
					parseSuccess = false;
					error.AppendLine(rawVal + " Invalid value for key " + key);
				}
				_scanResponse.GatewayWlan = rawVal;

				//DHCP WLAN
				key = XCplusUDPTokens.DHCP_WLAN;
				rawVal = hmsResponseKeyValue[key];
				// dhcpOn is reused from the Ethernet check; TryParse always overwrites it, so no
				// value carries over.
				if (Boolean.TryParse(rawVal, out dhcpOn) == false)
				{
					parseSuccess = false;
					error.AppendLine(rawVal + " Invalid value for key " + key);
				}
				else
				{
					_scanResponse.DhcpWlan = dhcpOn;
				}

                //IP SERVICE
                key = XCplusUDPTokens.IP_ADDR_SERVICE;
                rawVal = hmsResponseKeyValue[key];
                if (!ResponseParserTools.ParseIPAddr(rawVal))
                {
                    parseSuccess = false;
                    error.AppendLine(rawVal + " Invalid value for key " + key);
                }
                _scanResponse.IpAddrService = rawVal;

                //SUBNET MASK SERVICE
                key = XCplusUDPTokens.SUBNET_MASK_SERVICE;
                rawVal = hmsResponseKeyValue[key];
                if (!ResponseParserTools.ParseSubnetMask(rawVal))
                {
                    parseSuccess = false;
                    error.AppendLine(rawVal + " Invalid value for key " + key);
                }
                _scanResponse.SubnetMaskService = rawVal;

                //IP ADDR WLAN AP
                key = XCplusUDPTokens.IP_ADDR_WLAN_AP;
                rawVal = hmsResponseKeyValue[key];
                if (!ResponseParserTools.ParseIPAddr(rawVal))
                {
                    parseSuccess = false;
                    error.AppendLine(rawVal + " Invalid value for key " + key);
                }
                _scanResponse.IpAddrWlanAP = rawVal;

                //SUBNET MASK WLAN AP
                key = XCplusUDPTokens.SUBNET_MASK_WLAN_AP;
                rawVal = hmsResponseKeyValue[key];
                if (!ResponseParserTools.ParseSubnetMask(rawVal))
                {
                    parseSuccess = false;
                    error.AppendLine(rawVal + " Invalid value for key " + key);
                }
                _scanResponse.SubnetMaskWlanAP = rawVal;

                //APP TYPE
                key = XCplusUDPTokens.APP_TYPE;
                // The application type is stored unchecked and is the last required key.
                rawVal = hmsResponseKeyValue[XCplusUDPTokens.APP_TYPE];
                _scanResponse.AppType = rawVal;

            }
            catch (KeyNotFoundException)
            {
                error.Append("Missing key: ");
                error.AppendLine(key);
                this.Error = error.ToString();
                return false;
            }
            // Error is written only on failure, so after a successful call it is the empty string
            // set at the start.
            if (!parseSuccess)
            {
                this.Error = error.ToString();
            }
            return parseSuccess;
        }
        /// <summary>
        /// Returns the shared result through the base type; callers must cast it to read the
        /// device-specific fields.
        /// </summary>
        public UdpResponseEventArgs Response
        {
            get { return _scanResponse; }
        }
        #endregion 

        #region properties
        /// <summary>
        /// Set by the caller before Parse; this class only reads it.
        /// </summary>
        public string RemoteIpAddr
        {
            get; set;
        }

        public string Error
        {
            get;
            private set;
        }
 
        #endregion

        #region Methods

        /// <summary>
        /// Gets a string of the array contents in byte format
        /// </summary>
        /// <returns></returns>
        private string GetByteString(byte[] response)
        {
            // Formats each byte as two upper-case hex digits plus a space, so bytes 0x0A and 0xFF
            // give "0A FF " with the trailing space kept.
            string byteString = "";
            string rawByte;
            foreach (byte rawByteVal in response)
            {
                rawByte = string.Format("{0:X2} ", rawByteVal);
                byteString += rawByte;
            }
            return byteString;
        }

        #endregion Methods

    }
}
