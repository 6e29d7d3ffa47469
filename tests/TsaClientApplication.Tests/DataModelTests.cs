/*
 * Tests for the user-friendly data model and the status helpers. One test parses a generated
 * time-stamp request and checks the fields it displays. One maps status and failure codes to text.
 * Two split a client certificate's subject into person and organisation fields.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using DataModel;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Tsp;
using Util;
using Xunit;

namespace TsaClientApplication.Tests
{
    public class DataModelTests
    {
        /// <summary>
        /// Both digest OIDs come from the non-standard table, so the displayed name depends on that
        /// lookup. Each zero-filled digest has its algorithm's length: 20 bytes for RIPEMD160 and
        /// 28 for SHA224.
        /// </summary>
        [Theory]
        [InlineData("1.3.36.3.2.1", 20, "RIPEMD160")]
        [InlineData("2.16.840.1.101.3.4.2.4", 28, "SHA224")]
        public void RequestNamesDigestThatOidLeavesUnnamed(string algorithm, int length, string name)
        {
            var generator = new TimeStampRequestGenerator();
            generator.SetCertReq(true);
            generator.SetReqPolicy("1.2.3.4");
            var request = generator.Generate(algorithm, new byte[length], BigInteger.ValueOf(42));

            var friendly = new TimeStampRequestUserFriendly();
            friendly.CreateUserFrindlyTimeStampRequest(new TimeStampRequest(request.GetEncoded()));

            Assert.Equal(name, friendly.MessageImprintHashAlgoritm);
            Assert.Equal(42, friendly.Nonce);
            Assert.Equal("1.2.3.4", friendly.TSAPolicyOID);
            Assert.True(friendly.CertificateRequest);
        }

        [Fact]
        public void StatusAndFailureStrings()
        {
            // A negative or empty status string gives N/A rather than a name.
            Assert.Equal("Granted (0)", CommonUtilities.TimeStampTokenStatusString("0"));
            Assert.Equal("Rejection (2)", CommonUtilities.TimeStampTokenStatusString("2"));
            Assert.Equal("N/A", CommonUtilities.TimeStampTokenStatusString("-1"));
            Assert.Equal("N/A", CommonUtilities.TimeStampTokenStatusString(""));
            // The failure argument is a flag value, while the number in parentheses is the RFC
            // 3161 failure bit: flag 128 is badAlg, bit 0, and 256 is unacceptedPolicy, bit 15.
            // Null gives an empty string, not N/A.
            Assert.Equal("unacceptedPolicy (15)", CommonUtilities.TimeStampTokenFailureStatusInfo("256"));
            Assert.Equal("badAlg (0)", CommonUtilities.TimeStampTokenFailureStatusInfo("128"));
            Assert.Equal("N/A", CommonUtilities.TimeStampTokenFailureStatusInfo("-1"));
            Assert.Equal("", CommonUtilities.TimeStampTokenFailureStatusInfo(null));
        }

        /// <summary>
        /// The common name's last word carries the identifiers. A bare 13-digit number is both JMBG
        /// and certificate ID. "98765-1234567890123" splits at the dash into certificate ID 98765
        /// and JMBG. A lone five-digit number leaves JMBG null.
        /// </summary>
        [Theory]
        [InlineData("Petar Petrovic 1234567890123", "1234567890123", "1234567890123")]
        [InlineData("Petar Petrovic 98765-1234567890123", "1234567890123", "98765")]
        [InlineData("Petar Petrovic 98765", null, "98765")]
        public void ClientCertificateHolderData(string commonName, string jmbg, string certId)
        {
            var key = TestPki.NewKey();
            // Mono decodes the subject in its encoded order: lines 3 and 4 are the two OU lines
            var subject = "C=RS, O=Firma, L=Beograd, OU=Kvalifikovani, OU=Firma d.o.o. 12345678, E=petar@example.rs, CN=" + commonName;
            // The issuer and key play no part in the asserts.
            var certificate = new X509Certificate2(TestPki.Certificate(subject, "CN=CA", key.Public, key.Private).GetEncoded());

            var data = new ClientCertificateData();
            data.FillDataFromCertificate(certificate);

            Assert.Equal("Petar", data.PersonName);
            Assert.Equal("Petrovic", data.PersonSurname);
            Assert.Equal(jmbg, data.PersonJmbg);
            Assert.Equal(certId, data.PersonCertId);
            Assert.Equal("Kvalifikovani", data.PersonCertificateType);
            // The second OU is split before its trailing number into organisation name "Firma
            // d.o.o." and code "12345678".
            Assert.Equal("Firma d.o.o.", data.OrganisationName);
            Assert.Equal("12345678", data.OrganisationCode);
            Assert.Equal("petar@example.rs", data.Email);
        }

        [Fact]
        public void ClientCertificateWithOneWordNameAndShortOrganisationUnit()
        {
            var key = TestPki.NewKey();
            var certificate = new X509Certificate2(TestPki.Certificate("C=RS, O=Firma, L=Beograd, OU=Kvalifikovani, OU=IT, CN=Petar", "CN=CA", key.Public, key.Private).GetEncoded());

            var data = new ClientCertificateData();
            data.FillDataFromCertificate(certificate);

            Assert.Equal("Petar", data.PersonName);
            // A one-word common name leaves the surname null, and an OU with no trailing code
            // becomes the organisation name whole, with a null code.
            Assert.Null(data.PersonSurname);
            Assert.Equal("Kvalifikovani", data.PersonCertificateType);
            Assert.Equal("IT", data.OrganisationName);
            Assert.Null(data.OrganisationCode);
        }
    }
}
