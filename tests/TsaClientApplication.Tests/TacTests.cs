/*
 * Builds time-stamp responses with BouncyCastle whose token can carry a TAC attribute certificate
 * holding timing attributes, then checks that TimeStampResponseUserFriendly reads the same values
 * back. Each value is read both from the whole response and from the token alone. Response is also
 * used by the form and wrapper tests as a ready granted response. New RSA keys are generated on
 * every call, so no test depends on keys made by another.
 */
using System;
using System.Linq;
using System.Reflection;
using DataModel;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Nist;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.X509.Store;
using Xunit;
using CmsAttribute = Org.BouncyCastle.Asn1.Cms.Attribute;
using CmsAttributeTable = Org.BouncyCastle.Asn1.Cms.AttributeTable;

namespace TsaClientApplication.Tests
{
    public class TacTests
    {
        /// <summary>
        /// Fixed UTC instants let parsed times be compared exactly; Expiration serves as the TAC's
        /// notAfter, the certification expiration and the leap-second time.
        /// </summary>
        static readonly DateTime NtpTime = new DateTime(2026, 12, 1, 10, 0, 0, DateTimeKind.Utc);
        static readonly DateTime Expiration = new DateTime(2027, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        static readonly DateTime ValidFrom = new DateTime(2026, 11, 1, 0, 0, 0, DateTimeKind.Utc);
        /// <summary>
        /// The last byte is above 127, so the formatter must treat bytes as unsigned hex: the tests
        /// expect "01:02:03:FF".
        /// </summary>
        static readonly byte[] HolderDigest = { 1, 2, 3, 255 };

        /// <summary>A granted response whose token carries the TSA certificate and its root, and a TAC when asked
        /// (by default with a holder that has both its name and the digest of its certificate).</summary>
        internal static TimeStampResponse Response(bool withTac, AttributeCertificateHolder holder = null, AsymmetricCipherKeyPair key = null)
        {
            var rootKey = TestPki.NewKey();
            // A caller's key replaces the TSA key, which signs the token and the TAC; the root key
            // always signs both certificates.
            key = key ?? TestPki.NewKey();
            var root = TestPki.Certificate("CN=Root CA", "CN=Root CA", rootKey.Public, rootKey.Private);
            var tsa = TestPki.Certificate("CN=TSA", "CN=Root CA", key.Public, rootKey.Private, TestPki.TimeStamping);
            CmsAttributeTable unsignedAttributes = null;
            if (withTac)
            {
                var generator = new X509V2AttributeCertificateGenerator();
                // a holder with both its name and the digest of its certificate; the public constructors take one or the other
                var bothHolder = new DerSequence(new DerTaggedObject(false, 1, new GeneralNames(new GeneralName(new X509Name("CN=TSA, O=Holder")))),
                    new DerTaggedObject(false, 2, new ObjectDigestInfo(ObjectDigestInfo.PublicKeyCert, null, new AlgorithmIdentifier(NistObjectIdentifiers.IdSha256), HolderDigest)));
                // Without a caller's holder, reflection calls the non-public constructor taking an
                // Asn1Sequence; GetConstructor returns null if no such constructor exists, and
                // Invoke would then throw.
                generator.SetHolder(holder ?? (AttributeCertificateHolder)typeof(AttributeCertificateHolder).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(Asn1Sequence) }, null).Invoke(new object[] { bothHolder }));
                generator.SetIssuer(new AttributeCertificateIssuer(new X509Name("CN=TAC Issuer")));
                // Serial 77 is expected back as hex "4D".
                generator.SetSerialNumber(BigInteger.ValueOf(77));
                generator.SetNotBefore(ValidFrom);
                generator.SetNotAfter(Expiration);
                // The tests expect -1500 and 2500 to be read as millionths of a second, -0.0015
                // and 0.0025. They also expect the inner sequence to come out as its time with a
                // trailing Z and its integer in parentheses.
                generator.AddAttribute(new X509Attribute(TimeStampResponseUserFriendly.TimingMetricsOid, new DerSequence(
                    new DerGeneralizedTime(NtpTime), new DerInteger(-1500), new DerInteger(2500), new DerGeneralizedTime(Expiration),
                    new DerSequence(new DerGeneralizedTime(Expiration), new DerInteger(1)))));
                // The explicit tags 0 and 1 hold 100000 and 200000, expected as 0.1 and 0.2
                // seconds.
                generator.AddAttribute(new X509Attribute(TimeStampResponseUserFriendly.TimingPolicyOid, new DerSequence(
                    new DerSequence(new DerObjectIdentifier("1.2.3.4.5")), new DerTaggedObject(true, 0, new DerInteger(100000)), new DerTaggedObject(true, 1, new DerInteger(200000)))));
                var tac = generator.Generate(new Asn1SignatureFactory("SHA256WithRSA", key.Private));
                // The TAC is the second unsigned attribute, after an unrelated string, so a reader
                // that takes the first attribute fails. The encoding is parsed back into an
                // Asn1Object so it is embedded as DER.
                unsignedAttributes = new CmsAttributeTable(new Asn1EncodableVector(
                    new CmsAttribute(new DerObjectIdentifier("1.2.3.99"), new DerSet(new DerUtf8String("no TAC here"))),
                    new CmsAttribute(new DerObjectIdentifier("1.2.3.98"), new DerSet(Asn1Object.FromByteArray(tac.GetEncoded())))));
            }
            var tokenGenerator = new TimeStampTokenGenerator(key.Private, tsa, TspAlgorithms.Sha256, "1.2.3.4", null, unsignedAttributes);
            // Both certificates go into the token, where the chain window and the reader find
            // them.
            tokenGenerator.SetCertificates(X509StoreFactory.Create("Certificate/Collection", new X509CollectionStoreParameters(new[] { tsa, root })));
            var requestGenerator = new TimeStampRequestGenerator();
            requestGenerator.SetCertReq(true);
            // SetCertReq(true) asks for certificates, and 32 zero bytes serve as the SHA-256
            // imprint.
            var request = requestGenerator.Generate(TspAlgorithms.Sha256, new byte[32]);
            // Serial one at the current time; TspAlgorithms.Allowed accepts the SHA-256 request,
            // so the response is granted.
            var response = new TimeStampResponseGenerator(tokenGenerator, TspAlgorithms.Allowed).Generate(request, BigInteger.One, DateTime.UtcNow);
            return new TimeStampResponse(response.GetEncoded());
        }

        /// <summary>
        /// Reads one response twice: once as a response, and once as a token rebuilt from its
        /// encoding through CmsSignedData. Both ways into CreateUserFrindlyTimeStampResponse must
        /// then agree.
        /// </summary>
        static TimeStampResponseUserFriendly[] FromResponseAndToken(TimeStampResponse response)
        {
            var fromResponse = new TimeStampResponseUserFriendly();
            fromResponse.CreateUserFrindlyTimeStampResponse(response);
            var fromToken = new TimeStampResponseUserFriendly();
            fromToken.CreateUserFrindlyTimeStampResponse(new TimeStampToken(new Org.BouncyCastle.Cms.CmsSignedData(response.TimeStampToken.GetEncoded())));
            return new[] { fromResponse, fromToken };
        }

        [Fact]
        public void TacAndTimingAttributesComeOutAsPutIn()
        {
            foreach (var friendly in FromResponseAndToken(Response(true)))
            {
                var timing = friendly.TimingAttributesInfo;
                Assert.Equal(NtpTime, timing.TSACertificationTime);
                Assert.Equal(-0.0015m, timing.LowerClockOffset);
                Assert.Equal(0.0025m, timing.PathPropagationDelay);
                Assert.Equal(Expiration, timing.TSACertificationExpiration);
                Assert.Equal("2027-01-01 00:00:00Z (1)", timing.LeapSecondEvent);
                Assert.Equal("1.2.3.4.5", timing.TACPolicyOID);
                Assert.Equal(0.1m, timing.MaximumOffset);
                Assert.Equal(0.2m, timing.MaximumDelay);

                var tac = friendly.TacInfoData;
                // The holder was given as "CN=TSA, O=Holder" and is expected with its parts
                // reversed and no space.
                Assert.Equal("O=Holder,CN=TSA", tac.HolderCustom);
                Assert.Equal("01:02:03:FF", tac.HolderThumbprint);
                Assert.Equal("CN=TAC Issuer", tac.Issuer);
                Assert.Equal("4D", tac.SerialNumber);
                // Compared after ToUniversalTime, so the reader may return these validity times as
                // local time.
                Assert.Equal(ValidFrom, tac.ValidFrom.ToUniversalTime());
                Assert.Equal(Expiration, tac.ValidTo.ToUniversalTime());
                Assert.Equal("sha256RSA", tac.SignatureAlgoritam);
                // GetTACInfoBytes must return an encoding that parses back into the same attribute
                // certificate.
                Assert.Equal(77, new X509V2AttributeCertificate(friendly.GetTACInfoBytes()).SerialNumber.IntValue);
            }
        }

        [Fact]
        public void TacHolderWithoutObjectDigest()
        {
            // a holder by its name alone, and one by its certificate's issuer and serial number alone
            foreach (var holder in new[] { new AttributeCertificateHolder(new X509Name("CN=TSA, O=Holder")), new AttributeCertificateHolder(new X509Name("CN=Root CA"), BigInteger.ValueOf(5)) })
            {
                var response = Response(true, holder);
                var tacs = FromResponseAndToken(response).Select(friendly => friendly.TacInfoData).ToList();
                // A third way in: the DER sequence taken straight from the token and given to
                // TacInfo.Populate.
                tacs.Add(TacInfo.Populate(TimeStampResponseUserFriendly.GetDerSequenceDataFromTimeStampToken(response.TimeStampToken)));
                foreach (var tac in tacs)
                {
                    // An issuer-and-serial holder has no entity names and is expected as an empty
                    // string, not null; neither holder has a digest, so the thumbprint is empty
                    // too.
                    Assert.Equal(holder.GetEntityNames() != null ? "O=Holder,CN=TSA" : "", tac.HolderCustom);
                    Assert.Equal("", tac.HolderThumbprint);
                    Assert.Equal("CN=TAC Issuer", tac.Issuer);
                }
            }
        }

        [Fact]
        public void SignatureAlgorithmWithoutFriendlyNameIsShownByItsOid()
        {
            var parameters = new DsaParametersGenerator();
            // A 1024-bit DSA key with prime certainty 80; its SHA-256 signature has no friendly
            // name, so the reader falls back to the OID.
            parameters.Init(1024, 80, new SecureRandom());
            var keys = new DsaKeyPairGenerator();
            keys.Init(new DsaKeyGenerationParameters(new SecureRandom(), parameters.GenerateParameters()));
            foreach (var friendly in FromResponseAndToken(Response(false, key: keys.GenerateKeyPair())))
                Assert.Equal("2.16.840.1.101.3.4.3.2", friendly.TimeStampTokenInfo.TSTSignatureAlgoritm); // dsa-with-sha256
        }

        [Fact]
        public void TokenWithoutTacHasNeither()
        {
            foreach (var friendly in FromResponseAndToken(Response(false)))
            {
                // Without a TAC, all three are null rather than empty objects, while the token's
                // signature name is still filled in.
                Assert.Null(friendly.TimingAttributesInfo);
                Assert.Null(friendly.TacInfoData);
                Assert.Null(friendly.GetTACInfoBytes());
                Assert.Equal("sha256RSA", friendly.TimeStampTokenInfo.TSTSignatureAlgoritm);
            }
        }
    }
}
