using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using XCplusDeviceSearch.Communication.Network;

namespace XCplusDeviceSearch.Communication.Scanner
{
    /// <summary>
    /// Sends UDP requests from the receive port to the request port and hands each reply to the
    /// response parser. The requests, replies and the end are raised from a background thread.
    /// </summary>
    internal class UdpScanner
    {
        /// <summary>
        /// Longest time the receive loop blocks before it looks at the stop flag again.
        /// </summary>
        private const int STOP_POLL_MS = 100;

        private readonly int _rxPort;
        private readonly int _txPort;
        private volatile bool _stopRequested;

        public UdpScanner(int rxPort, int txPort)
        {
            _rxPort = rxPort;
            _txPort = txPort;
            BroadcastAddress = IPAddress.Broadcast;
            LogMsg = new List<string>();
        }

        #region properties
        public List<byte[]> BroadcastRequests { get; set; }
        /// <summary>
        /// Address the requests are sent to.
        /// </summary>
        public IPAddress BroadcastAddress { get; set; }
        /// <summary>
        /// Sends from every local IPv4 address instead of one socket on any address.
        /// </summary>
        public bool MultiIpAddr { get; set; }
        public IUdpResponseParser ResponseParser { get; set; }
        /// <summary>
        /// How often the requests are sent again while no reply was accepted.
        /// </summary>
        public int RequestRetry { get; set; }
        /// <summary>
        /// Length of one wait period in ms.
        /// </summary>
        public int RequestWait { get; set; }
        public int RequestWaitCount { get; set; }
        public int MaxResponseCount { get; set; }
        public List<string> LogMsg { get; private set; }
        #endregion properties

        public event EventHandler<UdpResponseEventArgs> Response;
        public event EventHandler<UdpScanFinishedEventArgs> ScanFinished;

        /// <summary>
        /// Starts the request procedure on a background thread and returns at once.
        /// </summary>
        public void StartRequest()
        {
            _stopRequested = false;
            LogMsg = new List<string>();
            Thread thread = new Thread(RunRequest);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Asks the running procedure to end; it does not wait for it.
        /// </summary>
        public void StopRequest()
        {
            _stopRequested = true;
        }

        private void RunRequest()
        {
            UdpScanFinishedEventArgs finished = new UdpScanFinishedEventArgs();
            List<Socket> sockets = new List<Socket>();
            try
            {
                List<IPAddress> localAddrs = new List<IPAddress>();
                if (MultiIpAddr)
                {
                    localAddrs = LocalNetwork.GetIPv4Addresses();
                }
                else
                {
                    localAddrs.Add(IPAddress.Any);
                }
                foreach (IPAddress localAddr in localAddrs)
                {
                    Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                    sockets.Add(socket);
                    socket.EnableBroadcast = true;
                    socket.Bind(new IPEndPoint(localAddr, _rxPort));
                }

                IPEndPoint target = new IPEndPoint(BroadcastAddress, _txPort);
                for (int send = 0; send <= RequestRetry && finished.ResponseCount == 0 && !_stopRequested; send++)
                {
                    foreach (Socket socket in sockets)
                    {
                        foreach (byte[] request in BroadcastRequests)
                        {
                            socket.SendTo(request, target);
                            LogMsg.Add(string.Format("Request sent from {0} to {1}", socket.LocalEndPoint, target));
                        }
                    }
                    for (int wait = 0; wait < RequestWaitCount && !IsDone(finished); wait++)
                    {
                        ReceiveResponses(sockets, finished);
                    }
                }
                finished.Result = UdpScanResult.Success;
            }
            catch (SocketException ex)
            {
                finished.Result = UdpScanResult.Error;
                LogMsg.Add("Socket error: " + ex.Message);
            }
            finally
            {
                foreach (Socket socket in sockets)
                {
                    socket.Close();
                }
            }
            LogMsg.Add(string.Format("Request finished: {0}, {1} responses", finished.Result, finished.ResponseCount));

            EventHandler<UdpScanFinishedEventArgs> handler = ScanFinished;
            if (handler != null)
            {
                handler(this, finished);
            }
        }

        private bool IsDone(UdpScanFinishedEventArgs finished)
        {
            return _stopRequested || finished.ResponseCount >= MaxResponseCount;
        }

        /// <summary>
        /// Receives and parses datagrams for one wait period of RequestWait ms.
        /// </summary>
        private void ReceiveResponses(List<Socket> sockets, UdpScanFinishedEventArgs finished)
        {
            DateTime periodEnd = DateTime.UtcNow.AddMilliseconds(RequestWait);
            byte[] buffer = new byte[65536];
            while (!IsDone(finished) && sockets.Count > 0)
            {
                int remainingMs = (int)(periodEnd - DateTime.UtcNow).TotalMilliseconds;
                if (remainingMs <= 0)
                {
                    return;
                }
                List<Socket> readable = new List<Socket>(sockets);
                Socket.Select(readable, null, null, Math.Min(remainingMs, STOP_POLL_MS) * 1000);
                foreach (Socket socket in readable)
                {
                    if (IsDone(finished))
                    {
                        return;
                    }
                    EndPoint remote = new IPEndPoint(IPAddress.Any, 0);
                    int length = socket.ReceiveFrom(buffer, ref remote);
                    byte[] datagram = new byte[length];
                    Array.Copy(buffer, datagram, length);
                    string remoteIpAddr = ((IPEndPoint)remote).Address.ToString();

                    ResponseParser.RemoteIpAddr = remoteIpAddr;
                    if (ResponseParser.Parse(datagram))
                    {
                        finished.ResponseCount++;
                        LogMsg.Add("Response from " + remoteIpAddr + " accepted");
                        EventHandler<UdpResponseEventArgs> handler = Response;
                        if (handler != null)
                        {
                            handler(this, ResponseParser.Response);
                        }
                    }
                    else
                    {
                        LogMsg.Add("Response from " + remoteIpAddr + " rejected: " + ResponseParser.Error);
                    }
                }
            }
        }
    }
}
