/*
 * Copies the standard fields of an X509 client certificate into plain settable properties, then
 * parses the subject's names to fill in person and organisation details. FillDataFromCertificate
 * is the entry point: it copies the fields, parses the DNS name into person name, surname and
 * identifiers, then reads the decoded subject name by fixed line position. The properties do no
 * validation. The two parsing methods are public and may also be called on their own. They only
 * overwrite the properties their input reaches, so other properties keep whatever values they had
 * before.
 */
using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace DataModel
{
    public class ClientCertificateData
    {
        private string _subject;
        private string _issuer;
        private string _serialNumber;
        private DateTime _validFrom;
        private DateTime _validTo;
        private string _certificateThumbprint;

        private string _friendlyName;

        private string _personName;
        private string _personSurname;
        private string _personJmbg;
        private string _personCertId;
        private string _personCertificateType;

        private string _orgName;
        private string _orgCode;

        private string _email;

        public string Subject
        {
            get
            {
                return _subject;
            }

            set
            {
                _subject = value;
            }
        }

        public string Issuer
        {
            get
            {
                return _issuer;
            }

            set
            {
                _issuer = value;
            }
        }

        public string SerialNumber
        {
            get
            {
                return _serialNumber;
            }

            set
            {
                _serialNumber = value;
            }
        }

        public DateTime ValidFrom
        {
            get
            {
                return _validFrom;
            }

            set
            {
                _validFrom = value;
            }
        }

        public DateTime ValidTo
        {
            get
            {
                return _validTo;
            }

            set
            {
                _validTo = value;
            }
        }

        public string CertificateTrumbprint
        {
            get
            {
                return _certificateThumbprint;
            }

            set
            {
                _certificateThumbprint = value;
            }
        }

        public string FriendlyName
        {
            get
            {
                return _friendlyName;
            }

            set
            {
                _friendlyName = value;
            }
        }

        public string PersonName
        {
            get
            {
                return _personName;
            }

            set
            {
                _personName = value;
            }
        }

        public string PersonSurname
        {
            get
            {
                return _personSurname;
            }

            set
            {
                _personSurname = value;
            }
        }

        public string PersonJmbg
        {
            get
            {
                return _personJmbg;
            }

            set
            {
                _personJmbg = value;
            }
        }

        public string PersonCertId
        {
            get
            {
                return _personCertId;
            }

            set
            {
                _personCertId = value;
            }
        }

        public string PersonCertificateType
        {
            get
            {
                return _personCertificateType;
            }

            set
            {
                _personCertificateType = value;
            }
        }

        public string OrganisationName
        {
            get
            {
                return _orgName;
            }

            set
            {
                _orgName = value;
            }
        }

        public string OrganisationCode
        {
            get
            {
                return _orgCode;
            }

            set
            {
                _orgCode = value;
            }
        }

        public string Email
        {
            get
            {
                return _email;
            }

            set
            {
                _email = value;
            }
        }

        /// <summary>
        /// Runs in order: the plain certificate fields first, then the DNS-name parse, then the
        /// subject-name parse, then the email.
        /// </summary>
        public void FillDataFromCertificate(X509Certificate2 certificate)
        {
            Subject = certificate.Subject;
            Issuer = certificate.Issuer;
            SerialNumber = certificate.SerialNumber;
            ValidFrom = certificate.NotBefore;
            ValidTo = certificate.NotAfter;
            CertificateTrumbprint = certificate.Thumbprint;
            FriendlyName = certificate.FriendlyName;

            string dnsName = certificate.GetNameInfo(X509NameType.DnsName, false);

            // A blank DNS name skips the person parse, so PersonName, PersonSurname, PersonJmbg
            // and PersonCertId keep any earlier values.
            if (!string.IsNullOrWhiteSpace(dnsName))
            {
                GetPersonDataFromCertificate(dnsName);
            }

            // UseNewLines puts each relative distinguished name on its own line, and
            // GetDataFromSubjectName depends on that to pick lines by index. The issuer argument
            // is passed on but not used by that overload.
            GetDataFromSubjectName(certificate.SubjectName.Decode(X500DistinguishedNameFlags.UseNewLines), Issuer);

            // Stores an empty string rather than null when the certificate has no email name.
            // GetNameInfo is called a second time to read the value.
            Email = string.IsNullOrEmpty(certificate.GetNameInfo(X509NameType.EmailName, false)) ? "" : certificate.GetNameInfo(X509NameType.EmailName, false);
        }

        public string UniquePersonIdentifier()
        {
            // Returns the certificate serial number, not the parsed PersonJmbg.
            return SerialNumber;
        }

        public void GetPersonDataFromCertificate(string rawData)
        {
            // The last space-separated token carries the identifiers. For "Ana Petrovic
            // 12-1234567890123", splitArrayJMBG is ["12","1234567890123"].
            string[] splitArray = rawData.Split(' ');
            string[] splitArrayJMBG = splitArray[splitArray.Length - 1].Split('-');

            // With a single word, that word is both PersonName and the identifier token.
            PersonName = splitArray[0];
            if (splitArray.Length > 1)
            {
                PersonSurname = splitArray[1];
            }
            // A "prefix-number" token puts the part after the dash in PersonJmbg. A lone token
            // sets PersonJmbg only when it is exactly 13 characters long. Otherwise PersonJmbg is
            // left unchanged.
            if (splitArrayJMBG.Length == 2)
            {
                PersonJmbg = splitArrayJMBG[1];
            }
            else
            {
                if (splitArrayJMBG[0].Length == 13)
                {
                    PersonJmbg = splitArrayJMBG[0];
                }
            }

            // Always takes the part before the first dash. In the example that is "12", and for a
            // lone 13-character token it is the whole token.
            PersonCertId = splitArrayJMBG[0];
        }

        public void GetDataFromSubjectName(string subjectName, string issuer)
        {
            GetDataFromSubjectName(subjectName);
        }

        public void GetDataFromSubjectName(string subjectName)
        {
            // Zero-based indexes, so the 4th and 5th lines of the decoded subject. The input must
            // be split on Environment.NewLine, which matches the UseNewLines decoding.
            int personCertificateTypeLine = 3;
            int organisationLine = 4;
            string[] splitString = subjectName.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
            if (splitString.Count() > personCertificateTypeLine)
            {
                if (splitString[personCertificateTypeLine].StartsWith("OU"))
                {
                    // Takes only the text between the first and second '=' on the line.
                    PersonCertificateType = splitString[personCertificateTypeLine].Split('=')[1];
                }
            }

            if (splitString.Count() > organisationLine)
            {
                if (splitString[organisationLine].StartsWith("OU"))
                {
                    string organisationUnit = splitString[organisationLine].Split('=')[1];
                    // The last 8 characters are taken as the organisation code. For "Firma
                    // Doo12345678", OrganisationName becomes "Firma Doo" and OrganisationCode
                    // becomes "12345678".
                    if (organisationUnit.Length < 8)
                    {
                        // Values shorter than 8 characters set only OrganisationName, and
                        // OrganisationCode keeps its earlier value.
                        OrganisationName = organisationUnit.Trim();
                    }
                    else
                    {
                        // An exactly 8-character value reaches this branch too, which gives an
                        // empty OrganisationName and makes the whole value the code.
                        OrganisationName = organisationUnit.Substring(0, organisationUnit.Length - 8).Trim();
                        OrganisationCode = organisationUnit.Substring(organisationUnit.Length - 8);
                    }
                }
            }
        }

    }
}
