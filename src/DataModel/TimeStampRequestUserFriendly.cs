/*
 * Turns a BouncyCastle time-stamp request into display strings and simple values.
 * CreateUserFrindlyTimeStampRequest fills every property except Extensions from the request, so
 * the object only carries data after that call.
 */
using System;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Asn1;

namespace DataModel
{
    public class TimeStampRequestUserFriendly
    {
        private int version;

        public int Version
        {
            get { return version; }
            set { version = value; }
        }
        private string messageImprintHashAlgoritm;

        public string MessageImprintHashAlgoritm
        {
            get { return messageImprintHashAlgoritm; }
            set { messageImprintHashAlgoritm = value; }
        }
        private string messageImprintHashValue;

        public string MessageImprintHashValue
        {
            get { return messageImprintHashValue; }
            set { messageImprintHashValue = value; }
        }
        private string tSAPolicyOID;

        public string TSAPolicyOID
        {
            get { return tSAPolicyOID; }
            set { tSAPolicyOID = value; }
        }
        private long nonce;

        public long Nonce
        {
            get { return nonce; }
            set { nonce = value; }
        }
        private bool certificateRequest;

        public bool CertificateRequest
        {
            get { return certificateRequest; }
            set { certificateRequest = value; }
        }
        private string extensions;

        public string Extensions
        {
            get { return extensions; }
            set { extensions = value; }
        }
        public void CreateUserFrindlyTimeStampRequest(TimeStampRequest timeStampRequest)
        {
            Version = timeStampRequest.Version;
            System.Security.Cryptography.Oid messageImprintHashOid = new System.Security.Cryptography.Oid(timeStampRequest.MessageImprintAlgOid);
            
            // When Windows knows no friendly name for the digest OID, the dotted value is resolved
            // through Algorithms.NonStandardOidCollection instead.
            MessageImprintHashAlgoritm = string.IsNullOrEmpty(messageImprintHashOid.FriendlyName) ? Algorithms.NonStandardOidCollection.GetNonStandardOidFriendlyName(messageImprintHashOid.Value) : messageImprintHashOid.FriendlyName;

            // BitConverter gives "AB-CD-EF"; replacing the dashes yields "AB:CD:EF".
            MessageImprintHashValue = BitConverter.ToString(timeStampRequest.GetMessageImprintDigest()).Replace("-", ":");

            // A request without a nonce stores 0, so 0 also stands for "no nonce".
            Nonce = timeStampRequest.Nonce != null ? timeStampRequest.Nonce.LongValue: 0;
            // A null or empty policy becomes an empty string, never null.
            TSAPolicyOID = string.IsNullOrEmpty(timeStampRequest.ReqPolicy) ? "" : timeStampRequest.ReqPolicy;
            CertificateRequest = timeStampRequest.CertReq;
        }
    }

}
