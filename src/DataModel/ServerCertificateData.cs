/*
 * Copies the identifying fields of an X509Certificate2 (subject, issuer, serial, validity window,
 * thumbprint, friendly name, e-mail) into plain serializable properties, so the values can be kept
 * or passed on without holding the certificate object.
 */
using System;
using System.Security.Cryptography.X509Certificates;

namespace DataModel
{
    [Serializable()]
    public class ServerCertificateData
    {
        #region Properties
        public string Subject { get; set; }
        public string Issuer { get; set; }
        public string SerialNumber { get; set; }
        public DateTime ValidFrom { get; set; }
        public DateTime ValidTo { get; set; }
        public string CertificateTrumbprint { get; set; }
        public string FriendlyName { get; set; }
        public string Email { get; set; }
        #endregion
        public void FillDataFromCertificate(X509Certificate2 certificate)
        {
            this.Subject = certificate.Subject;
            this.Issuer = certificate.Issuer;
            this.SerialNumber = certificate.SerialNumber;
            this.ValidFrom = certificate.NotBefore;
            this.ValidTo = certificate.NotAfter;
            this.CertificateTrumbprint = certificate.Thumbprint;
            this.FriendlyName = certificate.FriendlyName;
            // The e-mail name is looked up on the subject (false means not the issuer), and a
            // missing value is stored as an empty string rather than null.
            this.Email = string.IsNullOrEmpty(certificate.GetNameInfo(X509NameType.EmailName, false)) ? "" : certificate.GetNameInfo(X509NameType.EmailName, false);
            
        }
            
            /// <summary>
            /// Returns the stored certificate serial number, so it is empty until
            /// FillDataFromCertificate has run.
            /// </summary>
            public string UniquePersonIdentifier()
        {
            return this.SerialNumber;
        }
    }
}
