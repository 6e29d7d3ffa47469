/*
 * Drives Form1 through its controls, found by name, and answers its file dialogs through
 * ModalDialogs. The tests check the configured server list, the hash of a chosen document under
 * two algorithms, the text shown for an opened request, response and token, and the certificate
 * chain window. Each test calls Show before clicking so the controls exist and can handle clicks.
 * Temporary files are deleted at the end of each test.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Org.BouncyCastle.Tsp;
using Xunit;

namespace TsaClientApplication.Tests
{
    public class Form1Tests
    {
        static T Find<T>(Form form, string name) where T : Control
        {
            // Searches nested controls as well; indexing 0 throws when no control has that name,
            // so a renamed control fails the test here.
            return (T)form.Controls.Find(name, true)[0];
        }

        [Fact]
        public void ServerListShowsConfiguredAddresses()
        {
            using (var form = new Form1())
            {
                form.Show();
                // The list must hold exactly one entry, the same anonymous address that
                // TsaStandIn.Address names.
                Assert.Equal(new[] { "http://127.0.0.1:3161/tsa" }, Find<ComboBox>(form, "comboBoxTsaServer").Items.Cast<string>());
            }
        }

        [Fact]
        public void ChosenDocumentIsHashedWithTheChosenAlgorithm()
        {
            var document = Path.GetTempFileName();
            File.WriteAllText(document, "abc");
            using (var form = new Form1())
            {
                form.Show();
                // Answer types the temporary file's path into the dialog and presses Open; the
                // hash box is read after the dialog has closed.
                ModalDialogs.Answer(() => Find<Button>(form, "buttonDokument").PerformClick(), "Open", document);
                Assert.Equal("ungWv48Bz+pBQUDeXa4iI7ADYaOWF3qctBD/YfIAFa0=", Find<TextBox>(form, "textBoxHash").Text); // SHA256("abc")
                // Changing the selection must rehash without another click; only the length is
                // checked, 32 bytes for a 256-bit digest.
                Find<ComboBox>(form, "comboBoxHashAlgoritam").SelectedItem = "GOST R 34.11-94";
                Assert.Equal(32, Convert.FromBase64String(Find<TextBox>(form, "textBoxHash").Text).Length);
            }
            File.Delete(document);
        }

        [Fact]
        public void OpensRequestResponseAndTokenAndHandsTheTokensCertificatesToTheChain()
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            var response = TacTests.Response(true);
            // A RIPEMD-160 request carries a 20-byte imprint, the size of that digest, here all
            // zero bytes.
            File.WriteAllBytes(Path.Combine(folder, "z.tsq"), new TimeStampRequestGenerator().Generate(TspAlgorithms.RipeMD160, new byte[20]).GetEncoded());
            File.WriteAllBytes(Path.Combine(folder, "z.tsr"), response.GetEncoded());
            File.WriteAllBytes(Path.Combine(folder, "z.tst"), response.TimeStampToken.GetEncoded());
            using (var form = new Form1())
            {
                form.Show();
                Func<string, string> open = name =>
                {
                    ModalDialogs.Answer(() => Find<Button>(form, "buttonOtvori").PerformClick(), "Open", Path.Combine(folder, name));
                    return Find<TextBox>(form, "textBoxRezultat").Text;
                };
                Assert.Contains("Hash algoritam: RIPEMD160", open("z.tsq"));
                Assert.Contains("Status odgovora: Granted (0)", open("z.tsr"));
                var token = open("z.tst");
                // A bare token has no response status, so N/A is expected where the response shows
                // Granted (0).
                Assert.Contains("Status odgovora: N/A", token);
                Assert.Contains("TAC Policy OID: 1.2.3.4.5", token);
                Assert.Contains("Vlasnik: O=Holder,CN=TSA", token);

                TreeNode root = null;
                // The chain window is modal, so look reads its tree before ModalDialogs closes it;
                // the root certificate is the top node and the TSA certificate its child.
                ModalDialogs.Answer(() => Find<Button>(form, "buttonLanac").PerformClick(), look: chain => root = Find<TreeView>(chain, "treeView1").Nodes[0]);
                Assert.Equal("CN=Root CA", root.Text);
                Assert.Equal("CN=TSA", root.Nodes[0].Text);
            }
            Directory.Delete(folder, true);
        }
    }
}
