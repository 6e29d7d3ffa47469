/*
 * Holds the display values for one time-stamp token. These are a RedBr number, the serial number
 * as decimal and as hex text, and the generation time. All are settable with no validation.
 */
namespace TsaClientApplication
{
    public class TimeStampTokenDataInfo
    {
        int redBr;
        public int RedBr
        {
            get { return redBr; }
            set { redBr = value; }
        }

        string serialNumberDecimal;
        public string SerialNumberDecimal 
        {
            get { return serialNumberDecimal; }
            set { serialNumberDecimal = value; }
        }

        string serialNumberHEX;
        public string SerialNumberHEX 
        {
            get { return serialNumberHEX; }
            set { serialNumberHEX = value; }
        }

        /// <summary>
        /// The time is held as a string, so sorting or comparing by it compares text, not time
        /// values.
        /// </summary>
        string generatedTime;
        public string GeneratedTime 
        {
            get { return generatedTime; }
            set { generatedTime = value; }
        }
    }
}
