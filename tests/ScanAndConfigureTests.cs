using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using XCplusDeviceSearch.Communication.Device;
using XCplusDeviceSearch.Communication.Scanner;
using XCplusDeviceSearch.ViewModel;
using Xunit;

namespace XCplusDeviceSearch.Tests
{
    /// <summary>
    /// The device search and the device configuration, with the scanner set up as the handlers set
    /// it up, against the device stand-in on 127.0.0.1.
    /// </summary>
    public class ScanAndConfigureTests
    {
        private static UdpScanner NewScanner(int rxPort, int txPort, IUdpResponseParser parser, int maxResponseCount)
        {
            UdpScanner scanner = new UdpScanner(rxPort, txPort);
            scanner.BroadcastAddress = IPAddress.Loopback;
            scanner.BroadcastRequests = new List<byte[]>();
            scanner.MultiIpAddr = false;
            scanner.ResponseParser = parser;
            scanner.RequestRetry = 1;
            scanner.RequestWait = 150;
            scanner.RequestWaitCount = 2;
            scanner.MaxResponseCount = maxResponseCount;
            return scanner;
        }

        private static UdpScanFinishedEventArgs RunToEnd(UdpScanner scanner)
        {
            // TrySetResult completes the task from the scanner's thread; the 10 s wait fails the
            // test instead of hanging if the event never comes. The handler is removed so that
            // each call on a reused scanner listens only with its own handler.
            TaskCompletionSource<UdpScanFinishedEventArgs> finished = new TaskCompletionSource<UdpScanFinishedEventArgs>();
            EventHandler<UdpScanFinishedEventArgs> handler = (sender, e) => finished.TrySetResult(e);
            scanner.ScanFinished += handler;
            scanner.StartRequest();
            Assert.True(finished.Task.Wait(10000), "ScanFinished was not raised");
            scanner.ScanFinished -= handler;
            return finished.Task.Result;
        }

        /// <summary>
        /// Each SendTo logs one 'Request sent' line and StartRequest starts a new LogMsg list, so
        /// the count is sockets × requests × sends for the last run.
        /// </summary>
        private static int RequestsSent(UdpScanner scanner)
        {
            return scanner.LogMsg.Count(line => line.StartsWith("Request sent"));
        }

        [Fact]
        public void SearchFindsTheDeviceAndStoresTheLog()
        {
            using (DeviceStandIn device = new DeviceStandIn())
            {
                // MaxResponseCount 1000 is far above the single device, so reaching the count
                // never ends this scan; the wait periods do.
                UdpScanner scanner = NewScanner(0, device.Port, new DeviceScanResponseParser(), 1000);
                scanner.BroadcastRequests.Add(XCplusUDPTokens.ScanRequestBytes());
                List<DeviceData> rows = new List<DeviceData>();
                scanner.Response += (sender, e) => rows.Add(new DeviceData((DeviceScanResponseEventArgs)e));

                UdpScanFinishedEventArgs finished = RunToEnd(scanner);

                Assert.Equal(UdpScanResult.Success, finished.Result);
                Assert.Equal(1, finished.ResponseCount);
                DeviceData row = Assert.Single(rows);
                Assert.Equal("Panel-7", row.Name);
                Assert.Equal("00:30:11:0A:0B:0C", row.MacAddr);
                Assert.Equal("127.0.0.1", row.RemoteIpAddr);
                Assert.Equal("127.0.0.1", row.IpAddr);
                // The device answered from its Ethernet address and its WLAN is off, so the WLAN
                // columns are expected to show '-'.
                Assert.Equal("-", row.IpAddrWlan);
                Assert.Equal("-", row.MacAddrWlan);
                // Only one send, because after an accepted reply the retry condition ResponseCount
                // == 0 no longer holds.
                Assert.Equal(1, RequestsSent(scanner));

                // A fresh GUID folder makes StoreStringList create the folder; the file must hold
                // each log line followed by CRLF.
                string logFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "ScanLog.log");
                Assert.True(DataExporter.StoreStringList(logFile, scanner.LogMsg));
                Assert.Equal(string.Join("\r\n", scanner.LogMsg) + "\r\n", File.ReadAllText(logFile));
                Assert.Contains(scanner.LogMsg, line => line == "Response from 127.0.0.1 accepted");
                Directory.Delete(Path.GetDirectoryName(logFile), true);
            }
        }

        [Fact]
        public void ConfigurationIsAnsweredOnlyForTheDevicesMac()
        {
            using (DeviceStandIn device = new DeviceStandIn())
            {
                // StopRequest in the Response handler ends the run after the first confirmation
                // instead of waiting out the periods.
                UdpScanner scanner = NewScanner(0, device.Port, new HMSConfigResponseParser(), 100);
                List<HMSConfigResult> results = new List<HMSConfigResult>();
                scanner.Response += (sender, e) =>
                {
                    scanner.StopRequest();
                    results.Add(((HMSConfigResponseEventArgs)e).ConfigResult);
                };

                HMSConfiguration staticAddress = new HMSConfiguration { MacAddr = "00:30:11:0A:0B:0C" };
                staticAddress.IpAddr = "192.168.1.20";
                staticAddress.SubnetMask = "255.255.255.0";
                staticAddress.Gateway = "192.168.1.1";
                // Three runs on one scanner: only the MAC for the device, a MAC the device does
                // not have, then static addresses for the device's MAC; the device answers only a
                // request that starts with its own Ethernet MAC.
                foreach (HMSConfiguration hmsConfig in new[] { new HMSConfiguration { MacAddr = "00:30:11:0A:0B:0C" }, new HMSConfiguration { MacAddr = "00:30:11:0A:0B:FF" }, staticAddress })
                {
                    MemoryStream msgBuffer = new MemoryStream();
                    hmsConfig.Serialize(msgBuffer);
                    // BroadcastRequests is replaced for each run, so each run sends just this
                    // serialized configuration.
                    scanner.BroadcastRequests = new List<byte[]> { msgBuffer.ToArray() };

                    UdpScanFinishedEventArgs finished = RunToEnd(scanner);

                    Assert.Equal(UdpScanResult.Success, finished.Result);
                    // The device's own MAC gives one reply and stops the retry loop after one
                    // send; for the other MAC no reply comes.
                    if (hmsConfig.MacAddr == device.Fields[XCplusUDPTokens.MAC_ADDR_ETH])
                    {
                        Assert.Equal(1, finished.ResponseCount);
                        Assert.Equal(1, RequestsSent(scanner));
                    }
                    else
                    {
                        // Nothing answered: the request was sent again RequestRetry times.
                        Assert.Equal(0, finished.ResponseCount);
                        Assert.Equal(2, RequestsSent(scanner));
                    }
                }
                // Two confirmations, both Success, from the two configurations sent to the
                // device's MAC.
                Assert.Equal(new[] { HMSConfigResult.Success, HMSConfigResult.Success }, results);
                // The device took over the addresses of the last configuration.
                Assert.Equal("192.168.1.20", device.Fields[XCplusUDPTokens.IP_ADDR_ETH]);
                Assert.Equal("255.255.255.0", device.Fields[XCplusUDPTokens.SUBNET_MASK_ETH]);
                Assert.Equal("192.168.1.1", device.Fields[XCplusUDPTokens.GATEWAY_ETH]);
            }
        }

        [Fact]
        public void PortInUseEndsTheScanWithError()
        {
            // A socket already holding the port makes the scanner's Bind throw a SocketException,
            // which RunRequest turns into an Error result and a 'Socket error: ' log line, and
            // ScanFinished is still raised.
            using (UdpClient portHolder = new UdpClient(new IPEndPoint(IPAddress.Any, 0)))
            {
                int port = ((IPEndPoint)portHolder.Client.LocalEndPoint).Port;
                // No requests are added, because the run fails at Bind before any send.
                UdpScanner scanner = NewScanner(port, port, new DeviceScanResponseParser(), 1000);

                UdpScanFinishedEventArgs finished = RunToEnd(scanner);

                Assert.Equal(UdpScanResult.Error, finished.Result);
                Assert.Contains(scanner.LogMsg, line => line.StartsWith("Socket error: "));
            }
        }
    }
}
