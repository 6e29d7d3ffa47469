using System;

namespace DataModel
{
    /// <summary>
    /// Pomocna klasa za ispisivanje informacija o TimingAttributes-u koje se nalaze u User unsigned attributes-ima u timestamp tokenu
    /// </summary>
    public class TimingAttributes
    {
        public DateTime TSACertificationTime { get; set; }
        public DateTime TSACertificationExpiration { get; set; }
        /// <summary>
        /// Offsets and delays use decimal, so fractional values keep their exact base-10 digits.
        /// </summary>
        public decimal LowerClockOffset { get; set; }
        public decimal PathPropagationDelay { get; set; }
        public string LeapSecondEvent { get; set; }
        public string TACPolicyOID { get; set; }
        public decimal MaximumOffset { get; set; }
        public decimal MaximumDelay { get; set; }        

    }
}
