/*
 * Builds a display-ready summary of an RFC 3161 time-stamp, either from a full response or from a
 * bare token. Each overload of CreateUserFrindlyTimeStampResponse first fills the status fields
 * and copies the TSTInfo values into a new TimeStampTokenObject. It then calls
 * PopulateTimingAttributes and PopulateTacInfoData, derives a combined signature algorithm name
 * from the TSA signer's digest and key OIDs, and reads the TSTInfo version. PopulateTacInfoData
 * also stores the encoded attribute certificate in TacInfoBytes, which GetTACInfoBytes returns, so
 * that getter holds data only after a create call has found such a certificate. Several values are
 * read from non-public BouncyCastle fields through reflection.
 */
using Algorithms;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Asn1.Tsp;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.X509;
using System;

namespace DataModel
{
    /// <summary>
    /// Klasa koja predstavlja User Friendly namenske objekte na ovom drugom klijentu
    /// osnovna ideja je da se na original napravi user friendly dto
    /// </summary>
    public partial class TimeStampResponseUserFriendly
    {
        /// <summary>
        /// PKIStatus integer copied from the response; -1 when the object is built from a bare
        /// token.
        /// </summary>
        public int ResponseStatus { get; set; }
        public string ResponseStatusString { get; set; }
        /// <summary>
        /// Integer value of the failure-info bits; -1 when the response carries none or the object
        /// is built from a bare token.
        /// </summary>
        public int ResponseFailureInformation { get; set; }
        public TimeStampTokenObject TimeStampTokenInfo { get; set; }
        public TimingAttributes TimingAttributesInfo { get; set; }
        public TacInfo TacInfoData { get; set; }
        /// <summary>
        /// DER encoding of the attribute certificate found in the token. It is assigned only when a
        /// certificate is found and otherwise keeps its previous value, which is null on a new
        /// instance.
        /// </summary>
        public byte[] TacInfoBytes { get; set; }

        /// <summary>
        /// TSP response sa statusom i timestamp tokenom
        /// </summary>
        /// <param name="timeStampResponse"></param>
        public void CreateUserFrindlyTimeStampResponse(Org.BouncyCastle.Tsp.TimeStampResponse timeStampResponse)
        {
            this.ResponseStatus = timeStampResponse.Status;
            // -1 stands for no failure information, because GetFailInfo returns null on a response
            // that has none.
            this.ResponseFailureInformation = timeStampResponse.GetFailInfo() != null ? timeStampResponse.GetFailInfo().IntValue : -1;
            this.ResponseStatusString = timeStampResponse.GetStatusString();

            // All of the following needs a token. A response without one, such as a rejection,
            // leaves TimeStampTokenInfo, TimingAttributesInfo and TacInfoData null.
            if (timeStampResponse.TimeStampToken != null)
            {
                this.TimeStampTokenInfo = new TimeStampTokenObject();
                // Each accuracy part is -1 when the Accuracy block or that part is missing, so a
                // token stating only one second of accuracy gives 1, -1 and -1 for seconds, millis
                // and micros.
                this.TimeStampTokenInfo.AccurencySeconds = (timeStampResponse.TimeStampToken.TimeStampInfo.Accuracy != null && timeStampResponse.TimeStampToken.TimeStampInfo.Accuracy.Seconds != null ? timeStampResponse.TimeStampToken.TimeStampInfo.Accuracy.Seconds.Value.IntValue : -1);
                this.TimeStampTokenInfo.AccurencyMillis = (timeStampResponse.TimeStampToken.TimeStampInfo.Accuracy != null && timeStampResponse.TimeStampToken.TimeStampInfo.Accuracy.Millis != null ? timeStampResponse.TimeStampToken.TimeStampInfo.Accuracy.Millis.Value.IntValue : -1);
                this.TimeStampTokenInfo.AccurencyMicros = (timeStampResponse.TimeStampToken.TimeStampInfo.Accuracy != null && timeStampResponse.TimeStampToken.TimeStampInfo.Accuracy.Micros != null ? timeStampResponse.TimeStampToken.TimeStampInfo.Accuracy.Micros.Value.IntValue : -1);
                this.TimeStampTokenInfo.GenerationTime = timeStampResponse.TimeStampToken.TimeStampInfo.GenTime;
                // A fixed literal is stored; the token's extensions are not read.
                this.TimeStampTokenInfo.Extensions = "Extensions Videti kako";
                System.Security.Cryptography.Oid accOid = new System.Security.Cryptography.Oid(timeStampResponse.TimeStampToken.TimeStampInfo.MessageImprintAlgOid);
                // When .NET has no friendly name for the imprint hash OID, the name is taken from
                // NonStandardOidCollection instead.
                this.TimeStampTokenInfo.MessageImprintHashAlgoritm = string.IsNullOrEmpty(accOid.FriendlyName) ? NonStandardOidCollection.GetNonStandardOidFriendlyName(accOid.Value) : accOid.FriendlyName;
                this.TimeStampTokenInfo.MessageImprintHashValue = BitConverter.ToString(timeStampResponse.TimeStampToken.TimeStampInfo.GetMessageImprintDigest()).Replace("-", ":");
                // The raw digest bytes are kept next to the colon-hex text. Only this overload
                // sets them.
                this.TimeStampTokenInfo.MessageImprintHashValueByte = timeStampResponse.TimeStampToken.TimeStampInfo.GetMessageImprintDigest();
                // 0 when the token carries no nonce.
                this.TimeStampTokenInfo.Nonce = timeStampResponse.TimeStampToken.TimeStampInfo.Nonce != null ? timeStampResponse.TimeStampToken.TimeStampInfo.Nonce.LongValue : 0;
                this.TimeStampTokenInfo.Ordering = timeStampResponse.TimeStampToken.TimeStampInfo.IsOrdered;
                // "N/A" when the optional TSA name is missing from the token.
                this.TimeStampTokenInfo.TSACertificateSubjectName = timeStampResponse.TimeStampToken.TimeStampInfo.Tsa != null ? timeStampResponse.TimeStampToken.TimeStampInfo.Tsa.Name.ToString() : "N/A";
                this.TimeStampTokenInfo.TSAPolicyOID = timeStampResponse.TimeStampToken.TimeStampInfo.Policy;
                // The serial number is shown in its decimal ToString form, not in colon hex.
                this.TimeStampTokenInfo.TSASerialNumber = timeStampResponse.TimeStampToken.TimeStampInfo.SerialNumber.ToString();
               
                // These helpers run before the signer lookup, so their results are already stored
                // even if the reflection below throws.
                this.TimingAttributesInfo = PopulateTimingAttributes(timeStampResponse);
                this.TacInfoData = PopulateTacInfoData(timeStampResponse);

                // The TSA signer information is read from the token's non-public tsaSignerInfo
                // field by reflection. If that field is missing or has another type, this line
                // throws and the rest of the method does not run.
                SignerInformation tsaSignerInf = (SignerInformation)timeStampResponse.TimeStampToken.GetType().GetField("tsaSignerInfo", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(timeStampResponse.TimeStampToken);
                // The name is built in two steps: the digest name is added first, and the key
                // algorithm name is then either appended to it or put in its place.
                string timeStampTokenSignatureAlgorithm = "";

                // Uses the digest friendly name, falling back to NonStandardOidCollection when
                // .NET has none; for example "sha256".
                if (!string.IsNullOrEmpty(tsaSignerInf.DigestAlgOid))
                {
                    System.Security.Cryptography.Oid digestOid = new System.Security.Cryptography.Oid(tsaSignerInf.DigestAlgOid);

                    if (!string.IsNullOrEmpty(digestOid.FriendlyName))
                    {
                        timeStampTokenSignatureAlgorithm += digestOid.FriendlyName;
                    }
                    else
                    {
                        timeStampTokenSignatureAlgorithm += NonStandardOidCollection.GetNonStandardOidFriendlyName(tsaSignerInf.DigestAlgOid);
                    }
                }

                if (!string.IsNullOrEmpty(tsaSignerInf.EncryptionAlgOid))
                    {
                    System.Security.Cryptography.Oid keyOid = new System.Security.Cryptography.Oid(tsaSignerInf.EncryptionAlgOid);

                    // A key OID without a friendly name replaces the whole string with its dotted
                    // value, so the digest part is dropped.
                    if (string.IsNullOrEmpty(keyOid.FriendlyName))
                    {
                        timeStampTokenSignatureAlgorithm = keyOid.Value;
                    }
                    else if (keyOid.FriendlyName.EndsWith("RSA"))
                    {


                        //With(digest + /) because RSA is first in list in openssl, we need to query here so we get correct results
                        if (keyOid.FriendlyName == "RSA")
                        {
                            // A bare "RSA" is appended, so digest "sha256" plus key "RSA" gives
                            // "sha256RSA".
                            timeStampTokenSignatureAlgorithm += keyOid.FriendlyName;
                        }
                        else
                        {
                            // A longer name ending in RSA, such as "sha256RSA", already names the
                            // complete algorithm and replaces the digest part.
                            timeStampTokenSignatureAlgorithm = keyOid.FriendlyName;
                        }
                    }
                    else
                    {
                        //all other key types
                        if (keyOid.FriendlyName.StartsWith("sh"))
                        {
                            // Names starting with "sh", such as "sha256ECDSA", are treated as
                            // complete algorithm names and replace the digest part.
                            timeStampTokenSignatureAlgorithm = keyOid.FriendlyName;
                        }
                        else
                        {
                            // Any other key name is appended directly after the digest name, with
                            // no separator between them.
                            timeStampTokenSignatureAlgorithm += keyOid.FriendlyName;
                        }
                    }
                }

                this.TimeStampTokenInfo.TSTSignatureAlgoritm = timeStampTokenSignatureAlgorithm;

                if (timeStampResponse.TimeStampToken.TimeStampInfo != null && timeStampResponse.TimeStampToken.TimeStampInfo.TstInfo != null)
                {
                    TstInfo tstInfo = timeStampResponse.TimeStampToken.TimeStampInfo.TstInfo;
                    //Verzija unutar tstInfo odgovara verziji tsa (prva).
                    DerInteger version = (DerInteger)tstInfo.GetType().GetField("version", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(tstInfo);
                    // The version comes from TstInfo's non-public version field, read by
                    // reflection as a DerInteger.
                    this.TimeStampTokenInfo.Version = version.Value.IntValue;
                }
            }
        }

        /// <summary>
        /// TSP response koji sadrzi samo timestamp
        /// </summary>
        /// <param name="timeStampToken"></param>
        public void CreateUserFrindlyTimeStampResponse(Org.BouncyCastle.Tsp.TimeStampToken timeStampToken)
        {
            // A bare token carries no PKI status, so both status values are -1 and the status
            // string is "N/A".
            this.ResponseStatus = -1;
            this.ResponseFailureInformation = -1;
            this.ResponseStatusString = "N/A";
            
            // A null token leaves every token-derived property unset.
            if (timeStampToken != null)
            {
                this.TimeStampTokenInfo = new TimeStampTokenObject();
                this.TimeStampTokenInfo.AccurencySeconds = (timeStampToken.TimeStampInfo.Accuracy != null && timeStampToken.TimeStampInfo.Accuracy.Seconds != null ? timeStampToken.TimeStampInfo.Accuracy.Seconds.Value.IntValue : -1);
                this.TimeStampTokenInfo.AccurencyMillis = (timeStampToken.TimeStampInfo.Accuracy != null && timeStampToken.TimeStampInfo.Accuracy.Millis != null ? timeStampToken.TimeStampInfo.Accuracy.Millis.Value.IntValue : -1);
                this.TimeStampTokenInfo.AccurencyMicros = (timeStampToken.TimeStampInfo.Accuracy != null && timeStampToken.TimeStampInfo.Accuracy.Micros != null ? timeStampToken.TimeStampInfo.Accuracy.Micros.Value.IntValue : -1);
                this.TimeStampTokenInfo.GenerationTime = timeStampToken.TimeStampInfo.GenTime;
                this.TimeStampTokenInfo.Extensions = "Extensions Videti kako";
                System.Security.Cryptography.Oid accOid = new System.Security.Cryptography.Oid(timeStampToken.TimeStampInfo.MessageImprintAlgOid);
                // Unlike the response overload, an imprint hash OID without a friendly name falls
                // back to its dotted value, not to NonStandardOidCollection, and
                // MessageImprintHashValueByte is never set.
                this.TimeStampTokenInfo.MessageImprintHashAlgoritm = string.IsNullOrEmpty(accOid.FriendlyName) ? accOid.Value : accOid.FriendlyName;
                this.TimeStampTokenInfo.MessageImprintHashValue = BitConverter.ToString(timeStampToken.TimeStampInfo.GetMessageImprintDigest()).Replace("-", ":");
                this.TimeStampTokenInfo.Nonce = timeStampToken.TimeStampInfo.Nonce != null ? timeStampToken.TimeStampInfo.Nonce.LongValue : 0;
                this.TimeStampTokenInfo.Ordering = timeStampToken.TimeStampInfo.IsOrdered;
                this.TimeStampTokenInfo.TSACertificateSubjectName = timeStampToken.TimeStampInfo.Tsa != null ? timeStampToken.TimeStampInfo.Tsa.Name.ToString() : "N/A";
                this.TimeStampTokenInfo.TSAPolicyOID = timeStampToken.TimeStampInfo.Policy;
                this.TimeStampTokenInfo.TSASerialNumber = timeStampToken.TimeStampInfo.SerialNumber.ToString();

               
                // Same order as the response overload: timing and TAC data are filled before the
                // signer reflection. The algorithm-name rules below match that overload step for
                // step.
                this.TimingAttributesInfo = PopulateTimingAttributes(timeStampToken);
                this.TacInfoData = PopulateTacInfoData(timeStampToken);

                SignerInformation tsaSignerInf = (SignerInformation)timeStampToken.GetType().GetField("tsaSignerInfo", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(timeStampToken);
                string timeStampTokenSignatureAlgorithm = "";

                if (!string.IsNullOrEmpty(tsaSignerInf.DigestAlgOid))
                {
                    System.Security.Cryptography.Oid digestOid = new System.Security.Cryptography.Oid(tsaSignerInf.DigestAlgOid);

                    if (!string.IsNullOrEmpty(digestOid.FriendlyName))
                    {
                        timeStampTokenSignatureAlgorithm += digestOid.FriendlyName;
                    }
                    else
                    {
                        timeStampTokenSignatureAlgorithm += NonStandardOidCollection.GetNonStandardOidFriendlyName(tsaSignerInf.DigestAlgOid);
                    }
                }

                if (!string.IsNullOrEmpty(tsaSignerInf.EncryptionAlgOid))
                {
                    System.Security.Cryptography.Oid keyOid = new System.Security.Cryptography.Oid(tsaSignerInf.EncryptionAlgOid);

                    if (string.IsNullOrEmpty(keyOid.FriendlyName))
                    {
                        timeStampTokenSignatureAlgorithm = keyOid.Value;
                    }
                    else if (keyOid.FriendlyName.EndsWith("RSA"))
                    {


                        //With(digest + /) because RSA is first in list in openssl, we need to query here so we get correct results
                        if (keyOid.FriendlyName == "RSA")
                        {
                            timeStampTokenSignatureAlgorithm += keyOid.FriendlyName;
                        }
                        else
                        {
                            timeStampTokenSignatureAlgorithm = keyOid.FriendlyName;
                        }
                    }
                    else
                    {
                        //all other key types
                        if (keyOid.FriendlyName.StartsWith("sh"))
                        {
                            timeStampTokenSignatureAlgorithm = keyOid.FriendlyName;
                        }
                        else
                        {
                            timeStampTokenSignatureAlgorithm += keyOid.FriendlyName;
                        }
                    }
                }

                this.TimeStampTokenInfo.TSTSignatureAlgoritm = timeStampTokenSignatureAlgorithm;


                if (timeStampToken.TimeStampInfo != null && timeStampToken.TimeStampInfo.TstInfo != null)
                {
                    TstInfo tstInfo = timeStampToken.TimeStampInfo.TstInfo;
                    //Verzija unutar tstInfo odgovara verziji tsa (prva).
                    DerInteger version = (DerInteger)tstInfo.GetType().GetField("version", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(tstInfo);
                    this.TimeStampTokenInfo.Version = version.Value.IntValue;
                }
            }
        }

        /// <summary>
        /// Metoda koja treba da vrati bytes[] sa podacima TAC tokena iz TimeStampToken-a
        /// </summary>
        /// <returns></returns>
        public byte[] GetTACInfoBytes()
        {
            // Returns whatever PopulateTacInfoData last stored; null when no create call on this
            // instance has found an attribute certificate.
            return this.TacInfoBytes;
        }

        /// <summary>
        /// Metoda koja popunjava TAC info
        /// </summary>
        /// <param name="timeStampResponse"></param>
        /// <returns></returns>
        private TacInfo PopulateTacInfoData(Org.BouncyCastle.Tsp.TimeStampResponse timeStampResponse)
        {
            // Returns null, not an empty TacInfo, when the token holds no attribute certificate;
            // TacInfo.Populate behaves differently and never returns null.
            TacInfo tacInfo = null;
            // This is called only inside the create method's token check, so the token passed here
            // is not null.
            X509V2AttributeCertificate x509V2AttributeCertificate = TimeStampResponseUserFriendly.GetDerSequenceDataFromTimeStampToken(timeStampResponse.TimeStampToken);
            if (x509V2AttributeCertificate != null)
            {
                // As a side effect, the encoding is stored on this instance before the fields are
                // copied.
                this.TacInfoBytes = x509V2AttributeCertificate.GetEncoded();
                tacInfo = new TacInfo();
                // Copies the same fields as TacInfo.Populate: the first holder entity name (empty
                // when there are none), the first issuer principal, and the colon-hex digest,
                // serial number and signature.
                tacInfo.Holder = x509V2AttributeCertificate.Holder.GetEntityNames() != null ? x509V2AttributeCertificate.Holder.GetEntityNames()[0].ToString() : string.Empty;
                tacInfo.HolderThumbprint = ByteArrayToHex(x509V2AttributeCertificate.Holder.GetObjectDigest() ?? new byte[0]);
                tacInfo.Version = x509V2AttributeCertificate.Version;
                tacInfo.ValidFrom = x509V2AttributeCertificate.NotBefore;
                tacInfo.ValidTo = x509V2AttributeCertificate.NotAfter;
                tacInfo.Issuer = x509V2AttributeCertificate.Issuer.GetPrincipals()[0].ToString();
                tacInfo.SerialNumber = ByteArrayToHex(x509V2AttributeCertificate.SerialNumber.ToByteArray());
                tacInfo.Signature = ByteArrayToHex(x509V2AttributeCertificate.GetSignature());

                try
                {
                    // Reads the signature algorithm OID through the certificate's non-public cert
                    // field; any failure leaves SignatureAlgoritam null without losing the fields
                    // set above.
                    Org.BouncyCastle.Asn1.X509.AttributeCertificate x509Obj = (Org.BouncyCastle.Asn1.X509.AttributeCertificate)x509V2AttributeCertificate.GetType().GetField("cert", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(x509V2AttributeCertificate);
                    System.Security.Cryptography.Oid oid = new System.Security.Cryptography.Oid(x509Obj.SignatureAlgorithm.ObjectID.ToString());
                    tacInfo.SignatureAlgoritam = string.IsNullOrEmpty(oid.FriendlyName) ? oid.Value : oid.FriendlyName;

                }
                catch
                {
                }
            }

            return tacInfo;
        }

        /// <summary>
        /// Metoda koja popunjava TAC info
        /// </summary>
        /// <param name="timeStampToken"></param>
        /// <returns></returns>
        private TacInfo PopulateTacInfoData(Org.BouncyCastle.Tsp.TimeStampToken timeStampToken)
        {
            TacInfo tacInfo = null;
            // This overload for bare tokens repeats the same steps, including the assignment to
            // TacInfoBytes.
            X509V2AttributeCertificate x509V2AttributeCertificate = TimeStampResponseUserFriendly.GetDerSequenceDataFromTimeStampToken(timeStampToken);
            if (x509V2AttributeCertificate != null)
            {
                this.TacInfoBytes = x509V2AttributeCertificate.GetEncoded();
                tacInfo = new TacInfo();
                tacInfo.Holder = x509V2AttributeCertificate.Holder.GetEntityNames() != null ? x509V2AttributeCertificate.Holder.GetEntityNames()[0].ToString() : string.Empty;
                tacInfo.HolderThumbprint = ByteArrayToHex(x509V2AttributeCertificate.Holder.GetObjectDigest() ?? new byte[0]);
                tacInfo.Version = x509V2AttributeCertificate.Version;
                tacInfo.ValidFrom = x509V2AttributeCertificate.NotBefore;
                tacInfo.ValidTo = x509V2AttributeCertificate.NotAfter;
                tacInfo.Issuer = x509V2AttributeCertificate.Issuer.GetPrincipals()[0].ToString();
                tacInfo.SerialNumber = ByteArrayToHex(x509V2AttributeCertificate.SerialNumber.ToByteArray());
                tacInfo.Signature = ByteArrayToHex(x509V2AttributeCertificate.GetSignature());

                try
                {
                    Org.BouncyCastle.Asn1.X509.AttributeCertificate x509Obj = (Org.BouncyCastle.Asn1.X509.AttributeCertificate)x509V2AttributeCertificate.GetType().GetField("cert", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(x509V2AttributeCertificate);
                    System.Security.Cryptography.Oid oid = new System.Security.Cryptography.Oid(x509Obj.SignatureAlgorithm.ObjectID.ToString());
                    tacInfo.SignatureAlgoritam = string.IsNullOrEmpty(oid.FriendlyName) ? oid.Value : oid.FriendlyName;

                }
                catch
                {
                }
            }

            return tacInfo;
        }


        /// <summary>
        /// Metoda koja konvertuje niz bajtova u hex vrednosti prikladne za ispis
        /// </summary>
        /// <param name="ba"></param>
        /// <returns></returns>
        public static string ByteArrayToHex(byte[] ba)
        {
            // For example, {0x01, 0x2A} becomes "01-2A" and then "01:2A".
            String hex = BitConverter.ToString(ba);
            return hex.Replace("-", ":");
        }

    }
}
