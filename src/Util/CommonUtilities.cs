using System;

using Org.BouncyCastle.Asn1.Cmp;
using Org.BouncyCastle.Utilities.Encoders;

namespace Util
{
	/**
	* A collection of Common static methods used by TimeStamp
	* protocol DER / BER aplication.
	*/
    public static class CommonUtilities
    {
        /// <summary>
        /// Used for presenting byte arrays in HEX string 
        /// </summary>
        /// <param name="ba"></param>
        /// <returns></returns>
        public static string ByteArrayToHex(byte[] ba)
        {
            // BitConverter yields "0A-1B" for {0x0A, 0x1B}, which becomes "0A:1B".
            string hex = BitConverter.ToString(ba);
            return hex.Replace("-", ":");
        }

        /// <summary>
        /// Used for tranfering PkiSatus enum from Timestamp response
        /// in an apropriate user friendly string
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public static string TimeStampTokenStatusString(string status)
        {
            if (string.IsNullOrEmpty(status))
            {
                return "N/A";
            }

            // "-1" stands for "no status" and is shown the same as an empty value.
            if (status == "-1")
            {
                return "N/A";
            }

            // int.Parse throws on non-numeric text. A number with no PkiStatus member gets a null
            // name, so "7" becomes " (7)".
            string strStatus = Enum.GetName(typeof(PkiStatus), int.Parse(status));

            return string.Format("{0} ({1})", strStatus, status);
        }

        /// <summary>
        /// Used for tranfering PkiFailureInfo enum from Timestamp response
        /// in an apropriate user friendly string
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public static string TimeStampTokenFailureStatusInfo(string status)
        {
            string retVal = "";

            // Null or empty input gives an empty string, while unknown codes give "N/A". The tests
            // expect both.
            if (string.IsNullOrEmpty(status))
                return retVal;

            // Keys are the decimal values of single PkiFailureInfo flags. The number in brackets
            // is the bit position in the failure-info BIT STRING, e.g. bit 0 is 0x80 = 128.
            // Combined flags fall to "N/A".
            switch (status)
            {
                case "128":
                    retVal = "badAlg (0)";
                    break;
                case "32":
                    retVal = "badRequest (2)";
                    break;
                case "4":
                    retVal = "badDataFormat (5)";
                    break;
                case "512":
                    retVal = "timeNotAvailable (14)";
                    break;
                case "256":
                    retVal = "unacceptedPolicy (15)";
                    break;
                case "8388608":
                    retVal = "unacceptedExtension (16)";
                    break;
                case "4194304":
                    retVal = "addInfoNotAvailable (17)";
                    break;
                case "1073741824":
                    retVal = "systemFailure (25)";
                    break;
                default:
                    retVal = "N/A";
                    break;
            }

            return retVal;
        }

    }
}
