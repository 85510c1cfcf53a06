using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using XCplusDeviceSearch.Communication.Device;
using XCplusDeviceSearch.Communication.Scanner;

namespace XCplusDeviceSearch
{
    /// <summary>
    /// Object for handling and sending HmsConfig messages and events
    /// </summary>
    internal class HmsConfigHandler
    {
        /// <summary>
        /// Scanner for scanning and configure IP parameters
        /// </summary>
        private UdpScanner _scanner;

        /// <summary>
        /// Kept from the last StartConfig call so that HandleHmsConfigFinished can report which MAC
        /// address the request targeted.
        /// </summary>
        HMSConfiguration _hmsConfig;

        /// <summary>
        /// Creates the Scanner for HmsConfigs
        /// </summary>
        public HmsConfigHandler()
        {
            _scanner = new UdpScanner(4360, (int)ScanPorts.UDPTxPort);
            _scanner.MultiIpAddr = false;
            _scanner.ResponseParser = new HMSConfigResponseParser();
            _scanner.Response += HandleHmsConfigResponse;
            _scanner.ScanFinished += HandleHmsConfigFinished;
            // These values are fixed here. The device scan reads the same parameters from
            // settings, so editing the settings file does not change them.
            _scanner.RequestRetry = 1;
            _scanner.RequestWait = 1000;
            _scanner.RequestWaitCount = 2;
            _scanner.MaxResponseCount = 100;
        }

        /// <summary>
        /// Configure the IP parameters (Setup the scanner arguments and starts the Scan)
        /// </summary>
        public void StartConfig(HMSConfiguration hmsConfig)
        {
            if (hmsConfig == null)
            {
                throw new ArgumentNullException("hmsConfig");
            }

            // This must be set before StartRequest, because the finished handler reads
            // _hmsConfig.MacAddr.
            _hmsConfig = hmsConfig;

            // Create Config message
            System.IO.MemoryStream msgBuffer = new System.IO.MemoryStream();
            hmsConfig.Serialize(msgBuffer);

            // Set Scanner broadcast requests (Config)
            _scanner.BroadcastRequests = new List<byte[]>();//Forming requests to be sent.
            _scanner.BroadcastRequests.Add(msgBuffer.ToArray());

            _scanner.StartRequest();
        }

        /// <summary>
        /// Data was received in the Scanner, but is maybe coming from an other thread that the main UI thread.
        /// In order to handle the data in the main thread, an asynchronous invokation is used to call an other
        /// object handler in the main thread.
        /// </summary>
        private void HandleHmsConfigResponse(object sender, UdpResponseEventArgs e)
        {
            if (Application.Current.Dispatcher .CheckAccess() == true)
            {
                // Stops the request at the first response that reaches the UI thread.
                _scanner.StopRequest();
                // The `as` cast yields null if the parser produced another args type, and
                // OnResponse then throws ArgumentNullException.
                HMSConfigResponseEventArgs args = e as HMSConfigResponseEventArgs;

                // Send handled event
                OnResponse(args);
            }
            else
            {
                Action<object, UdpResponseEventArgs> dt = HandleHmsConfigResponse;
                // Asynchronous invokation of the HandleHmsConfigResponse method in the main thread.
                // If synchonous invokation would be used the applicatoin would hang.
                Application.Current.Dispatcher.BeginInvoke(dt, sender, e);
            }
        }

        /// <summary>
        /// Raises Finished on the UI thread. It wraps the scanner result together with the MAC
        /// address from the most recent StartConfig.
        /// </summary>
        private void HandleHmsConfigFinished(object sender, UdpScanFinishedEventArgs e)
        {
            if (Application.Current.Dispatcher.CheckAccess() == true)
            {
                HMSConfigFinishedEventArgs args = new HMSConfigFinishedEventArgs();
                // This reads the latest stored configuration. If StartConfig runs again before
                // this handler, the newer MAC address is reported.
                args.MacAddr = _hmsConfig.MacAddr;
                args.UdpBroadcastResult = e;

                // Send handled event
                OnFinished(args);
            }
            else
            {
                Action<object, UdpScanFinishedEventArgs> dt = HandleHmsConfigFinished;
                // Asynchronous invokation of the HandleHmsConfigFinished method in the main thread.
                // If synchonous invokation would be used the applicatoin would hang.
                Application.Current.Dispatcher.BeginInvoke(dt, sender, e);
            }
        }

        /// <summary>
        /// Event is triggered for each HmsConfig response that is received
        /// </summary>
        public event EventHandler<HMSConfigResponseEventArgs> Response;
        /// <summary>
        /// Triggers the response event, raise the event with the supplied event data 
        /// </summary>
        /// <param name="args">Event data</param>
        private void OnResponse(HMSConfigResponseEventArgs args)
        {
            if (args == null)
            {
                throw new ArgumentNullException("args");
            }

            // The handler is copied to a local first, so an unsubscribe on another thread between
            // the check and the call cannot cause a null call.
            EventHandler<HMSConfigResponseEventArgs> handler = Response;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        /// <summary>
        /// Event is triggered when the HmsConfig request procedure is finished, either by timeout or by receiving a response.
        /// </summary>
        public event EventHandler<HMSConfigFinishedEventArgs> Finished;
        /// <summary>
        /// Triggers the finish event, raise the event with the supplied event data 
        /// </summary>
        /// <param name="args">Event data</param>
        private void OnFinished(HMSConfigFinishedEventArgs args)
        {
            if (args == null)
            {
                throw new ArgumentNullException("args");
            }

            EventHandler<HMSConfigFinishedEventArgs> handler = Finished;
            if (handler != null)
            {
                handler(this, args);
            }
        }
    }
}
