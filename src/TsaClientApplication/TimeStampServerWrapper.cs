/*
 * Builds RFC 3161 time-stamp requests with BouncyCastle, posts their DER encoding to a TSA over
 * HTTP as application/timestamp-query, and parses and validates the reply against the request that
 * was sent. The server addresses, proxy and proxy credentials come from appSettings through the
 * static properties. GetTsaToken is the interactive path: it checks the policy OID, offers to save
 * the request as a .tsq file, can prompt for a client certificate or send Basic credentials, and
 * returns the response as Base64. GetTsaTokenObject sends the same kind of request to the first
 * configured address and returns the parsed response object. Both report the outcome through an
 * out status code.
 */
using System;
using System.Configuration;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Net;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Security;
using System.Net.Security;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Asn1.Tsp;
using Org.BouncyCastle.Utilities;
using Org.BouncyCastle.Utilities.Encoders;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Asn1.Cmp;
using System.Security.Cryptography;

namespace TsaClientApplication
{
    public class TimeStampServerWrapper
    {
        #region Properties
        /// <summary>
        /// Osobina koja vraća adresu TSA servera.
        /// </summary>
        public static string TsaServerAddress
        {
            get
            {
                return GetAvailableServerAddresses()[0];
            }
        }

        /// <summary>
        /// Vraća listu dostupnih TSA Server adresa
        /// </summary>
        /// <returns></returns>
        public static List<string> GetAvailableServerAddresses()
        {
            // Split keeps empty entries, so a trailing ";" adds an empty address to the list.
            return (ConfigurationManager.AppSettings["TsaServerAddress"] ?? string.Empty).Split(';').ToList();
        }

        /// <summary>
        /// Osobina koja vraća adresu lokalnog proxy servera.
        /// </summary>
        public static string LocalProxyServer
        {
            get
            {
                var proxy="";
                var localProxy = ConfigurationManager.AppSettings["ProxyServer"];
                var proxyPort = ConfigurationManager.AppSettings["ProxyPort"];

                if (!string.IsNullOrEmpty(localProxy))
                {
                    proxy = "http://";
                    proxy += localProxy;
                }

                if (!string.IsNullOrEmpty(proxyPort))
                {
                    proxy = proxy + ":" + proxyPort;
                }
                return proxy;
            }
        }

        /// <summary>
        /// Osobina koja vraća username za proxy server.
        /// </summary>
        public static string LocalUsername
        {
            get
            {
                return ConfigurationManager.AppSettings["ProxyUserName"] ?? string.Empty;
            }
        }

        /// <summary>
        /// Osobina koja vraća password za proxy server.
        /// </summary>
        public static string LocalProxyPassword
        {
            get
            {
                return ConfigurationManager.AppSettings["ProxyPassword"] ?? string.Empty;
            }
        }

        /// <summary>
        /// Vraca HASH za prosledjen algoritam
        /// </summary>
        /// <param name="algoritmName"></param>
        /// <returns></returns>
        public static string GetHashBase64(string algoritmName)
        {
            // Only "SHA1", "SHA256", "SHA384" and "SHA512" select an algorithm; the names are
            // compared case-sensitively.
            HashAlgorithm hashAlgorithm = null;
            if (algoritmName == "SHA1")
                hashAlgorithm = System.Security.Cryptography.SHA1.Create();
            else if (algoritmName == "SHA256")
                hashAlgorithm = SHA256.Create();
            else if (algoritmName == "SHA384")
                hashAlgorithm = SHA384.Create();
            else if (algoritmName == "SHA512")
                hashAlgorithm = SHA512.Create();
            // The digest is taken over this fixed four-byte array rather than over caller data, so
            // each algorithm always yields the same Base64 string.
            var dataToHash = new byte[] { 4, 8, 16, 32 };
            byte[] resultBytes = hashAlgorithm.ComputeHash(dataToHash);
            return Convert.ToBase64String(resultBytes);
        }


        #endregion

        #region Private methods
        /// <summary>
        /// Metoda koja prikazuje CAPI dijalog za izbor sertifikata.
        /// </summary>
        /// <returns>Selektovani sertifikat.</returns>
        private static X509Certificate2 PickCertificate(StoreLocation location, StoreName name)
        {
            // The store is opened read-only and closed in the finally block, so it is released
            // even if a dialog throws.
            X509Store store = new X509Store(name, location);
            try
            {
                store.Open(OpenFlags.ReadOnly);
                X509Certificate2 result = null;
                // SingleSelection lets the user pick at most one certificate; cancelling gives an
                // empty collection and the method returns null.
                X509Certificate2Collection collection = X509Certificate2UI.SelectFromCollection(store.Certificates, "Izbor sertifikata", "Izaberite elektronski sertifikat za pristup TSA serveru.", X509SelectionFlag.SingleSelection);
                if (collection.Count > 0)
                {
                    result = collection[0];
                }
                // The chosen certificate is shown in the system viewer before it is returned.
                if (result != null)
                {
                    X509Certificate2UI.DisplayCertificate(result);
                }
                return result;

            }
            finally
            {
                store.Close();
            }
        }

        #endregion
        #region Public methods

        /// <summary>
        /// Vraca TSA odgovor kodiran kao Base64 string
        /// </summary>
        /// <param name="hashValue"></param>
        /// <param name="hashAlgoritm"></param>
        /// <param name="nonce"></param>
        /// <param name="OID"></param>
        /// <param name="certReq"></param>
        /// <param name="clientAuthentificationCertificate"></param>
        /// <param name="originalFileName"></param>
        /// <param name="selectedTsaServerAddress"></param>
        /// <param name="authorizationType"></param>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <param name="statusValue"></param>
        /// <returns></returns>
        public string GetTsaToken(string hashValue, string hashAlgoritm, long nonce, string OID, bool certReq,X509Certificate2 clientAuthentificationCertificate, string originalFileName, string selectedTsaServerAddress, Util.ClientAuthorizationType authorizationType,string userName,string password, out int statusValue)
        {
            // Status starts as Error, so every early return or exception path leaves it as Error
            // unless a reply is later parsed.
            statusValue = (int)Util.TimestampOperationStatus.Error;

            byte[] binaryHash = null;
            //Hash vrednost
            if (!string.IsNullOrEmpty(hashValue))
            {
                // The hash is expected as Base64, for example "AAEC" decodes to the bytes 0, 1, 2;
                // invalid Base64 throws a FormatException before any request is built.
                binaryHash = Convert.FromBase64String(hashValue);
            }

            string encodedToken = "";
            //Algoritam za hash

            var tspHashAlgoritm = TspAlgorithms.Sha1;
            // An empty or unrecognised algorithm name leaves the SHA1 default in place.
            if (!string.IsNullOrEmpty(hashAlgoritm))
            {
                switch (hashAlgoritm)
                {
                    case "SHA1":
                        tspHashAlgoritm = TspAlgorithms.Sha1;
                        break;
                    case "GOST R 34.11-94":
                        tspHashAlgoritm = TspAlgorithms.Gost3411;
                        break;
                    case "MD5":
                        tspHashAlgoritm = TspAlgorithms.MD5;
                        break;
                    case "SHA224":
                        tspHashAlgoritm = TspAlgorithms.Sha224;
                        break;
                    case "SHA256":
                        tspHashAlgoritm = TspAlgorithms.Sha256;
                        break;
                    case "SHA384":
                        tspHashAlgoritm = TspAlgorithms.Sha384;
                        break;
                    case "SHA512":
                        tspHashAlgoritm = TspAlgorithms.Sha512;
                        break;
                    case "RIPEMD128":
                        tspHashAlgoritm = TspAlgorithms.RipeMD128;
                        break;
                    case "RIPEMD160":
                        tspHashAlgoritm = TspAlgorithms.RipeMD160;
                        break;
                    case "RIPEMD256":
                        tspHashAlgoritm = TspAlgorithms.RipeMD256;
                        break;
                }
            }
            string reqPolicy = "";
            if (!string.IsNullOrEmpty(OID))
                reqPolicy = OID;

            var reqgen = new TimeStampRequestGenerator();

            reqgen.SetCertReq(certReq);

            // An OID that BouncyCastle cannot parse is reported with the same message as a policy
            // mismatch.
            if (!string.IsNullOrEmpty(reqPolicy))
            {
                try
                {
                    reqgen.SetReqPolicy(reqPolicy);
                }
                catch (Exception ex) { throw new Exception("Uneli ste neispravan TSA Policy OID."); }
            }

            TimeStampRequest request = null;
            // -1 means no nonce; any other value, including 0, is encoded into the request as a
            // BigInteger.
            if (nonce != -1)
                request = reqgen.Generate(tspHashAlgoritm, binaryHash, BigInteger.ValueOf(nonce));
            else request = reqgen.Generate(tspHashAlgoritm, binaryHash);

            // Re-parses the encoded request and compares the policy it now carries with the
            // requested string, so an OID that does not come back unchanged is rejected before
            // anything is sent.
            TimeStampRequest checkRequest = new TimeStampRequest(request.GetEncoded());
            if (checkRequest != null)
            {
                if (checkRequest.ReqPolicy != null)
                {
                    if (checkRequest.ReqPolicy.ToString() != reqPolicy)
                    {
                        throw new Exception("Uneli ste neispravan TSA Policy OID.");
                    }
                }
            }

            try
            {
                // Saving the request is optional: if the dialog is cancelled nothing is written
                // and the request is still sent.
                using (var sdg = new SaveFileDialog { Filter = "Time-Stamp Request (*.tsq)|*.tsq" })
                {
                    sdg.FileName = originalFileName + "-TSA-Request";
                    if (sdg.ShowDialog() == DialogResult.OK)
                    {
                        // The old file is deleted first because FileMode.CreateNew throws if the
                        // file already exists.
                        if (File.Exists(sdg.FileName))
                            File.Delete(sdg.FileName);
                        var sourceBytes = request.GetEncoded();
                        using (var fs = File.Open(sdg.FileName, FileMode.CreateNew))
                        {
                            fs.Write(sourceBytes, 0, sourceBytes.Length);
                        }
                        MessageBox.Show("TSA Request je snimljen.", "Obaveštenje", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure while saving stops the whole operation: no request is sent, "" is
                // returned and the status stays Error.
                MessageBox.Show("TSA Request ne može da se snimi.", "Greška", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return encodedToken;
            }

            // In certificate mode the passed-in certificate is always replaced by the user's pick
            // from the CurrentUser personal store, which may be null.
            if(authorizationType==Util.ClientAuthorizationType.ClientCertificate )
            {
                clientAuthentificationCertificate = PickCertificate(StoreLocation.CurrentUser, StoreName.My);
            }

            // ServicePointManager settings are process-wide, so this callback then applies to
            // every later HTTPS request in the application, not just this one.
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(MyCertValidationCb);
            var derEncoded = request.GetEncoded();
            HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(selectedTsaServerAddress);
            // Any non-empty proxy string is turned into a Uri; credentials are attached only when
            // a proxy user name is configured.
            if (!string.IsNullOrEmpty(LocalProxyServer))
            {
                var proxy = new WebProxy();
                proxy.Address = new Uri(LocalProxyServer);
                if (!string.IsNullOrEmpty(LocalUsername) && LocalProxyPassword != null)
                {
                    proxy.Credentials = new NetworkCredential(LocalUsername, LocalProxyPassword);
                }
                httpRequest.Proxy = proxy;
            }
            httpRequest.Method = "POST";
            httpRequest.ContentType = "application/timestamp-query";
            // Basic authentication sends Base64 of "user:password" in ASCII, for example
            // "user:pass" becomes "dXNlcjpwYXNz".
            if(authorizationType == Util.ClientAuthorizationType.UsernamePassword)
                httpRequest.Headers.Add("Authorization", "Basic " + Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(userName + ":" + password)));


            // ContentLength must equal the bytes written to the request stream below, which are
            // the same DER bytes.
            httpRequest.ContentLength = derEncoded.Length;

            // The certificate is attached only when certificate mode is selected and the user
            // actually picked one.
            if (authorizationType==Util.ClientAuthorizationType.ClientCertificate && clientAuthentificationCertificate != null)
            {
                System.Security.Cryptography.X509Certificates.X509Certificate certificateToSend = new System.Security.Cryptography.X509Certificates.X509Certificate(clientAuthentificationCertificate.RawData);
                httpRequest.ClientCertificates.Add(certificateToSend);
            }


            Stream postDataStream = httpRequest.GetRequestStream();

            postDataStream.Write(derEncoded, 0, derEncoded.Length);
            postDataStream.Close();

            // Network errors and HTTP error statuses surface here as WebException, which is not
            // caught in this method.
            HttpWebResponse httpResponse = (HttpWebResponse)httpRequest.GetResponse();

            if (httpResponse == null)
                statusValue = (int)Util.TimestampOperationStatus.Error;
            else
            {
                // The whole reply is parsed into a TimeStampResponse before the stream is closed.
                Stream responseStream = new BufferedStream(httpResponse.GetResponseStream());
                TimeStampResponse response = new TimeStampResponse(responseStream);
                responseStream.Close();
                try
                {
                    // The Base64 reply is captured before validation, so a reply that fails
                    // Validate is still returned, with status InvalidResponse.
                    encodedToken = Convert.ToBase64String(response.GetEncoded());
                    response.Validate(request);
                    // Only Granted counts as success; any other PKI status, including granted with
                    // modifications, becomes Error.
                    if (response.Status == (int)PkiStatus.Granted)
                    {
                        statusValue = (int)Util.TimestampOperationStatus.Success;
                    }

                    else
                    {
                        statusValue = (int)Util.TimestampOperationStatus.Error;
                    }
                }
                catch (TspValidationException)
                {
                    // TspValidationException means the reply does not match the request, for
                    // example a different hash or nonce.
                    statusValue = (int)Util.TimestampOperationStatus.InvalidResponse;
                }
                catch (Exception ex)
                {
                    // Exceptions other than validation failures propagate to the caller, with the
                    // status still at Error.
                    throw ex;
                }
            }
            return encodedToken;
        }

        /// <summary>
        /// Sends a request to the first configured address with no proxy, client certificate or
        /// Basic authentication, and returns the parsed response itself instead of Base64.
        /// </summary>
        public TimeStampResponse GetTsaTokenObject(string hashValue, string hashAlgoritm, int nonce, string OID, bool certReq, out int statusValue)
        {
            statusValue = (int)Util.TimestampOperationStatus.Error;
            byte[] binaryHash = null;
            //Hash vrednost
            if (!string.IsNullOrEmpty(hashValue))
            {
                binaryHash = Convert.FromBase64String(hashValue);
            }
            //Algoritam za hash

            var tspHashAlgoritm = TspAlgorithms.Sha1;
            // This mapping lacks the RIPEMD names that GetTsaToken accepts, so here they fall back
            // to SHA1 like any unknown name.
            if (!string.IsNullOrEmpty(hashAlgoritm))
            {
                switch (hashAlgoritm)
                {
                    case "SHA1":
                        tspHashAlgoritm = TspAlgorithms.Sha1;
                        break;
                    case "GOST R 34.11-94":
                        tspHashAlgoritm = TspAlgorithms.Gost3411;
                        break;
                    case "MD5":
                        tspHashAlgoritm = TspAlgorithms.MD5;
                        break;
                    case "SHA224":
                        tspHashAlgoritm = TspAlgorithms.Sha224;
                        break;
                    case "SHA256":
                        tspHashAlgoritm = TspAlgorithms.Sha256;
                        break;
                    case "SHA384":
                        tspHashAlgoritm = TspAlgorithms.Sha384;
                        break;
                    case "SHA512":
                        tspHashAlgoritm = TspAlgorithms.Sha512;
                        break;
                }
            }
            //Return string
            TimeStampResponse response = null;
            string encodedToken = "";
            string reqPolicy = "";
            if (!string.IsNullOrEmpty(OID))
                reqPolicy = OID;

            var reqgen = new TimeStampRequestGenerator();

            reqgen.SetCertReq(certReq);

            // Unlike GetTsaToken, an unparseable OID throws BouncyCastle's own exception and the
            // encoded policy is not re-checked.
            if (!string.IsNullOrEmpty(reqPolicy))
                reqgen.SetReqPolicy(reqPolicy);

            TimeStampRequest request = null;
            // As in GetTsaToken, -1 means no nonce; the int is widened to the BigInteger value.
            if (nonce != -1)
                request = reqgen.Generate(tspHashAlgoritm, binaryHash, BigInteger.ValueOf(nonce));
            else request = reqgen.Generate(tspHashAlgoritm, binaryHash);

            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(MyCertValidationCb);
            var derEncoded = request.GetEncoded();
            // Uses TsaServerAddress, that is the first entry in the TsaServerAddress setting.
            HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(TsaServerAddress);

            httpRequest.Method = "POST";
            httpRequest.ContentType = "application/timestamp-query";
            httpRequest.ContentLength = derEncoded.Length;

            Stream postDataStream = httpRequest.GetRequestStream();


            postDataStream.Write(derEncoded, 0, derEncoded.Length);
            postDataStream.Close();

            // A failed HTTP exchange throws here, so the caller gets an exception rather than a
            // status code.
            HttpWebResponse httpResponse = (HttpWebResponse)httpRequest.GetResponse();

            if (httpResponse == null)
                statusValue = (int)Util.TimestampOperationStatus.Error;
            else
            {
                Stream responseStream = new BufferedStream(httpResponse.GetResponseStream());
                response = new TimeStampResponse(responseStream);
                responseStream.Close();
                try
                {
                    // Validation runs before anything else in the try block, so any exception
                    // there, whether from validation or encoding, maps to InvalidResponse.
                    response.Validate(request);
                    encodedToken = Convert.ToBase64String(response.GetEncoded());
                    if (response.Status == (int)PkiStatus.Granted)
                    {
                        statusValue = (int)Util.TimestampOperationStatus.Success;

                    }

                    else
                    {
                        statusValue = (int)Util.TimestampOperationStatus.Error;

                    }
                }
                catch (Exception ex)
                {
                    // The status alone marks the reply as invalid; the parsed response object is
                    // still returned below.
                    statusValue = (int)Util.TimestampOperationStatus.InvalidResponse;
                }
            }
            // Returns null only when no response was obtained; callers must check statusValue
            // before trusting the object.
            return response;
        }


        /// <summary>
        /// Accepts the server's TLS certificate only when the platform reported no policy errors,
        /// which means a valid chain and a matching host name.
        /// </summary>
        public static bool MyCertValidationCb(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None; 
        }
        #endregion

    }
}
