using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.X509;
using System;

namespace DataModel
{
    /// <summary>
    /// TAC (time attribute certificate) iz User unsigned attributes-a timestamp tokena i njegovi TimingAttributes
    /// </summary>
    public partial class TimeStampResponseUserFriendly
    {
        // Atributi TAC-a po uzoru na ANSI X9.95 (luk 1.3.133.16.840.9.95); podlukovi nisu ovde potvrdjeni:
        // TimingMetrics ::= SEQUENCE { ntpTime GeneralizedTime, offset INTEGER, delay INTEGER,
        //                              expiration GeneralizedTime, leapEvent SEQUENCE { leapTime GeneralizedTime, action INTEGER } OPTIONAL }
        // TimingPolicy ::= SEQUENCE { policyRefs SEQUENCE OF OBJECT IDENTIFIER,
        //                             maxOffset [0] EXPLICIT INTEGER OPTIONAL, maxDelay [1] EXPLICIT INTEGER OPTIONAL }
        public const string TimingMetricsOid = "1.3.133.16.840.9.95.1";
        public const string TimingPolicyOid = "1.3.133.16.840.9.95.2";
        // offset, delay, maxOffset i maxDelay su u mikrosekundama (nije ovde potvrdjeno); prikazuju se u sekundama
        public const decimal TimeUnitsPerSecond = 1000000m;

        /// <summary>
        /// Vraca TAC: prvi unsigned atribut potpisnika tokena cija je vrednost DER sekvenca koja se cita kao atributski sertifikat
        /// </summary>
        /// <param name="timeStampToken"></param>
        /// <returns></returns>
        public static X509V2AttributeCertificate GetDerSequenceDataFromTimeStampToken(TimeStampToken timeStampToken)
        {
            // The search goes signer by signer, then attribute by attribute, then value by value.
            // The first DER sequence that parses as an attribute certificate wins. Sequences that
            // fail to parse are skipped, and null is returned when none parses.
            foreach (SignerInformation signer in timeStampToken.ToCmsSignedData().GetSignerInfos().GetSigners())
            {
                Asn1Set unsignedAttributes = signer.ToSignerInfo().UnauthenticatedAttributes;
                // A signer without unsigned attributes is skipped rather than treated as an error.
                if (unsignedAttributes == null)
                    continue;
                foreach (Asn1Encodable attribute in unsignedAttributes)
                {
                    foreach (Asn1Encodable value in Org.BouncyCastle.Asn1.Cms.Attribute.GetInstance(attribute).AttrValues)
                    {
                        if (value is Asn1Sequence)
                        {
                            try
                            {
                                return new X509V2AttributeCertificate(value.GetEncoded());
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Metoda koja popunjava TimingAttributes
        /// </summary>
        /// <param name="timeStampResponse"></param>
        /// <returns></returns>
        private TimingAttributes PopulateTimingAttributes(TimeStampResponse timeStampResponse)
        {
            return PopulateTimingAttributes(timeStampResponse.TimeStampToken);
        }

        /// <summary>
        /// Metoda koja popunjava TimingAttributes iz atributa TAC-a
        /// </summary>
        /// <param name="timeStampToken"></param>
        /// <returns></returns>
        private TimingAttributes PopulateTimingAttributes(TimeStampToken timeStampToken)
        {
            X509V2AttributeCertificate tac = GetDerSequenceDataFromTimeStampToken(timeStampToken);
            // When there is no TAC the result is null, not an empty TimingAttributes.
            if (tac == null)
                return null;

            TimingAttributes timingAttributes = new TimingAttributes();
            X509Attribute[] metrics = tac.GetAttributes(TimingMetricsOid);
            if (metrics != null && metrics.Length > 0)
            {
                // Indexes follow the TimingMetrics layout above. The first four elements are
                // required; a missing or wrongly typed one throws out of this method.
                Asn1Sequence timingMetrics = Asn1Sequence.GetInstance(metrics[0].GetValues()[0]);
                timingAttributes.TSACertificationTime = DerGeneralizedTime.GetInstance(timingMetrics[0]).ToDateTime();
                timingAttributes.LowerClockOffset = ToSeconds(timingMetrics[1]);
                timingAttributes.PathPropagationDelay = ToSeconds(timingMetrics[2]);
                timingAttributes.TSACertificationExpiration = DerGeneralizedTime.GetInstance(timingMetrics[3]).ToDateTime();
                // "N/A" means leapEvent is absent. Otherwise the text is the leap time in "u"
                // format followed by the action integer in parentheses.
                timingAttributes.LeapSecondEvent = "N/A";
                if (timingMetrics.Count > 4)
                {
                    Asn1Sequence leapEvent = Asn1Sequence.GetInstance(timingMetrics[4]);
                    timingAttributes.LeapSecondEvent = string.Format("{0:u} ({1})", DerGeneralizedTime.GetInstance(leapEvent[0]).ToDateTime(), DerInteger.GetInstance(leapEvent[1]).Value);
                }
            }

            X509Attribute[] policy = tac.GetAttributes(TimingPolicyOid);
            if (policy != null && policy.Length > 0)
            {
                Asn1Sequence timingPolicy = Asn1Sequence.GetInstance(policy[0].GetValues()[0]);
                // Only the first OID of policyRefs is kept.
                timingAttributes.TACPolicyOID = DerObjectIdentifier.GetInstance(Asn1Sequence.GetInstance(timingPolicy[0])[0]).Id;
                for (int i = 1; i < timingPolicy.Count; i++)
                {
                    // Tag 0 is maxOffset; every other tag is treated as maxDelay.
                    Asn1TaggedObject tagged = Asn1TaggedObject.GetInstance(timingPolicy[i]);
                    if (tagged.TagNo == 0)
                        timingAttributes.MaximumOffset = ToSeconds(tagged.GetObject());
                    else
                        timingAttributes.MaximumDelay = ToSeconds(tagged.GetObject());
                }
            }

            return timingAttributes;
        }

        private static decimal ToSeconds(Asn1Encodable value)
        {
            // Example: 1500 gives 0.0015 and 250000 gives 0.25.
            return DerInteger.GetInstance(value).Value.LongValue / TimeUnitsPerSecond;
        }
    }
}
