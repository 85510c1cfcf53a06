using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace XCplusDeviceSearch.Communication.Device
{
    /// <summary>
    /// Helpers for decoding device replies and checking the values they carry.
    /// </summary>
    internal static class ResponseParserTools
    {
        /// <summary>
        /// ASCII text of a reply, a trailing zero byte dropped, trimmed.
        /// </summary>
        public static string ResponseToString(byte[] response)
        {
            int length = response.Length;
            if (length > 0 && response[length - 1] == 0)
            {
                length--;
            }
            return Encoding.ASCII.GetString(response, 0, length).Trim();
        }

        /// <summary>
        /// Splits the text at the delimiter and each non-empty part at the first key/value token.
        /// Returns null when a part has no token or when no pair is found.
        /// </summary>
        public static Dictionary<string, string> GetResponseValues(string response, string keyValToken, string delimiter)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            foreach (string part in response.Split(new string[] { delimiter }, StringSplitOptions.None))
            {
                if (part.Trim().Length == 0)
                {
                    continue;
                }
                int tokenIndex = part.IndexOf(keyValToken, StringComparison.Ordinal);
                if (tokenIndex < 0)
                {
                    return null;
                }
                values[part.Substring(0, tokenIndex).Trim()] = part.Substring(tokenIndex + keyValToken.Length).Trim();
            }
            if (values.Count == 0)
            {
                return null;
            }
            return values;
        }

        /// <summary>
        /// True for four numbers 0-255 joined by dots.
        /// </summary>
        public static bool ParseIPAddr(string ipAddr)
        {
            if (string.IsNullOrEmpty(ipAddr))
            {
                return false;
            }
            string[] parts = ipAddr.Split('.');
            if (parts.Length != 4)
            {
                return false;
            }
            byte value;
            foreach (string part in parts)
            {
                if (!byte.TryParse(part, NumberStyles.None, CultureInfo.InvariantCulture, out value))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True for an IP address whose bits are ones followed by zeros.
        /// </summary>
        public static bool ParseSubnetMask(string subnetMask)
        {
            if (!ParseIPAddr(subnetMask))
            {
                return false;
            }
            uint bits = 0;
            foreach (string part in subnetMask.Split('.'))
            {
                bits = (bits << 8) | byte.Parse(part, NumberStyles.None, CultureInfo.InvariantCulture);
            }
            uint hostBits = ~bits;
            return (hostBits & (hostBits + 1)) == 0;
        }

        /// <summary>
        /// True for six two-digit hex groups joined by ':' or '-'.
        /// </summary>
        public static bool ParseMacAddr(string macAddr)
        {
            if (string.IsNullOrEmpty(macAddr))
            {
                return false;
            }
            return Regex.IsMatch(macAddr, "^[0-9A-Fa-f]{2}([:-][0-9A-Fa-f]{2}){5}$");
        }
    }
}
