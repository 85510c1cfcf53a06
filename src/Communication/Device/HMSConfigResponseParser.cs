/*
 * Classifies a device's reply to a configuration request by its leading token. Parse drops one
 * trailing zero byte, decodes the rest as ASCII and trims it. It then tests whether the text
 * starts with the reconfigured, invalid-configuration or invalid-password token, ignoring case.
 * The outcome goes into a single HMSConfigResponseEventArgs, which Response returns after every
 * call.
 */
using System;
using System.Text;


namespace XCplusDeviceSearch.Communication.Device
{
    /// <summary>
    /// This class parses the UDP response of a device
    /// to a configuration request and populates the config response
    /// </summary>
    internal class HMSConfigResponseParser : Scanner.IUdpResponseParser
    {
        #region fields
        #region private constants
        private const string RECONFIG_TOKEN = XCplusUDPTokens.RECONFIG_TOKEN;
        private const string INVALID_CONFIG_TOKEN = XCplusUDPTokens.CONFIG_ERR_TOKEN;
        private const string INVALID_PASSWORD_TOKEN = XCplusUDPTokens.CONFIG_ERR_PSWD;
        #endregion private constants
        private HMSConfigResponseEventArgs _configResponse;

        #endregion fields

        #region constructor
        public HMSConfigResponseParser()
        {
            _configResponse = new HMSConfigResponseEventArgs();
        }
        #endregion constructor

        #region IUdpResponseParser Implementation

        /// <summary>
        /// Parses the response.
        /// Checks the leading token of the response
        /// and sets the config result
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public bool Parse(byte[] response)
        {
            if(response == null)
            {
                throw new ArgumentNullException("response");
            }

			string responseString;
			string token;

            // Only the last byte is removed, and only when it is zero: a 5-byte reply ending in 0
            // is decoded from its first 4 bytes, while any earlier zero bytes stay in the text.
            if (response.Length > 0 && response[response.Length - 1] == 0)
            {
                byte[] responseShort = new byte[response.Length - 1];
                Array.Copy(response, responseShort, responseShort.Length);
                response = responseShort;
            }
            responseString = Encoding.ASCII.GetString(response);
            responseString = responseString.Trim();

            System.Diagnostics.Debug.Print($"HMSConfigResponseParser.Parse {responseString}\n");

            //check for success token
            token = "";
            // IndexOf(...) == 0 tests that the lowered reply starts with the lowered token, so
            // "RECONFIGURED:" matches too. The first matching branch wins.
            if (responseString.ToLower().IndexOf(RECONFIG_TOKEN.ToLower()) == 0)
            {
                token = RECONFIG_TOKEN;
                _configResponse.ConfigResult = HMSConfigResult.Success;
            }
            else if (responseString.ToLower().IndexOf(INVALID_CONFIG_TOKEN.ToLower()) == 0)
            {
                token = INVALID_CONFIG_TOKEN;
                _configResponse.ConfigResult = HMSConfigResult.InvalidConfig;
            }
            else if (responseString.ToLower().IndexOf(INVALID_PASSWORD_TOKEN.ToLower()) == 0)
            {
                token = INVALID_PASSWORD_TOKEN;
                _configResponse.ConfigResult = HMSConfigResult.InvalidPassword;
            }
            else
            {
                // An unrecognized reply keeps its whole trimmed text in ErrUnknown, and token
                // stays empty.
                _configResponse.ConfigResult = HMSConfigResult.ErrUnknown;
                _configResponse.ErrUnknown = responseString;
            }

            //The rest of the response
            if (_configResponse.ConfigResult != HMSConfigResult.ErrUnknown)
            {
                // The text after the matched token is only printed to debug output and is not
                // stored anywhere.
                string rest = responseString.Substring(token.Length);
                System.Diagnostics.Debug.Print($"HMSConfigResponseParser.Parse rest=>|{rest}|\n");
            }
            
            // Always returns true: an unrecognized reply is reported through ConfigResult
            // ErrUnknown, not as a parse failure.
            return true;
        }
        /// <summary>
        /// The same instance is returned after every Parse call; ErrUnknown is written only when a
        /// reply matches no token.
        /// </summary>
        public Scanner.UdpResponseEventArgs Response
        {
            get { return _configResponse; }
        }
        #endregion IUdpResponseParser Implementation
        #region properties
        public string RemoteIpAddr
        { 
            get; 
            set; 
        }

        #endregion properties

        #region IUdpResponseParser Members


        /// <summary>
        /// Always empty, since Parse never returns false; its only failure is throwing on a null
        /// array.
        /// </summary>
        public string Error
        {
            get { return string.Empty; }
        }

        #endregion
    }
}
