/*
 * Declares the contract for UDP reply parsers: Parse decodes one reply and reports success,
 * Response and Error expose the outcome, and RemoteIpAddr carries the sender.
 */
namespace XCplusDeviceSearch.Communication.Scanner
{
    internal enum UdpScanResult
    {
        Success,
        Error
    }

    internal interface IUdpResponseParser
    {
        #region methods

        bool Parse(byte[] response);
        #endregion

        #region properties

        UdpResponseEventArgs Response { get; }
        string RemoteIpAddr { get; set; }
        string Error{ get; }
        #endregion properties
    }
}
