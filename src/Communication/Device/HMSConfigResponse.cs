/*
 * Defines the possible outcomes of a configuration request and the event data that carries one. A
 * new instance reports Success with an empty ErrUnknown until a parser overwrites them.
 */
namespace XCplusDeviceSearch.Communication.Device
{
    public enum HMSConfigResult : int
    {
        Success,
        InvalidConfig,
        InvalidPassword,
        ErrUnknown
    }
    
    internal class HMSConfigResponseEventArgs: Scanner.UdpResponseEventArgs
    {
        #region
        public HMSConfigResult ConfigResult { get; set; }
        public string ErrUnknown { get; set; }
        #endregion
        #region Constructor
        public HMSConfigResponseEventArgs()
        {
            ConfigResult = HMSConfigResult.Success;
            ErrUnknown = "";
        }
        #endregion
    }
}
