/*
 * Unit tests for the rules behind the scan and configuration parsers, the address, mask and MAC
 * checks, the interface DeviceData shows and the log export, with no network traffic. Scan replies
 * come from DeviceStandIn.DefaultFields and ScanReply, so each case changes one part of a known
 * good reply and checks the reason the parser gives. Configuration replies are raw strings fed to
 * HMSConfigResponseParser.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using XCplusDeviceSearch.Communication.Device;
using XCplusDeviceSearch.ViewModel;
using Xunit;

namespace XCplusDeviceSearch.Tests
{
    /// <summary>
    /// The parsing, checking and display rules that the search and the configuration rest on.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// Sets the remote address the way UdpScanner does before each Parse, asserts accept or
        /// reject and returns the parser, so callers can read Response or Error.
        /// </summary>
        private static DeviceScanResponseParser Parse(string reply, bool expectAccepted)
        {
            DeviceScanResponseParser parser = new DeviceScanResponseParser();
            parser.RemoteIpAddr = "127.0.0.1";
            Assert.Equal(expectAccepted, parser.Parse(Encoding.ASCII.GetBytes(reply)));
            return parser;
        }

        [Fact]
        public void ScanReplyIsAcceptedOrRejectedWithTheReason()
        {
            Dictionary<string, string> fields = DeviceStandIn.DefaultFields();
            // A zero byte is appended to check that a reply ending in NUL is still accepted.
            DeviceScanResponseParser parser = Parse(DeviceStandIn.ScanReply(fields) + "\0", true);
            Assert.Equal("Panel-7", ((DeviceScanResponseEventArgs)parser.Response).Name);

            // The bare scan token holds no key/value pair, so the reply is expected to be rejected
            // for that reason.
            Assert.Contains("Cant detect key value pairs", Parse(XCplusUDPTokens.SCAN_TOKEN, false).Error);

            // Only the type field changes, so every other field stays valid and the rejection can
            // only come from the type check.
            fields[XCplusUDPTokens.SCAN_TYPE_INFO] = "other";
            Assert.Contains("Invalid response type other", Parse(DeviceStandIn.ScanReply(fields), false).Error);

            fields = DeviceStandIn.DefaultFields();
            fields.Remove(XCplusUDPTokens.VERSION);
            Assert.Contains("Missing key: version", Parse(DeviceStandIn.ScanReply(fields), false).Error);

            // Three bad values in one reply; the error is expected to name all of them, so
            // checking does not stop at the first bad field.
            fields = DeviceStandIn.DefaultFields();
            fields[XCplusUDPTokens.MAC_ADDR_ETH] = "00:30:11";
            fields[XCplusUDPTokens.SUBNET_MASK_WLAN] = "255.0.255.0";
            fields[XCplusUDPTokens.DHCP_WLAN] = "maybe";
            string error = Parse(DeviceStandIn.ScanReply(fields), false).Error;
            Assert.Contains("00:30:11 Invalid value for key mac_eth", error);
            Assert.Contains("255.0.255.0 Invalid value for key netmask_wlan", error);
            Assert.Contains("maybe Invalid value for key dhcp_wlan", error);
        }

        /// <summary>
        /// Every reply is accepted; its leading token, matched in any letter case and after padding
        /// and a zero byte are trimmed, picks the result, and only an unknown reply keeps its
        /// trimmed text in ErrUnknown.
        /// </summary>
        [Theory]
        [InlineData("reconfigured: ip set", HMSConfigResult.Success)]
        [InlineData("Invalid Configuration: gateway\0", HMSConfigResult.InvalidConfig)]
        [InlineData("INVALID PASSWORD:", HMSConfigResult.InvalidPassword)]
        [InlineData("  device busy \0", HMSConfigResult.ErrUnknown)]
        public void ConfigReplyTokenGivesTheResult(string reply, HMSConfigResult expected)
        {
            HMSConfigResponseParser parser = new HMSConfigResponseParser();
            Assert.True(parser.Parse(Encoding.ASCII.GetBytes(reply)));
            HMSConfigResponseEventArgs response = (HMSConfigResponseEventArgs)parser.Response;
            Assert.Equal(expected, response.ConfigResult);
            Assert.Equal(expected == HMSConfigResult.ErrUnknown ? "device busy" : "", response.ErrUnknown);
        }

        [Fact]
        public void AddressMaskAndMacChecks()
        {
            Assert.True(ResponseParserTools.ParseIPAddr("172.16.254.1"));
            Assert.False(ResponseParserTools.ParseIPAddr(null));
            Assert.False(ResponseParserTools.ParseIPAddr("172.16.254"));
            Assert.False(ResponseParserTools.ParseIPAddr("172.16.256.1"));
            // A sign is rejected because the byte parse uses NumberStyles.None; 256 is beyond the
            // byte range.
            Assert.False(ResponseParserTools.ParseIPAddr("172.16.-1.1"));

            Assert.True(ResponseParserTools.ParseSubnetMask("255.255.252.0"));
            Assert.True(ResponseParserTools.ParseSubnetMask("255.255.255.255"));
            Assert.False(ResponseParserTools.ParseSubnetMask("255.0.255.0"));
            Assert.False(ResponseParserTools.ParseSubnetMask("255.255.0"));

            // Either letter case and either separator pass; a missing group, no separators or a
            // non-hex digit fail the anchored pattern.
            Assert.True(ResponseParserTools.ParseMacAddr("00:30:11:0a:0b:0c"));
            Assert.True(ResponseParserTools.ParseMacAddr("00-30-11-0A-0B-0C"));
            Assert.False(ResponseParserTools.ParseMacAddr(""));
            Assert.False(ResponseParserTools.ParseMacAddr("00:30:11:0A:0B"));
            Assert.False(ResponseParserTools.ParseMacAddr("0030110A0B0C"));
            Assert.False(ResponseParserTools.ParseMacAddr("00:30:11:0A:0B:0G"));
        }

        /// <summary>
        /// With an empty Ethernet IP and an Ethernet MAC that is not a MAC address, IpAddr and
        /// MacAddr are expected to report the WLAN values.
        /// </summary>
        [Fact]
        public void InvalidEthernetAddressesFallBackToWlan()
        {
            DeviceScanResponseEventArgs response = new DeviceScanResponseEventArgs();
            response.IpAddrEth = "";
            response.MacAddrEth = "none";
            response.IpAddrWlan = "10.4.0.9";
            response.MacAddrWlan = "00:30:11:0A:0B:0D";
            Assert.Equal("10.4.0.9", response.IpAddr);
            Assert.Equal("00:30:11:0A:0B:0D", response.MacAddr);
        }

        /// <summary>
        /// The remote address picks the interface: matching the WLAN IP shows '-' for Ethernet,
        /// matching the access-point IP shows its address and mask with the WLAN MAC, and a match
        /// with neither keeps both interfaces.
        /// </summary>
        [Fact]
        public void DeviceDataShowsTheInterfaceThatAnswered()
        {
            DeviceScanResponseEventArgs response = new DeviceScanResponseEventArgs();
            response.IpAddrEth = "10.4.0.8";
            response.MacAddrEth = "00:30:11:0A:0B:0C";
            response.IpAddrWlan = "10.5.0.9";
            response.MacAddrWlan = "00:30:11:0A:0B:0D";
            response.SubnetMaskWlan = "255.255.0.0";
            response.IpAddrWlanAP = "10.6.0.1";
            response.SubnetMaskWlanAP = "255.255.255.0";

            response.RemoteIpAddr = "10.5.0.9";
            DeviceData wlan = new DeviceData(response);
            Assert.Equal("-", wlan.IpAddrEth);
            Assert.Equal("-", wlan.MacAddrEth);
            Assert.Equal("10.5.0.9", wlan.IpAddrWlan);

            response.RemoteIpAddr = "10.6.0.1";
            DeviceData accessPoint = new DeviceData(response);
            Assert.Equal("-", accessPoint.IpAddrEth);
            Assert.Equal("10.6.0.1", accessPoint.IpAddrWlan);
            Assert.Equal("255.255.255.0", accessPoint.SubnetMaskWlan);
            Assert.Equal("00:30:11:0A:0B:0D", accessPoint.MacAddrWlan);

            response.RemoteIpAddr = "10.7.0.2";
            DeviceData unknown = new DeviceData(response);
            Assert.Equal("10.4.0.8", unknown.IpAddrEth);
            Assert.Equal("10.5.0.9", unknown.IpAddrWlan);
        }

        /// <summary>
        /// A file used as the folder part of the path means the folder cannot be made, so
        /// StoreStringList is expected to return false.
        /// </summary>
        [Fact]
        public void StoreStringListReturnsFalseWhenTheFolderCannotBeMade()
        {
            string blockingFile = Path.GetTempFileName();
            Assert.False(DataExporter.StoreStringList(Path.Combine(blockingFile, "ScanLog.log"), new List<string> { "line" }));
            File.Delete(blockingFile);
        }
    }
}
