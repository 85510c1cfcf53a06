using System;

namespace XCplusDeviceSearch.Communication.Device
{
    /// <summary>
    /// End of a configuration request: the MAC address it targeted and the scanner's outcome.
    /// </summary>
    internal class HMSConfigFinishedEventArgs : EventArgs
    {
        public string MacAddr { get; set; }
        public Scanner.UdpScanFinishedEventArgs UdpBroadcastResult { get; set; }
    }
}
