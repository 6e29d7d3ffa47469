/*
 * Flattens a BouncyCastle version-2 attribute certificate into plain display values. Populate
 * copies the holder, issuer, validity window and version, formats the serial number, signature and
 * holder digest as colon-separated hex through ByteArrayToHex, and then tries to resolve a
 * readable signature algorithm name. HolderCustom shows the stored holder name with its
 * comma-separated parts in reverse order.
 */
using Org.BouncyCastle.X509;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DataModel
{
    /// <summary>
    /// Pomocna klasa za ispisivanje informacija o TAC-u
    /// </summary>
    public class TacInfo
    {
        public int Version { get; set; }
        public string Holder { get; set; }
        /// <summary>
        /// Colon hex of the holder's object digest; an empty array is substituted when the holder
        /// has none, so ByteArrayToHex never receives null here.
        /// </summary>
        public string HolderThumbprint { get; set; }
        public string Issuer { get; set; }
        public string SerialNumber { get; set; }
        public DateTime ValidFrom { get; set; }
        public DateTime ValidTo { get; set; }
        public string Signature { get; set; }
        public string SignatureAlgoritam { get; set; }
        public string HolderCustom
        {
            get
            {
                // Empty when Holder is null or empty. Otherwise the name is split on every comma
                // and rejoined in reverse order, so "CN=A,O=B,C=RS" becomes "C=RS,O=B,CN=A", and
                // the comma left at the end by the loop is trimmed.
                string custom = "";
                if (!string.IsNullOrEmpty(this.Holder))
                {
                    string[] parts = this.Holder.Split(',');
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
                }

                return custom;
            }
        }

        /// <summary>
        /// Popunjavanje TAC izdvojenim informacija iz objekta
        /// </summary>
        /// <param name="x509V2AttributeCertificate"></param>
        /// <returns></returns>
        public static TacInfo Populate(X509V2AttributeCertificate x509V2AttributeCertificate)
        {
            // A null certificate gives a TacInfo with every field at its default, not a null
            // result.
            TacInfo tac = new TacInfo();
            if (x509V2AttributeCertificate != null)
            {
                // Keeps only the first holder entity name, or empty text when there are none; the
                // issuer below likewise uses only its first principal.
                tac.Holder = x509V2AttributeCertificate.Holder.GetEntityNames() != null ? x509V2AttributeCertificate.Holder.GetEntityNames()[0].ToString() : string.Empty;
                tac.HolderThumbprint = ByteArrayToHex(x509V2AttributeCertificate.Holder.GetObjectDigest() ?? new byte[0]);
                tac.Version = x509V2AttributeCertificate.Version;
                tac.ValidFrom = x509V2AttributeCertificate.NotBefore;
                tac.ValidTo = x509V2AttributeCertificate.NotAfter;
                tac.Issuer = x509V2AttributeCertificate.Issuer.GetPrincipals()[0].ToString();
                tac.SerialNumber = ByteArrayToHex(x509V2AttributeCertificate.SerialNumber.ToByteArray());
                tac.Signature = ByteArrayToHex(x509V2AttributeCertificate.GetSignature());

                try
                {
                    // Reads the algorithm OID from the certificate's non-public cert field by
                    // reflection; if the field, the cast or the OID lookup fails,
                    // SignatureAlgoritam stays null while the fields set above are kept.
                    Org.BouncyCastle.Asn1.X509.AttributeCertificate x509Obj = (Org.BouncyCastle.Asn1.X509.AttributeCertificate)x509V2AttributeCertificate.GetType().GetField("cert", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(x509V2AttributeCertificate);
                    System.Security.Cryptography.Oid oid = new System.Security.Cryptography.Oid(x509Obj.SignatureAlgorithm.ObjectID.ToString());
                    tac.SignatureAlgoritam = string.IsNullOrEmpty(oid.FriendlyName) ? oid.Value : oid.FriendlyName;

                }
                catch
                {
                }
            }

            return tac;
        }

        /// <summary>
        /// Metoda koja konvertuje niz bajtova u heksadecimalni string u formi 2 cifre odvojene :
        /// </summary>
        /// <param name="ba"></param>
        /// <returns></returns>
        public static string ByteArrayToHex(byte[] ba)
        {
            // Dash-separated uppercase pairs become colon-separated, so {0x0A, 0xFF} gives "0A-FF"
            // and then "0A:FF".
            string hex = BitConverter.ToString(ba);
            return hex.Replace("-", ":");
        }
    }
}
