using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using XCplusDeviceSearch.Communication.Device;
using XCplusDeviceSearch.Communication.Scanner;
using XCplusDeviceSearch.Properties;

namespace XCplusDeviceSearch
{
    /// <summary>
    /// Object for handling and sending device scanner messages and events
    /// </summary>
    internal class DeviceScanHandler
    {
        /// <summary>
        /// Scanner for scanning devices on the net
        /// </summary>
        private UdpScanner _scanner;

        /// <summary>
        /// Creates the Scanner for Scanning devices
        /// </summary>
        public DeviceScanHandler()
        {
            // The request list and the parameters are set once here, and every StartScan reuses
            // them unchanged.
            _scanner = new UdpScanner((int)ScanPorts.UDPRxPort, (int)ScanPorts.UDPTxPort);

            // Set Scanner broadcast requests (Scan)
            _scanner.BroadcastRequests = new List<byte[]>();//Forming requests to be sent.
            _scanner.BroadcastRequests.Add(XCplusUDPTokens.ScanRequestBytes());

            // All scanner parameters come from application-scoped settings. The defaults are 1
            // retry, a RequestWait of 1000, a RequestWaitCount of 2, at most 1000 responses and a
            // single IP address.
            _scanner.MultiIpAddr = Properties.Settings.Default.Scanner_ScanMultiIP;
            _scanner.ResponseParser = new DeviceScanResponseParser();
            _scanner.Response += HandleScannerDeviceResponse;
            _scanner.ScanFinished += HandleDeviceScanFinished;
            _scanner.RequestRetry = Settings.Default.Scanner_RequestRetry;
            _scanner.RequestWait = Settings.Default.Scanner_RequestWait;
            _scanner.RequestWaitCount = Settings.Default.Scanner_RequestWaitCount;
            _scanner.MaxResponseCount = Settings.Default.Scanner_MaxResponseCount;
        }

        /// <summary>
        /// Scan for devices (Setup the scanner arguments and starts the Scan)
        /// </summary>
        public void StartScan()
        {
            _scanner.StartRequest();
        }

        /// <summary>
        /// Log messages from the UDP Scanning process
        /// </summary>
        public List<string> LogMsg
        {
            get { return _scanner.LogMsg; }
        }

        /// <summary>
        /// Device scan response was received in the Scanner, but is maybe coming from an other thread that the main UI thread.
        /// In order to handle the data in the main thread, a synchronous invokation is used to call an other
        /// object handler in the main thread.
        /// </summary>
        private void HandleScannerDeviceResponse(object sender, UdpResponseEventArgs e)
        {
            if (Application.Current.Dispatcher.CheckAccess() == true)
            {
                // The `as` cast yields null if the parser produced another args type, and
                // OnResponse then throws ArgumentNullException.
                DeviceScanResponseEventArgs args = e as DeviceScanResponseEventArgs;

                // Send handled event
                OnResponse(args);
            }
            else
            {
                // Invoke blocks the scanner thread until the UI has handled this response, so
                // responses reach subscribers one at a time. The finished handler posts with
                // BeginInvoke instead.
                Action<object, UdpResponseEventArgs> dt = HandleScannerDeviceResponse;
                // Synchronous invokation of the HandleScannerDeviceResponse method in the main thread.
                Application.Current.Dispatcher.Invoke(dt, sender, e);
            }
        }

        /// <summary>
        /// Device scan was finished in the Scanner, but is maybe coming from an other thread that the main UI thread.
        /// In order to handle the data in the main thread, an asynchronous invokation is used to call an other
        /// object handler in the main thread.
        /// </summary>
        private void HandleDeviceScanFinished(object sender, UdpScanFinishedEventArgs e)
        {
            // The scanner's args are forwarded unchanged. The configuration handler wraps them in
            // its own args type.
            if (Application.Current.Dispatcher.CheckAccess() == true)
            {
                // Send handled event
                OnFinished(e);
            }
            else
            {
                Action<object, UdpScanFinishedEventArgs> dt = HandleDeviceScanFinished;
                // Asynchronous invokation of the HandleDeviceScanFinished method in the main thread.
                // If synchonous invokation would be used the applicatoin would hang.
                Application.Current.Dispatcher.BeginInvoke(dt, sender, e);
            }
        }

        /// <summary>
        /// Event is triggered for each device scanning response that is received
        /// </summary>
        public event EventHandler<DeviceScanResponseEventArgs> Response;
        /// <summary>
        /// Triggers the response event, raise the event with the supplied event data 
        /// </summary>
        /// <param name="args">Event data</param>
        private void OnResponse(DeviceScanResponseEventArgs args)
        {
            if (args == null)
            {
                throw new ArgumentNullException("args");
            }

            // The handler is copied to a local first, so an unsubscribe on another thread between
            // the check and the call cannot cause a null call.
            EventHandler<DeviceScanResponseEventArgs> handler = Response;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        /// <summary>
        /// Event is triggered when the device scanning procedure is finished, either by timeout or by receiving a response.
        /// </summary>
        public event EventHandler<UdpScanFinishedEventArgs> Finished;
        /// <summary>
        /// Triggers the finish event, raise the event with the supplied event data 
        /// </summary>
        /// <param name="args">Event data</param>
        private void OnFinished(UdpScanFinishedEventArgs args)
        {
            if (args == null)
            {
                throw new ArgumentNullException("args");
            }

            EventHandler<UdpScanFinishedEventArgs> handler = Finished;
            if (handler != null)
            {
                handler(this, args);
            }
        }
    }
}
