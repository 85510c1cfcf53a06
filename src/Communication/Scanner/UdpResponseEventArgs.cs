using System;

namespace XCplusDeviceSearch.Communication.Scanner
{
    /// <summary>
    /// One accepted reply of a UDP request. IpAddr and MacAddr are overridden by replies that
    /// report their own addresses.
    /// </summary>
    public class UdpResponseEventArgs : EventArgs
    {
        public string RemoteIpAddr { get; set; }
        public string Info { get; set; }

        public virtual string IpAddr
        {
            get { return RemoteIpAddr; }
        }

        public virtual string MacAddr
        {
            get { return ""; }
        }
    }

    /// <summary>
    /// Outcome of one UDP request procedure and the number of replies that were accepted.
    /// </summary>
    internal class UdpScanFinishedEventArgs : EventArgs
    {
        public UdpScanResult Result { get; set; }
        public int ResponseCount { get; set; }
    }
}
