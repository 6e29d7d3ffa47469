/*
 * Holds the display values of one time-stamp token, as filled in by TimeStampResponseUserFriendly,
 * plus a getter that shows the TSA subject name with its comma-separated parts reversed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DataModel
{
    /// <summary>
    /// Pomocna klasa za ispisivanje informacija o TimeStampTokenu
    /// </summary>
    public class TimeStampTokenObject
    {
        public int Version { get; set; }
        public string MessageImprintHashAlgoritm { get; set; }
        public string MessageImprintHashValue { get; set; }
        public byte[] MessageImprintHashValueByte { get; set; }
        public string TSAPolicyOID { get; set; }
        public string TSASerialNumber { get; set; }        
        public DateTime GenerationTime { get; set; }
        /// <summary>
        /// The fillers store -1 for a missing accuracy part, so null does not appear in practice.
        /// </summary>
        public int? AccurencySeconds { get; set; }
        public int? AccurencyMillis { get; set; }
        public int? AccurencyMicros { get; set; }
        public bool Ordering { get; set; }
        /// <summary>
        /// 0 when the token had no nonce.
        /// </summary>
        public Int64 Nonce { get; set; }
        public string TSACertificateSubjectName { get; set; }
        public string Extensions { get; set; }
        public string TSTSignatureAlgoritm { get; set; }   
        public string TSACertificateSubjectNameCustom
        {
            get 
            {
                string custom = "";
                // Requires TSACertificateSubjectName to be set; the fillers set it to the TSA name
                // or to "N/A". The reversal works as in TacInfo.HolderCustom, so "CN=TSA,C=RS"
                // becomes "C=RS,CN=TSA".
                string[] parts = this.TSACertificateSubjectName.Split(',');
                List<string> stringParts = new List<string>();
                if (parts.Length > 0)
                {
                    stringParts = parts.Reverse().ToList();
                    foreach (string str in stringParts)
                    {
                        custom += str + ",";
                    }

                    custom = custom.TrimEnd(',');
                }
                else
                {
                    custom = "N/A";
                }

                return custom;
            }            
        }
    }
}
