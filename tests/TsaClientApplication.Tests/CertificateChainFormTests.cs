/*
 * Tests for CertificateChainForm and its message box. A three-level chain built with TestPki must
 * appear in the form's tree as root, then subordinate CA, then TSA leaf. Smaller tests cover
 * telling a TSA certificate by its extended key usage and the CN-first subject order used for
 * display.
 */
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using Org.BouncyCastle.Asn1.X509;
using Xunit;

namespace TsaClientApplication.Tests
{
    public class CertificateChainFormTests
    {
        /// <summary>
        /// Extension callback for TestPki.Certificate that marks the root and subordinate as CAs
        /// with a critical basic constraints extension.
        /// </summary>
        static void CertificateAuthority(Org.BouncyCastle.X509.X509V3CertificateGenerator generator)
        {
            generator.AddExtension(X509Extensions.BasicConstraints, true, new BasicConstraints(true));
        }

        [Fact]
        public void ChainWindowShowsRootSubordinateAndTsa()
        {
            var rootKey = TestPki.NewKey();
            var subKey = TestPki.NewKey();
            var tsaKey = TestPki.NewKey();
            // Each certificate is signed by the key one level up, and the root signs itself with
            // the same subject and issuer.
            var root = TestPki.Certificate("C=RS, CN=Root CA", "C=RS, CN=Root CA", rootKey.Public, rootKey.Private, CertificateAuthority);
            var sub = TestPki.Certificate("C=RS, CN=Sub CA", "C=RS, CN=Root CA", subKey.Public, rootKey.Private, CertificateAuthority);
            var tsa = TestPki.Certificate("C=RS, CN=TSA", "C=RS, CN=Sub CA", tsaKey.Public, subKey.Private, TestPki.TimeStamping);

            // The chain is passed leaf first, yet the asserts below find the root at the top of
            // the tree.
            using (var form = new CertificateChainForm(new List<Org.BouncyCastle.X509.X509Certificate> { tsa, sub, root }, tsa))
            {
                form.Show();
                var tree = (TreeView)form.Controls.Find("treeView1", true)[0];
                var rootNode = tree.Nodes[0];
                var subNode = rootNode.Nodes[0];
                var tsaNode = subNode.Nodes[0];
                // Node text is CN-first without spaces, while Tag keeps the creation order: "C=RS,
                // CN=TSA" gives text "CN=TSA,C=RS" and Tag "C=RS,CN=TSA".
                Assert.Equal(new[] { "CN=Root CA,C=RS", "CN=Sub CA,C=RS", "CN=TSA,C=RS" }, new[] { rootNode.Text, subNode.Text, tsaNode.Text });
                Assert.Equal(new object[] { "C=RS,CN=Root CA", "C=RS,CN=Sub CA", "C=RS,CN=TSA" }, new[] { rootNode.Tag, subNode.Tag, tsaNode.Tag });
                Assert.Empty(tsaNode.Nodes);
                Assert.NotNull(tsaNode.ContextMenuStrip);
            }
        }

        [Fact]
        public void TsaCertificateIsToldByItsExtendedKeyUsage()
        {
            var key = TestPki.NewKey();
            var form = new CertificateChainForm();
            System.Func<System.Action<Org.BouncyCastle.X509.X509V3CertificateGenerator>, bool> isTsa = extensions =>
                form.IsTsaCertificate(new X509Certificate2(TestPki.Certificate("CN=X", "CN=X", key.Public, key.Private, extensions).GetEncoded()));

            // Only the time-stamping key usage counts, so client authentication or no extension
            // callback at all gives false.
            Assert.True(isTsa(TestPki.TimeStamping));
            Assert.False(isTsa(generator => generator.AddExtension(X509Extensions.ExtendedKeyUsage, false, new ExtendedKeyUsage(KeyPurposeID.IdKPClientAuth))));
            Assert.False(isTsa(null));
        }

        [Fact]
        public void RevocationMessageBoxGivesBackTheButtonPressed()
        {
            // here the message box is stubs/tsamsgbox.c's, which is answered with OK (IDOK)
            Assert.Equal(1, new TsaMsgBox().Show("Poruka", "Naslov", TsaMsgBoxIcon.Succed, TsaMsgBoxButton.OkCancel));
        }

        [Fact]
        public void SubjectIsShownWithItsCommonNameFirst()
        {
            var form = new CertificateChainForm();
            // A subject that starts with C= comes back reversed, and one that already starts with
            // CN is unchanged.
            Assert.Equal("CN=TSA,O=Firma,C=RS", form.GetSubjectCorrect("C=RS,O=Firma,CN=TSA"));
            Assert.Equal("CN=TSA,C=RS", form.GetSubjectCorrect("CN=TSA,C=RS"));
        }
    }
}
