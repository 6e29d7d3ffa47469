/*
 * Holds one time-stamp token's display data: an integer RedBr, the serial number as decimal and
 * hexadecimal strings, and the generated time.
 */
namespace DataModel
{
    public class TimeStampTokenDataInfo
    {
        private int redBr;

        public int RedBr
        {
            get { return redBr; }
            set { redBr = value; }
        }
        private string serialNumberDecimal;

        public string SerialNumberDecimal
        {
            get { return serialNumberDecimal; }
            set { serialNumberDecimal = value; }
        }
        private string serialNumberHEX;

        public string SerialNumberHEX
        {
            get { return serialNumberHEX; }
            set { serialNumberHEX = value; }
        }

        /// <summary>
        /// The time is kept as preformatted text, so any sorting or comparing of it works on
        /// strings rather than time values.
        /// </summary>
        private string generatedTime;

        public string GeneratedTime
        {
            get { return generatedTime; }
            set { generatedTime = value; }
        }
    }
}
