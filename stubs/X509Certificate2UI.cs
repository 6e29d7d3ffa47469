// Stand-in for Windows' certificate dialogs (System.Security's X509Certificate2UI, which Mono leaves unimplemented),
// compiled only when the build is not on Windows. Declared in the code's own namespace, so it is found before the
// using directives of CertificateChainForm and TimeStampServerWrapper.
using System;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace TsaClientApplication
{
    public static class X509Certificate2UI
    {
        public static void DisplayCertificate(X509Certificate2 certificate)
        {
            DisplayCertificate(certificate, IntPtr.Zero);
        }

        /// <summary>
        /// Prikaz sertifikata: subjekat, izdavalac, serijski broj, period vazenja i otisak
        /// </summary>
        public static void DisplayCertificate(X509Certificate2 certificate, IntPtr hwndParent)
        {
            var text = new TextBox { Multiline = true, ReadOnly = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Both, WordWrap = false };
            text.Text = string.Join(Environment.NewLine, "Subjekat: " + certificate.Subject, "Izdavalac: " + certificate.Issuer,
                "Serijski broj: " + certificate.SerialNumber, "Važi od: " + certificate.NotBefore, "Važi do: " + certificate.NotAfter,
                "Otisak: " + certificate.Thumbprint);
            ShowDialog("Sertifikat", text);
        }

        /// <summary>
        /// Izbor sertifikata iz kolekcije; Cancel vraca praznu kolekciju
        /// </summary>
        public static X509Certificate2Collection SelectFromCollection(X509Certificate2Collection certificates, string title, string message, X509SelectionFlag selectionFlag)
        {
            var list = new ListBox { Dock = DockStyle.Fill };
            foreach (X509Certificate2 certificate in certificates)
                list.Items.Add(certificate.Subject);
            if (list.Items.Count > 0)
                list.SelectedIndex = 0;
            var result = new X509Certificate2Collection();
            if (ShowDialog(title, list, message) == DialogResult.OK && list.SelectedIndex >= 0)
                result.Add(certificates[list.SelectedIndex]);
            return result;
        }

        private static DialogResult ShowDialog(string title, Control content, string message = null)
        {
            using (var form = new Form { Text = title, Width = 520, Height = 260, StartPosition = FormStartPosition.CenterParent })
            {
                var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
                buttons.Controls.Add(new Button { Text = "Cancel", DialogResult = DialogResult.Cancel });
                buttons.Controls.Add(ok);
                form.AcceptButton = ok;
                form.Controls.Add(content);
                form.Controls.Add(buttons);
                if (message != null)
                    form.Controls.Add(new Label { Text = message, Dock = DockStyle.Top, Height = 30 });
                return form.ShowDialog();
            }
        }
    }
}
