/*
 * Windows Forms client that hashes a chosen document, gets time-stamp responses from a TSA server
 * through TimeStampServerWrapper, opens saved time-stamp files, and shows each result as readable
 * text. Choosing a document or a hash algorithm recomputes the Base64 digest in textBoxHash, which
 * the send button then submits with the nonce, policy and authorization settings. Every response
 * or token reaches the second ShowResponse overload, which records it in lastTimeStampToken. The
 * chain button reads that field, so it only has certificates after something has been shown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DataModel;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Tsp;
using Util;

namespace TsaClientApplication
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Vremenski zig koji je poslednji prikazan (za lanac sertifikata)
        /// </summary>
        private TimeStampToken lastTimeStampToken;

        public Form1()
        {
            InitializeComponent();
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // Setting SelectedItem can raise comboBoxHashAlgoritam_SelectedIndexChanged while no
            // document is chosen yet; HashDocument returns early in that case.
            comboBoxTsaServer.DataSource = TimeStampServerWrapper.GetAvailableServerAddresses();
            comboBoxHashAlgoritam.SelectedItem = "SHA256";
            comboBoxAutorizacija.DataSource = Enum.GetValues(typeof(ClientAuthorizationType));
            comboBoxAutorizacija.SelectedItem = ClientAuthorizationType.Anonymous;
        }

        private void buttonDokument_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog { Title = "Izbor dokumenta" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    textBoxDokument.Text = dialog.FileName;
                    // Hashes immediately, so textBoxHash always matches the current file and
                    // algorithm before sending.
                    HashDocument();
                }
            }
        }

        private void comboBoxHashAlgoritam_SelectedIndexChanged(object sender, EventArgs e)
        {
            HashDocument();
        }

        /// <summary>
        /// Hash izabranog dokumenta izabranim algoritmom, kodiran kao Base64
        /// </summary>
        private void HashDocument()
        {
            // An empty path means no document yet, so the previous hash text is left unchanged.
            if (string.IsNullOrEmpty(textBoxDokument.Text))
                return;
            string algorithm = (string)comboBoxHashAlgoritam.SelectedItem;
            // The display name "GOST R 34.11-94" is mapped to BouncyCastle's digest name
            // "GOST3411", and other names are passed as they are. The whole file is read into
            // memory. For example, SHA256 gives a 32-byte digest, which becomes 44 Base64
            // characters.
            byte[] hash = DigestUtilities.CalculateDigest(algorithm == "GOST R 34.11-94" ? "GOST3411" : algorithm, File.ReadAllBytes(textBoxDokument.Text));
            textBoxHash.Text = Convert.ToBase64String(hash);
        }

        private long Nonce()
        {
            // A blank or whitespace field gives -1. Any other text must parse as a long, otherwise
            // the FormatException reaches the caller's catch block and is shown as an error.
            return string.IsNullOrWhiteSpace(textBoxNonce.Text) ? -1 : long.Parse(textBoxNonce.Text);
        }

        private void buttonPosalji_Click(object sender, EventArgs e)
        {
            try
            {
                int status;
                // The hash is sent as the Base64 text from textBoxHash, so the digest must have
                // been computed with the algorithm currently selected. status receives the
                // operation result and is shown as the "Rezultat" line.
                string encodedResponse = new TimeStampServerWrapper().GetTsaToken(textBoxHash.Text, (string)comboBoxHashAlgoritam.SelectedItem, Nonce(), textBoxPolicy.Text,
                    checkBoxCertReq.Checked, null, textBoxDokument.Text, (string)comboBoxTsaServer.SelectedItem, (ClientAuthorizationType)comboBoxAutorizacija.SelectedItem,
                    textBoxKorisnik.Text, textBoxLozinka.Text, out status);
                // An empty or null encoded response shows nothing. Otherwise the Base64 is decoded
                // and parsed as a full TSA response.
                if (!string.IsNullOrEmpty(encodedResponse))
                    ShowResponse(new TimeStampResponse(Convert.FromBase64String(encodedResponse)), status);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Greška", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void buttonTest_Click(object sender, EventArgs e)
        {
            try
            {
                string algorithm = (string)comboBoxHashAlgoritam.SelectedItem;
                int status;
                // Sends a hash taken from GetHashBase64 for the algorithm instead of the document
                // hash, so this works without choosing a file. The nonce is converted to int for
                // this call, and a blank nonce still gives -1.
                TimeStampResponse response = new TimeStampServerWrapper().GetTsaTokenObject(TimeStampServerWrapper.GetHashBase64(algorithm), algorithm, (int)Nonce(),
                    textBoxPolicy.Text, checkBoxCertReq.Checked, out status);
                ShowResponse(response, status);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Greška", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void buttonOtvori_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog { Title = "Otvaranje fajla", Filter = "Time-Stamp fajlovi (*.tsq;*.tsr;*.tst)|*.tsq;*.tsr;*.tst|Svi fajlovi (*.*)|*.*" })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                try
                {
                    byte[] content = File.ReadAllBytes(dialog.FileName);
                    // The extension is lowercased, so ".TSR" matches too. It decides how the bytes
                    // are parsed.
                    switch (Path.GetExtension(dialog.FileName).ToLowerInvariant())
                    {
                        // A request has no token or status, so its fields are written straight
                        // into the result box and lastTimeStampToken is left unchanged.
                        case ".tsq":
                            var request = new TimeStampRequestUserFriendly();
                            request.CreateUserFrindlyTimeStampRequest(new TimeStampRequest(content));
                            textBoxRezultat.Text = string.Join(Environment.NewLine,
                                "TSA zahtev", "Verzija: " + request.Version, "Hash algoritam: " + request.MessageImprintHashAlgoritm, "Hash vrednost: " + request.MessageImprintHashValue,
                                "Nonce: " + request.Nonce, "TSA Policy OID: " + request.TSAPolicyOID, "Zahtev za sertifikat TSA: " + (request.CertificateRequest ? "Da" : "Ne"));
                            break;
                        case ".tsr":
                            ShowResponse(new TimeStampResponse(content), null);
                            break;
                        // Every other extension, including .tst, is read as a bare CMS SignedData
                        // time-stamp token. A null status means the "Rezultat" line is left out.
                        default:
                            var token = new TimeStampToken(new CmsSignedData(content));
                            var friendly = new TimeStampResponseUserFriendly();
                            friendly.CreateUserFrindlyTimeStampResponse(token);
                            ShowResponse(friendly, token, null);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Greška", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private void ShowResponse(TimeStampResponse response, int? status)
        {
            var friendly = new TimeStampResponseUserFriendly();
            friendly.CreateUserFrindlyTimeStampResponse(response);
            // The token embedded in the response is passed on. BouncyCastle gives null when the
            // response carries no token, and the chain button then reports that there are no
            // certificates.
            ShowResponse(friendly, response.TimeStampToken, status);
        }

        /// <summary>
        /// Ispis odgovora, vremenskog ziga, TimingAttributes-a i TAC-a u citljivom obliku
        /// </summary>
        private void ShowResponse(TimeStampResponseUserFriendly response, TimeStampToken token, int? status)
        {
            // Stored first, so the chain button always refers to the response shown last, even
            // when its token is null.
            lastTimeStampToken = token;
            var text = new StringBuilder();
            if (status != null)
                text.AppendLine("Rezultat: " + (TimestampOperationStatus)status.Value);
            text.AppendLine("Status odgovora: " + CommonUtilities.TimeStampTokenStatusString(response.ResponseStatus.ToString()));
            text.AppendLine("Opis statusa: " + response.ResponseStatusString);
            text.AppendLine("Razlog odbijanja: " + CommonUtilities.TimeStampTokenFailureStatusInfo(response.ResponseFailureInformation.ToString()));

            TimeStampTokenObject info = response.TimeStampTokenInfo;
            // Each of the three sections (token info, timing attributes, TAC) is added only when
            // that part is present in the response.
            if (info != null)
            {
                text.AppendLine();
                text.AppendLine("Vremenski žig");
                text.AppendLine("Verzija: " + info.Version);
                // The "u" format writes the pattern yyyy-MM-dd HH:mm:ssZ without converting the
                // time to UTC.
                text.AppendLine("Vreme generisanja: " + info.GenerationTime.ToString("u"));
                text.AppendLine(string.Format("Tačnost: {0} s, {1} ms, {2} µs", info.AccurencySeconds, info.AccurencyMillis, info.AccurencyMicros));
                text.AppendLine("Serijski broj: " + info.TSASerialNumber);
                text.AppendLine("TSA Policy OID: " + info.TSAPolicyOID);
                text.AppendLine("Hash algoritam: " + info.MessageImprintHashAlgoritm);
                text.AppendLine("Hash vrednost: " + info.MessageImprintHashValue);
                text.AppendLine("Nonce: " + info.Nonce);
                text.AppendLine("Uređenost (ordering): " + (info.Ordering ? "Da" : "Ne"));
                text.AppendLine("TSA: " + info.TSACertificateSubjectNameCustom);
                text.AppendLine("Algoritam potpisa: " + info.TSTSignatureAlgoritm);
            }

            TimingAttributes timing = response.TimingAttributesInfo;
            if (timing != null)
            {
                text.AppendLine();
                text.AppendLine("Timing atributi");
                text.AppendLine("Vreme sertifikacije TSA: " + timing.TSACertificationTime.ToString("u"));
                text.AppendLine("Istek sertifikacije TSA: " + timing.TSACertificationExpiration.ToString("u"));
                text.AppendLine("Odstupanje sata (offset): " + timing.LowerClockOffset + " s");
                text.AppendLine("Kašnjenje (delay): " + timing.PathPropagationDelay + " s");
                text.AppendLine("Prestupna sekunda: " + timing.LeapSecondEvent);
                text.AppendLine("TAC Policy OID: " + timing.TACPolicyOID);
                text.AppendLine("Najveće odstupanje: " + timing.MaximumOffset + " s");
                text.AppendLine("Najveće kašnjenje: " + timing.MaximumDelay + " s");
            }

            TacInfo tac = response.TacInfoData;
            if (tac != null)
            {
                text.AppendLine();
                text.AppendLine("TAC (Time Attribute Certificate)");
                text.AppendLine("Vlasnik: " + tac.HolderCustom);
                text.AppendLine("Otisak vlasnika: " + tac.HolderThumbprint);
                text.AppendLine("Izdavalac: " + tac.Issuer);
                text.AppendLine("Serijski broj: " + tac.SerialNumber);
                text.AppendLine("Važi od: " + tac.ValidFrom.ToString("u"));
                text.AppendLine("Važi do: " + tac.ValidTo.ToString("u"));
                text.AppendLine("Algoritam potpisa: " + tac.SignatureAlgoritam);
            }
            textBoxRezultat.Text = text.ToString();
        }

        private void buttonLanac_Click(object sender, EventArgs e)
        {
            // GetMatches(null) on the token's "Collection" store returns every embedded
            // certificate. A missing token gives an empty list, so the lambda below never runs
            // with a null token.
            List<Org.BouncyCastle.X509.X509Certificate> certificates = lastTimeStampToken == null ? new List<Org.BouncyCastle.X509.X509Certificate>()
                : lastTimeStampToken.GetCertificates("Collection").GetMatches(null).Cast<Org.BouncyCastle.X509.X509Certificate>().ToList();
            // The signing certificate is the one that matches the token's SignerID. There is none
            // when the token was issued without certificates, for example when checkBoxCertReq was
            // unchecked.
            Org.BouncyCastle.X509.X509Certificate signingCertificate = certificates.FirstOrDefault(c => lastTimeStampToken.SignerID.Match(c));
            if (signingCertificate == null)
            {
                MessageBox.Show("Vremenski žig ne sadrži sertifikate.", "Obaveštenje", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // The full list is passed along with the signer, so the chain form can build the path
            // from the certificates embedded in the token.
            using (var chainForm = new CertificateChainForm(certificates, signingCertificate))
            {
                chainForm.ShowDialog(this);
            }
        }
    }
}
