/*
 * Shows the chain of a time-stamp's signing certificate as an always-expanded tree and lets the
 * user open and revocation-check any certificate in it. On load, the signing certificate's issuer
 * is found in the supplied list by subject name, then that certificate's issuer, and so on up to
 * five certificates, with the count reached kept in the level field. The tree is then drawn from
 * the top-most certificate found down to the signing certificate. Each node's Tag holds its
 * subject string, which the double-click handler and the context-menu item use to find the
 * certificate again, run VerifyCertificate and open the Windows certificate dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using X509Certificate = Org.BouncyCastle.X509.X509Certificate;

namespace TsaClientApplication
{
    public partial class CertificateChainForm : Form
    {
        /// <summary>
        /// Leaves the certificate list and signing certificate null; Load dereferences both, so the
        /// form needs them supplied through the other constructor before it is shown.
        /// </summary>
        public CertificateChainForm()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Keeps references to the caller's list and signing certificate; every lookup in Load and
        /// the click handlers searches this list by subject name, so it has to hold the issuing CA
        /// certificates as well as the signing one.
        /// </summary>
        public CertificateChainForm( List<Org.BouncyCastle.X509.X509Certificate> certificateList, Org.BouncyCastle.X509.X509Certificate signingCertificate)
        {
            localCertificateList = certificateList;
            localSigningCertificate = signingCertificate;
            InitializeComponent();
        }
        private void CertificateChainForm_Load(object sender, EventArgs e)
        {
             //pronaci lokalizaciju CA sertifikata
            X509Certificate tsaCertificate = localSigningCertificate;
            // Up to four issuer certificates above the signing one; each stays null unless its
            // lookup succeeds.
            X509Certificate tsaSubordinateCertificate = null;
            X509Certificate tsaRootCertificate = null;
            X509Certificate tsaRoot1Certificate = null;
            X509Certificate tsaRoot2Certificate = null;
            // Walks up the chain by comparing each certificate's issuer name string with the
            // subject name strings in the list; Find returns the first match, so with duplicate
            // subjects the earliest entry wins.
            if (tsaCertificate.IssuerDN != null)
            {
                tsaSubordinateCertificate = localCertificateList.Find(x => x.SubjectDN.ToString() == tsaCertificate.IssuerDN.ToString());
                // Level only advances past these two checks while it is below the list count: a
                // one-element list keeps level 1 and draws just the signing certificate, and a
                // two-element list stops at level 2.
                if (level < localCertificateList.Count)
                {
                    if (tsaSubordinateCertificate != null)
                    {
                        level = 2;//vec smo download-ovali subordinate sertifikat
                    }
                    if (level < localCertificateList.Count)
                    {
                        if (tsaSubordinateCertificate != null && tsaSubordinateCertificate.IssuerDN != null)
                        {
                            // Deeper lookups no longer compare level with the list count; each
                            // only needs the previous certificate to have been found.
                            tsaRootCertificate = localCertificateList.Find(x => x.SubjectDN.ToString() == tsaSubordinateCertificate.IssuerDN.ToString());
                            if (tsaRootCertificate != null) 
                            {
                                level = 3;//vec smo download-ovali RootCA sertifikat
                                // A certificate whose subject equals its issuer is taken as the
                                // top of the chain, so the walk stops instead of matching that
                                // same certificate again.
                                if (tsaRootCertificate != null && tsaRootCertificate.IssuerDN != null && tsaRootCertificate.SubjectDN.ToString() != tsaRootCertificate.IssuerDN.ToString())
                                {
                                    tsaRoot1Certificate = localCertificateList.Find(x => x.SubjectDN.ToString() == tsaRootCertificate.IssuerDN.ToString());
                                    if (tsaRoot1Certificate != null) 
                                    {
                                        level = 4;//vec smo download-ovali RootCA1 sertifikat
                                        if (tsaRoot1Certificate != null && tsaRoot1Certificate.IssuerDN != null && tsaRoot1Certificate.SubjectDN.ToString() != tsaRoot1Certificate.IssuerDN.ToString())
                                        {
                                            tsaRoot2Certificate = localCertificateList.Find(x => x.SubjectDN.ToString() == tsaRoot1Certificate.IssuerDN.ToString());
                                            if (tsaRoot2Certificate != null)
                                            {
                                                level = 5;//vec smo download-ovali RootCA2 sertifikat
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            //iscrtati lanac sertifikata
            if (level == 1)
            {
                // Level 1 shows the signing certificate alone. Node text uses the reordered form
                // from GetSubjectCorrect while the Tag keeps the raw subject string, so later
                // lookups must use the Tag, not the text.
                treeView1.Nodes.Add(new TreeNode(GetSubjectCorrect(tsaCertificate.SubjectDN.ToString())));
                treeView1.Nodes[0].Tag = tsaCertificate.SubjectDN.ToString();
                treeView1.Nodes[0].ContextMenuStrip = contextMenuStrip1;
                treeView1.ExpandAll();
            }

            // Each higher level nests one node per certificate, top-most issuer first, ending with
            // the signing certificate as the deepest leaf; e.g. a list of TSA, Sub and a
            // self-signed Root gives level 3 and the tree Root > Sub > TSA.
            if(level == 2)
            {
                if (tsaSubordinateCertificate != null)
                {
                    treeView1.Nodes.Add(new TreeNode(GetSubjectCorrect(tsaSubordinateCertificate.SubjectDN.ToString())));
                    treeView1.Nodes[0].Tag = tsaSubordinateCertificate.SubjectDN.ToString();
                    treeView1.Nodes[0].ContextMenuStrip = contextMenuStrip1;
                    treeView1.Nodes[0].Nodes.Add(new TreeNode(GetSubjectCorrect(tsaCertificate.SubjectDN.ToString())));
                    treeView1.Nodes[0].Nodes[0].Tag = tsaCertificate.SubjectDN.ToString();
                    treeView1.Nodes[0].Nodes[0].ContextMenuStrip = contextMenuStrip1;
                    treeView1.ExpandAll();
                 }
            }
            if(level == 3)
            {
                if (tsaRootCertificate != null)
                {
                    // From level 3 on, nodes get image index 0 for both normal and selected state;
                    // levels 1 and 2 get the same icon through the tree's ImageIndex and
                    // SelectedImageIndex of 0.
                    treeView1.Nodes.Add(new TreeNode(GetSubjectCorrect(tsaRootCertificate.SubjectDN.ToString()),0 , 0));
                    treeView1.Nodes[0].Tag = tsaRootCertificate.SubjectDN.ToString();
                    treeView1.Nodes[0].ContextMenuStrip = contextMenuStrip1;
                    treeView1.Nodes[0].Nodes.Add(new TreeNode(GetSubjectCorrect(tsaSubordinateCertificate.SubjectDN.ToString()),0 , 0));
                    treeView1.Nodes[0].Nodes[0].Tag = tsaSubordinateCertificate.SubjectDN.ToString();
                    treeView1.Nodes[0].Nodes[0].ContextMenuStrip = contextMenuStrip1;
                    treeView1.Nodes[0].Nodes[0].Nodes.Add(new TreeNode(GetSubjectCorrect(tsaCertificate.SubjectDN.ToString()),0 , 0));
                    treeView1.Nodes[0].Nodes[0].Nodes[0].Tag = tsaCertificate.SubjectDN.ToString();
                    treeView1.Nodes[0].Nodes[0].Nodes[0].ContextMenuStrip = contextMenuStrip1;
                    treeView1.ExpandAll();
                }
            }
            if (level == 4)
            {
                if (tsaRoot1Certificate != null)
                {
                    treeView1.Nodes.Add(new TreeNode(GetSubjectCorrect(tsaRoot1Certificate.SubjectDN.ToString()),0 ,0));
                    treeView1.Nodes[0].Tag = tsaRoot1Certificate.SubjectDN.ToString();
                    treeView1.Nodes[0].ContextMenuStrip = contextMenuStrip1;
                    treeView1.Nodes[0].Nodes.Add(new TreeNode(GetSubjectCorrect(tsaRootCertificate.SubjectDN.ToString()),0 ,0));
                    treeView1.Nodes[0].Nodes[0].Tag = tsaRootCertificate.SubjectDN.ToString();
                    treeView1.Nodes[0].Nodes[0].ContextMenuStrip = contextMenuStrip1;
                    treeView1.Nodes[0].Nodes[0].Nodes.Add(new TreeNode(GetSubjectCorrect(tsaSubordinateCertificate.SubjectDN.ToString()),0 ,0));
                    treeView1.Nodes[0].Nodes[0].Nodes[0].Tag = tsaSubordinateCertificate.SubjectDN.ToString();
                    treeView1.Nodes[0].Nodes[0].Nodes[0].ContextMenuStrip = contextMenuStrip1;
                    treeView1.Nodes[0].Nodes[0].Nodes[0].Nodes.Add(new TreeNode(GetSubjectCorrect(tsaCertificate.SubjectDN.ToString()),0 ,0));
                    treeView1.Nodes[0].Nodes[0].Nodes[0].Nodes[0].Tag = tsaCertificate.SubjectDN.ToString();
                    treeView1.Nodes[0].Nodes[0].Nodes[0].Nodes[0].ContextMenuStrip = contextMenuStrip1;
                    treeView1.ExpandAll();
                }
            }
            // Level 5 is the deepest the walk reaches; issuers beyond tsaRoot2Certificate are not
            // drawn.
            if(level == 5)
            {
                if (tsaRoot2Certificate != null)
                {
                    treeView1.Nodes.Add(new TreeNode(GetSubjectCorrect(tsaRoot2Certificate.SubjectDN.ToString()),0 ,0));
                    treeView1.Nodes[0].Tag = tsaRoot2Certificate.SubjectDN.ToString();
                    treeView1.Nodes[0].ContextMenuStrip = contextMenuStrip1;
                    treeView1.Nodes[0].Nodes.Add(new TreeNode(GetSubjectCorrect(tsaRoot1Certificate.SubjectDN.ToString()),0 ,0));
                    treeView1.Nodes[0].Nodes[0].Tag = tsaRoot1Certificate.SubjectDN.ToString();
                    treeView1.Nodes[0].Nodes[0].ContextMenuStrip = contextMenuStrip1;
                    treeView1.Nodes[0].Nodes[0].Nodes.Add(new TreeNode(GetSubjectCorrect(tsaRootCertificate.SubjectDN.ToString()), 0, 0));
                    treeView1.Nodes[0].Nodes[0].Nodes[0].Tag = tsaRootCertificate.SubjectDN.ToString();
                    treeView1.Nodes[0].Nodes[0].Nodes[0].ContextMenuStrip = contextMenuStrip1;
                    treeView1.Nodes[0].Nodes[0].Nodes[0].Nodes.Add(new TreeNode(GetSubjectCorrect(tsaSubordinateCertificate.SubjectDN.ToString()),0 ,0));
                    treeView1.Nodes[0].Nodes[0].Nodes[0].Nodes[0].Tag = tsaSubordinateCertificate.SubjectDN.ToString();
                    treeView1.Nodes[0].Nodes[0].Nodes[0].Nodes[0].ContextMenuStrip = contextMenuStrip1;
                    treeView1.Nodes[0].Nodes[0].Nodes[0].Nodes[0].Nodes.Add(new TreeNode(GetSubjectCorrect(tsaCertificate.SubjectDN.ToString()), 0, 0));
                    treeView1.Nodes[0].Nodes[0].Nodes[0].Nodes[0].Nodes[0].Tag = tsaCertificate.SubjectDN.ToString();
                    treeView1.Nodes[0].Nodes[0].Nodes[0].Nodes[0].Nodes[0].ContextMenuStrip = contextMenuStrip1;
                    treeView1.ExpandAll();
                }
            }
        }

        /// <summary>
        /// Cancelling every collapse, together with ExpandAll in Load and the hidden plus/minus
        /// buttons, keeps the whole chain visible.
        /// </summary>
        private void treeView1_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
        {
            e.Cancel = true;
        }
        #region ignorisati parce komponenti subjecta
        /// <summary>
        /// Returns a subject starting with "CN" unchanged; otherwise splits it on commas and
        /// reverses the parts, e.g. "C=US,O=Example,CN=Alpha" becomes "CN=Alpha,O=Example,C=US". An
        /// empty string comes back empty.
        /// </summary>
        public string GetSubjectCorrect(string originalSubject)
        {
            //ovo je privremen fix zbog cinjenica da bouncy casle proizvodi subject koji korisniku nece uvek biti shvatljiv
            if (originalSubject.StartsWith("CN"))
            {
                return originalSubject;
            }
            else
            {
                string newSubject = "";
                if (!string.IsNullOrEmpty(originalSubject))
                {
                    string[] subjectParts = originalSubject.Split(',');
                    List<string> listaSubjectParts = new List<string>();
                    if (subjectParts.Length > 0)
                    {
                        listaSubjectParts = subjectParts.Reverse().ToList<string>();
                        foreach (string part in listaSubjectParts)
                        {
                            // Each part gets a trailing comma and TrimEnd drops the last one;
                            // parts keep any spaces they had around the commas.
                            newSubject = newSubject + part + ",";
                        }
                        newSubject = newSubject.TrimEnd(',');
                    }
                    else
                        newSubject = "N/A";
                }
                return newSubject;
            }
        }
        #endregion

        /// <summary>
        /// Finds the clicked node's certificate by the subject string in its Tag, shows the
        /// revocation result through VerifyCertificate, then opens the Windows certificate viewer
        /// for it.
        /// </summary>
        private void treeView1_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {          
            X509Certificate correctCertificate = localCertificateList.Find(x => x.SubjectDN.ToString() == e.Node.Tag.ToString());
            // GetEncoded gives the BouncyCastle certificate's DER bytes, from which the Windows
            // X509Certificate2 is built, since the viewer and chain classes below take that type.
            X509Certificate2 certificate = new X509Certificate2(correctCertificate.GetEncoded());
            VerifyCertificate(certificate, e.Node.Level);
            X509Certificate2UI.DisplayCertificate(certificate, this.Handle);
        }
        public bool IsTsaCertificate(X509Certificate2 certificate)
        {
            if (certificate.Extensions["2.5.29.37"] != null)
            {
                string enhancedKeyUsage = certificate.Extensions["2.5.29.37"].Format(false);
                //ako Enhanced Key Usage sadrzi 'Time Stamping'
                if (enhancedKeyUsage.IndexOf("1.3.6.1.5.5.7.3.8") < 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Classifies the certificate as CA or TSA and as root or not, then checks it with Windows
        /// chain building and reports the outcome in a message box.
        /// </summary>
        public void VerifyCertificate(X509Certificate2 selectedCertificate, int level)
        {
            bool isRoot = false;
            bool isTSA = false;
            // Starts as TSA; any of the three checks below can switch it to CA, and nothing
            // switches it back.
            string typeOfCert = "TSA";
            if (selectedCertificate.Extensions["2.5.29.15"] != null)
            {
                    string keyUsage = selectedCertificate.Extensions["2.5.29.15"].Format(false);                    
                    // Matches a literal piece of the formatted key usage text, trailing hex value
                    // included, so only a certificate with that exact set of usages counts as CA
                    // here; the basic constraints check below can still mark it.
                    if (keyUsage.IndexOf("Certificate Signing, Off-line CRL Signing, CRL Signing (06)") >= 0)//(imam izdata ostalim)                      
                    {
                        typeOfCert = "CA";
                        if (selectedCertificate.Subject == selectedCertificate.Issuer)//self-signed                            
                            isRoot = true;                               
                    }
                                
            }
            if (selectedCertificate.Extensions["2.5.29.19"] != null)
            {
                string basicCons = selectedCertificate.Extensions["2.5.29.19"].Format(false);                
                // Basic constraints whose formatted text reports the CA subject type also mark the
                // certificate as CA.
                if (basicCons.IndexOf("Subject Type=CA") >= 0)//(imam izdata ostalim)                        
                {
                    typeOfCert = "CA";
                    if (selectedCertificate.Subject == selectedCertificate.Issuer)//self-signed                            
                        isRoot = true;                            
                }
            }
            // Any certificate with equal subject and issuer names counts as a root CA, whatever
            // its extensions say.
            if (selectedCertificate.Subject == selectedCertificate.Issuer)
            {
                isRoot = true;
                typeOfCert = "CA";
            }
            isTSA = IsTsaCertificate( selectedCertificate);
            //provera da li je opozvan
            X509Chain chain = new X509Chain();
            // Revocation is checked online for the end certificate only, at the current local
            // time; the outcome is read from ChainStatus below.
            chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
            chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EndCertificateOnly;
            chain.ChainPolicy.VerificationTime = DateTime.Now;
            chain.Build(selectedCertificate);
            bool valid = true;
            //provera da li je opozvan
            if (!isRoot)
            {
                // Roots stay valid without verification; for others, Verify on the first chain
                // element, the selected certificate itself, applies its own basic validation
                // policy, separate from the settings above.
                valid = chain.ChainElements[0].Certificate.Verify();
            }
            if (!valid)
            {
                // Only the first status entry decides the message; with no entries nothing is
                // shown.
                if (chain.ChainStatus.Count() > 0)//ako je nastao bilo koji problem
                {
                    switch (chain.ChainStatus[0].Status)
                    {
                        case X509ChainStatusFlags.Revoked:
                            MessageBox.Show (string.Format("{0} sertifikat je opozvan.                   ",typeOfCert),string.Format("Rezultat provere opozvanosti {0} sertifikata",typeOfCert),MessageBoxButtons.OK,MessageBoxIcon.Error);
                            break;
                        case X509ChainStatusFlags.RevocationStatusUnknown:
                            MessageBox.Show (string.Format("Nemoguće je proveriti opozvanost {0} sertifikata, jer registar opozvanih sertifikata (CRL) nije dostupan. Proverite vašu Internet konekciju.",typeOfCert),string.Format("Rezultat provere opozvanosti {0} sertifikata",typeOfCert),MessageBoxButtons.OK,MessageBoxIcon.Warning);
                            break;
                        case X509ChainStatusFlags.PartialChain:
                            MessageBox.Show (string.Format("Nemoguće je proveriti opozvanost {0} sertifikata, jer pripadajući CA sertifikati nisu instalisani u Windows skladištu sertifikata. Instališite CA sertifikate.",typeOfCert),string.Format("Rezultat provere opozvanosti {0} sertifikata",typeOfCert),MessageBoxButtons.OK,MessageBoxIcon.Warning);
                            break;
                        case X509ChainStatusFlags.UntrustedRoot:
                            MessageBox.Show (string.Format("Nemoguće je proveriti opozvanost {0} sertifikata, jer pripadajući CA sertifikati nisu instalisani u Windows skladištu sertifikata. Instališite CA sertifikate.",typeOfCert),string.Format("Rezultat provere opozvanosti {0} sertifikata",typeOfCert),MessageBoxButtons.OK,MessageBoxIcon.Warning);
                            break;
                        // Any other first status falls through to the same success box that valid
                        // certificates get below.
                        default:
                            TsaMsgBox tsaMsgBox = new TsaMsgBox();
                            tsaMsgBox.Show(string.Format("{0} sertifikat nije opozvan.                   ", typeOfCert), string.Format("Rezultat provere opozvanosti {0} sertifikata", typeOfCert), TsaMsgBoxIcon.Succed, TsaMsgBoxButton.Ok);
                            break;
                    }
                }
            }
            else//ako se ovde desi to je ROOT ili je bilo koji nasao validan sertifikat ili, ili Root ili sledeslednik
            {
                // For roots the chain status is not reported; the message says revocation is not
                // checked, with a title that differs when the root is also a TSA certificate.
                if (isRoot)
                {
                    if (isTSA)
                        MessageBox.Show (string.Format("Provera opozvanosti se ne radi za {0} sertifikat, jer je to sertifikat kome se unapred veruje.","ROOT CA"),string.Format("Rezultat provere opozvanosti TSA sertifikata koji je {0} sertifikat","ROOT CA"),MessageBoxButtons.OK,MessageBoxIcon.Information);
                    else
                        MessageBox.Show (string.Format("Provera opozvanosti se ne radi za {0} sertifikat, jer je to sertifikat kome se unapred veruje.","ROOT CA"),string.Format("Rezultat provere opozvanosti {0} sertifikata","ROOT CA"),MessageBoxButtons.OK,MessageBoxIcon.Information);
                }
                else
                {
                    TsaMsgBox tsaMsgBox = new TsaMsgBox();
                    tsaMsgBox.Show(string.Format("{0} sertifikat nije opozvan.                   ", typeOfCert), string.Format("Rezultat provere opozvanosti {0} sertifikata", typeOfCert), TsaMsgBoxIcon.Succed, TsaMsgBoxButton.Ok);
                }                           
            }
        }

        /// <summary>
        /// Same steps as the double-click, for the node chosen through NodeMouseClick; SelectedNode
        /// must be set, since its Tag locates the certificate.
        /// </summary>
        private void prikaziSertifikatToolStripMenuItem_Click(object sender, EventArgs e)
        {
            X509Certificate correctCertificate = localCertificateList.Find(x => x.SubjectDN.ToString() == treeView1.SelectedNode.Tag.ToString());
            X509Certificate2 certificate = new X509Certificate2(correctCertificate.GetEncoded());
            VerifyCertificate(certificate, treeView1.SelectedNode.Level);

            X509Certificate2UI.DisplayCertificate(certificate, this.Handle);
        }

        private void treeView1_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Selects the node under the mouse for any button, so a right-click selects the node
            // that the context menu item then acts on.
            treeView1.SelectedNode = e.Node;
        }

        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Clears only the first selection raised after the form is created, so no node starts
            // highlighted; the user's later selections are kept.
            if (load)
            {
                treeView1.SelectedNode = null;
                load = false;
            }
        }
    }
}
