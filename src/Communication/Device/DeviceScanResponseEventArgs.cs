/*
 * Holds what a device reports in reply to a scan request: the raw strings and flags the parser
 * read for the Ethernet, WLAN, service and access-point interfaces, plus version, name and
 * application type. The parser fills one instance through the setters. Consumers that see it only
 * as the base type get the IpAddr and MacAddr overrides, which pick one interface's address.
 */
using System;

namespace XCplusDeviceSearch.Communication.Device
{
    /// <summary>
    /// Container for the HMS Scan Response from an HMS device
    /// after a Scan was requested on an HMS device
    /// </summary>
    public class DeviceScanResponseEventArgs : Scanner.UdpResponseEventArgs
    {
        #region fields
        #region private members
        private string _version;
        private string _ipAddrEth;
        private string _subnetMaskEth;
        private string _macAddrEth;
        private string _gatewayEth;
        private bool _dhcpEth;
        private string _ipAddrWlan;
        private string _subnetMaskWlan;
        private string _macAddrWlan;
        private string _gatewayWlan;
        private bool _dhcpWlan;
        private string _ipAddrService;
        private string _subnetMaskService;
        private string _ipAddrWlanAP;
        private string _subnetMaskWlanAP;
        private string _name;
        private string _appType;
        #endregion private members

        #region properties

        public string Version
        {
            get { return _version; }
            set { _version = value; }
        }

        public string IpAddrEth
        {
            get { return _ipAddrEth; }
            set { _ipAddrEth = value; }
        }

        public string SubnetMaskEth
        {
            get { return _subnetMaskEth; }
            set { _subnetMaskEth = value; }
        }

        public string MacAddrEth
        {
            get { return _macAddrEth; }
            set { _macAddrEth = value; }
        }

        public string GatewayEth
        {
            get { return _gatewayEth; }
            set { _gatewayEth = value; }
        }
        public bool DhcpEth
        {
            get { return _dhcpEth; }
            set { _dhcpEth = value; }
        }

        public string IpAddrWlan
        {
            get { return _ipAddrWlan; }
            set { _ipAddrWlan = value; }
        }

        public string SubnetMaskWlan
        {
            get { return _subnetMaskWlan; }
            set { _subnetMaskWlan = value; }
        }

        public string MacAddrWlan
        {
            get { return _macAddrWlan; }
            set { _macAddrWlan = value; }
        }

        public string GatewayWlan
        {
            get { return _gatewayWlan; }
            set { _gatewayWlan = value; }
        }
        public bool DhcpWlan
        {
            get { return _dhcpWlan; }
            set { _dhcpWlan = value; }
        }
        public string IpAddrService
        {
            get { return _ipAddrService; }
            set { _ipAddrService = value; }
        }
        public string SubnetMaskService
        {
            get { return _subnetMaskService; }
            set { _subnetMaskService = value; }
        }
        public string IpAddrWlanAP
        {
            get { return _ipAddrWlanAP; }
            set { _ipAddrWlanAP = value; }
        }
        public string SubnetMaskWlanAP
        {
            get { return _subnetMaskWlanAP; }
            set { _subnetMaskWlanAP = value; }
        }
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string AppType
        {
            get { return _appType; }
            set { _appType = value; }
        }

        /// <summary>
        /// AppType starts empty instead of null, while the other string properties stay null until
        /// something sets them.
        /// </summary>
        public DeviceScanResponseEventArgs()
        {
            AppType = "";
        }

        #region overrides
        /// <summary>
        /// Prefers Ethernet. IpAddrEth is returned when ResponseParserTools.ParseIPAddr accepts it;
        /// otherwise IpAddrWlan is returned without any check, so the result can be empty or
        /// malformed when neither interface has an address.
        /// </summary>
        public override string IpAddr
        {
            get 
            {
                if (ResponseParserTools.ParseIPAddr(this.IpAddrEth))
                {
                    return this.IpAddrEth;
                }
                else
                {
                    return this.IpAddrWlan;
                }
            }
        }
		/// <summary>
		/// Makes the same choice as IpAddr: the Ethernet MAC if ParseMacAddr accepts it, otherwise
		/// the WLAN MAC unchecked.
		/// </summary>
		public override string MacAddr
		{
			get
			{
				if (ResponseParserTools.ParseMacAddr(this.MacAddrEth))
				{
					return this.MacAddrEth;
				}
				else
				{
					return this.MacAddrWlan;
				}
			}
		}
        #endregion overrides

        #endregion properties

        #endregion
    }
}
