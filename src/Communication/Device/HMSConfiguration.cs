/*
 * Holds the settings for reconfiguring one device and writes them as a request into a memory
 * stream. Serialize builds a "Configure:" line addressed by MacAddr and appends the Ethernet IP,
 * mask, gateway and DHCP flag through AppendValue. It encodes the text with Encoding.Default and
 * ends it with a zero byte. Host name, name servers and both passwords are kept here, but
 * Serialize does not write them.
 */
using System;
using System.Text;
using System.IO;

namespace XCplusDeviceSearch.Communication.Device
{
	/// <summary>
	/// Container for all the HMS configuration
	/// parameters.
	/// </summary>
	public class HMSConfiguration
	{
		#region fields
		private string _macAddr;
		private string _ipAddr;
		private string _subnetMask;
		private string _gateway;
		private bool _useDhcp;
		private string _hostName;
		private string _nameServer;
		private string _nameServer2;
		private string _password;
		private string _newPassword;
		#endregion fields

		/// <summary>
		/// Every string starts empty except NewPassword, which starts null, so code reading it must
		/// treat null and empty as distinct.
		/// </summary>
		public HMSConfiguration()
		{
            MacAddr = "";
			IpAddr = "";
			SubnetMask = "";
            Gateway = "";
			HostName = "";
            NameServer = "";
            NameServer2 = "";
			Password = "";
            NewPassword = null;
		}
		#region properties
		public string MacAddr
		{
			get
			{
				return _macAddr;
			}
			set
			{
				_macAddr = value;
			}
		}
		public string IpAddr
		{
			get
			{
				return _ipAddr;
			}
			set
			{
				_ipAddr = value;
			}
		}
        public string SubnetMask
		{
			get
			{
				return _subnetMask;
			}
			set
			{
                _subnetMask = value;
			}
		}
		public string Gateway
		{
			get
			{
				return _gateway;
			}
			set
			{
				_gateway = value;
			}
		}

		public bool DhcpEnabled
		{
			get { return _useDhcp; }
			set { _useDhcp = value; }
		}
        public string HostName
        {
            get { return _hostName; }
            set { _hostName = value; }
        }
        public string NameServer
        {
            get { return _nameServer; }
            set { _nameServer = value; }
        }
        public string NameServer2
        {
            get { return _nameServer2; }
            set { _nameServer2 = value; }
        }
        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }
        public string NewPassword
        {
            get { return _newPassword; }
            set { _newPassword = value; }
        }

		#endregion properties
		#region ControllerCommand methods

        /// <summary>
        /// Writes one "Configure: &lt;mac&gt;," request, then a "key = value," pair for each
        /// Ethernet value that is set, followed by a zero terminator.
        /// </summary>
        public void Serialize(System.IO.MemoryStream serializationStream)
        {
            if (serializationStream == null)
            {
                throw new ArgumentNullException("serializationStream");
            }
            // Puts spaces around the token, giving pairs such as "ip_eth = value,".
            string keyValueSep = string.Format(" {0} ", XCplusUDPTokens.KEY_VAL_TOKEN);
            StringBuilder config = new StringBuilder();

            config.Append(XCplusUDPTokens.CONFIG_TOKEN);
            config.Append(" ");
            config.Append(this.MacAddr);
            config.Append(XCplusUDPTokens.DELIMITER);
            // Unset values are left out, so a request for the MAC address alone stays as it was.
            AppendValue(config, XCplusUDPTokens.IP_ADDR_ETH, this.IpAddr, keyValueSep);
            AppendValue(config, XCplusUDPTokens.SUBNET_MASK_ETH, this.SubnetMask, keyValueSep);
            AppendValue(config, XCplusUDPTokens.GATEWAY_ETH, this.Gateway, keyValueSep);
            // The DHCP flag is sent when DHCP is on or an IP is given, so a static address always
            // goes out with dhcp_eth = false. For example, MacAddr "M", IpAddr "A", DHCP off and
            // the rest empty give "Configure: M,ip_eth = A,dhcp_eth = false," and then a zero
            // byte.
            if (this.DhcpEnabled || !string.IsNullOrEmpty(this.IpAddr))
            {
                AppendValue(config, XCplusUDPTokens.DHCP_ETH, ToHMSBool(this.DhcpEnabled), keyValueSep);
            }

            // Encoded with Encoding.Default, whereas scan requests use ASCII; for plain ASCII text
            // both produce the same bytes.
            byte[] configArray = Encoding.Default.GetBytes(config.ToString());
            serializationStream.Write(configArray, 0, configArray.Length);
            // The zero byte ends the request and is written separately, after the text bytes.
            serializationStream.WriteByte(0);
        }


		#endregion ControllerCommand methods

        #region Methods
        /// <summary>
        /// Maps the flag to the lowercase "true"/"false" tokens, which Boolean.TryParse in the scan
        /// parser also accepts.
        /// </summary>
        private string ToHMSBool(bool val)
        {
            if (val)
            {
                return XCplusUDPTokens.TRUE;
            }
            return XCplusUDPTokens.FALSE;
        }

        /// <summary>
        /// A null or empty value is skipped entirely, key included; otherwise the key, separator,
        /// value and a comma are appended.
        /// </summary>
        private void AppendValue(StringBuilder config, string key, string value, string keyValueSep)
        {
            if (!string.IsNullOrEmpty(value))
            {
                config.Append(key + keyValueSep + value + XCplusUDPTokens.DELIMITER);
            }
        }

        #endregion Methods
	}
}
