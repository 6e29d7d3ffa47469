/*
 * Makes RSA keys and X.509 v3 certificates for the tests. NewKey gives a 1024-bit pair from one
 * shared SecureRandom. Certificate signs a subject's public key with the issuer's private key
 * using SHA-256 with RSA, and TimeStamping can be passed in as its extensions callback.
 */
using System;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace TsaClientApplication.Tests
{
    /// <summary>Keys and certificates that the tests make with BouncyCastle.</summary>
    static class TestPki
    {
        static readonly SecureRandom Random = new SecureRandom();

        public static AsymmetricCipherKeyPair NewKey()
        {
            var generator = new RsaKeyPairGenerator();
            generator.Init(new KeyGenerationParameters(Random, 1024));
            return generator.GenerateKeyPair();
        }

        public static X509Certificate Certificate(string subject, string issuer, AsymmetricKeyParameter publicKey, AsymmetricKeyParameter issuerKey, Action<X509V3CertificateGenerator> extensions = null)
        {
            var generator = new X509V3CertificateGenerator();
            // The serial is the current tick count, so two certificates made within one tick share
            // a serial.
            generator.SetSerialNumber(BigInteger.ValueOf(DateTime.UtcNow.Ticks));
            generator.SetSubjectDN(new X509Name(subject));
            generator.SetIssuerDN(new X509Name(issuer));
            // Validity runs from a day before now to a year ahead, so the certificate is valid
            // whenever a test uses it.
            generator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            generator.SetNotAfter(DateTime.UtcNow.AddYears(1));
            generator.SetPublicKey(publicKey);
            // Runs before signing, so added extensions are covered by the issuer's signature.
            extensions?.Invoke(generator);
            return generator.Generate(new Asn1SignatureFactory("SHA256WithRSA", issuerKey));
        }

        public static void TimeStamping(X509V3CertificateGenerator generator)
        {
            // Marked critical, with time stamping as its only purpose.
            generator.AddExtension(X509Extensions.ExtendedKeyUsage, true, new ExtendedKeyUsage(KeyPurposeID.IdKPTimeStamping));
        }
    }
}
