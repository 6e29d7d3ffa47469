/*
 * Calls TimeStampServerWrapper against the two servers that the TsaStandIn fixture starts once for
 * this class, and against a one-shot HttpListener. The tests check the status the wrapper reports,
 * the request file it saves, its refusal of a malformed policy OID, and how
 * TimeStampResponseUserFriendly shows the results. Message boxes the wrapper opens are answered
 * through ModalDialogs. One test runs the wrapper in a second AppDomain with an edited
 * configuration file to see which of several configured servers it uses.
 */
using System;
using System.IO;
using System.Net;
using DataModel;
using Org.BouncyCastle.Tsp;
using Util;
using Xunit;

namespace TsaClientApplication.Tests
{
    public class TimeStampServerWrapperTests : IClassFixture<TsaStandIn>
    {
        /// <summary>
        /// Computed once and shared by all tests; the first test checks that the saved request's
        /// imprint equals these bytes once decoded.
        /// </summary>
        static readonly string Hash = TimeStampServerWrapper.GetHashBase64("SHA256");

        static TimeStampResponse GetTsaToken(string address, ClientAuthorizationType authorization, string password, out int status, string originalFileName = "dokument.txt", string policy = "")
        {
            // Sends nonce 12345 with the caller's address, credentials and file name, then decodes
            // the Base64 result into a response.
            var encoded = new TimeStampServerWrapper().GetTsaToken(Hash, "SHA256", 12345, policy, true, null, originalFileName, address, authorization, TsaStandIn.User, password, out status);
            return new TimeStampResponse(Convert.FromBase64String(encoded));
        }

        [Fact]
        public void GetTsaTokenSavesRequestAndIsGranted()
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            int status = -1;
            TimeStampResponse response = null;
            // The file name points into a new temporary folder, so the saved request lands there.
            // Save is pressed without typing a name, and the one message box is closed and its
            // caption returned.
            var captions = ModalDialogs.Answer(() => response = GetTsaToken(TsaStandIn.Address, ClientAuthorizationType.Anonymous, "", out status, Path.Combine(folder, "dokument.txt")), "Save");

            Assert.Equal(new[] { "Obaveštenje" }, captions);
            // The request file takes the document's name followed by "-TSA-Request"; the first
            // match is read.
            var saved = new TimeStampRequest(File.ReadAllBytes(Directory.GetFiles(folder, "dokument.txt-TSA-Request*")[0]));
            Assert.Equal(Convert.FromBase64String(Hash), saved.GetMessageImprintDigest());
            Assert.Equal((int)TimestampOperationStatus.Success, status);
            Directory.Delete(folder, true);

            var friendly = new TimeStampResponseUserFriendly();
            friendly.CreateUserFrindlyTimeStampResponse(response);
            var token = friendly.TimeStampTokenInfo;
            Assert.Equal("Granted (0)", CommonUtilities.TimeStampTokenStatusString(friendly.ResponseStatus.ToString()));
            Assert.Equal("1.2.3.4.1", token.TSAPolicyOID);
            Assert.Equal(12345, token.Nonce);
            // The tests expect accuracy of 1 second, 500 milliseconds and 100 microseconds.
            Assert.Equal(new int?[] { 1, 500, 100 }, new[] { token.AccurencySeconds, token.AccurencyMillis, token.AccurencyMicros });
            Assert.True(token.Ordering);
            Assert.Equal("CN=TSA stand-in,O=TSA stand-in,C=RS", token.TSACertificateSubjectNameCustom);
            Assert.Equal("sha256RSA", token.TSTSignatureAlgoritm);
            Assert.Equal("sha256", token.MessageImprintHashAlgoritm);
            Assert.True((DateTime.UtcNow - token.GenerationTime).TotalMinutes < 5);
            // The token is expected to carry three certificates.
            Assert.Equal(3, response.TimeStampToken.GetCertificates("Collection").GetMatches(null).Count);
        }

        [Fact]
        public void GetTsaTokenWithUserNameAndPassword()
        {
            int status = -1;
            var captions = ModalDialogs.Answer(() => GetTsaToken(TsaStandIn.LoginAddress, ClientAuthorizationType.UsernamePassword, TsaStandIn.Password, out status));
            // With the right password no message box appears, so no caption is returned.
            Assert.Empty(captions);
            Assert.Equal((int)TimestampOperationStatus.Success, status);

            WebException refused = null;
            // A wrong password lets a WebException with HTTP 401 escape the wrapper; Answer still
            // closes any box shown meanwhile.
            ModalDialogs.Answer(() => refused = Assert.Throws<WebException>(() => GetTsaToken(TsaStandIn.LoginAddress, ClientAuthorizationType.UsernamePassword, "pogresna", out status)));
            Assert.Equal(HttpStatusCode.Unauthorized, ((HttpWebResponse)refused.Response).StatusCode);
        }

        [Fact]
        public void GetTsaTokenResponseForAnotherRequestIsInvalid()
        {
            // a server that answers with a token for another hash and without the nonce
            var reply = TacTests.Response(false).GetEncoded();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:3163/tsa/");
            listener.Start();
            // Serves exactly one request, and the listener is closed once the call returns.
            listener.GetContextAsync().ContinueWith(request =>
            {
                request.Result.Response.OutputStream.Write(reply, 0, reply.Length);
                request.Result.Response.Close();
            });
            int status = -1;
            ModalDialogs.Answer(() => GetTsaToken("http://127.0.0.1:3163/tsa/", ClientAuthorizationType.Anonymous, "", out status));
            listener.Close();
            // A mismatched token gives InvalidResponse as the status rather than an exception.
            Assert.Equal((int)TimestampOperationStatus.InvalidResponse, status);
        }

        [Fact]
        public void InvalidPolicyOidIsRefusedBeforeSending()
        {
            int status;
            // The address can't be reached, so this exact message shows the OID was refused before
            // any connection.
            var error = Assert.Throws<Exception>(() => GetTsaToken("http://tsa.invalid/tsa", ClientAuthorizationType.Anonymous, "", out status, policy: "nije.oid"));
            Assert.Equal("Uneli ste neispravan TSA Policy OID.", error.Message);
        }

        [Fact]
        public void GetTsaTokenObjectIsValidatedAgainstItsRequest()
        {
            int status;
            // No address is passed; the configured server answers, and the requested policy comes
            // back in the token.
            var response = new TimeStampServerWrapper().GetTsaTokenObject(Hash, "SHA256", 7, "1.2.3.4.2", true, out status);
            Assert.Equal((int)TimestampOperationStatus.Success, status);
            Assert.Equal("1.2.3.4.2", response.TimeStampToken.TimeStampInfo.Policy);
        }

        [Fact]
        public void GetTsaTokenObjectGoesToTheFirstOfSeveralConfiguredServers()
        {
            var settings = Path.GetTempFileName();
            // The configuration's server entry is rewritten to list both addresses separated by
            // ';'. The second entry is the server that needs a user name and password, so Success
            // points to the first.
            File.WriteAllText(settings, File.ReadAllText(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile).Replace(TsaStandIn.Address, TsaStandIn.Address + ";" + TsaStandIn.LoginAddress));
            // The new domain reads the rewritten file, and its status comes back through SetData
            // and GetData, since the callback returns nothing.
            var domain = AppDomain.CreateDomain("settings", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = settings });
            domain.DoCallBack(GetTsaTokenObjectFromConfiguredServer);
            Assert.Equal((int)TimestampOperationStatus.Success, domain.GetData("status"));
            // The domain is unloaded before its configuration file is deleted.
            AppDomain.Unload(domain);
            File.Delete(settings);
        }

        static void GetTsaTokenObjectFromConfiguredServer()
        {
            int status;
            new TimeStampServerWrapper().GetTsaTokenObject(Hash, "SHA256", 7, "", true, out status);
            AppDomain.CurrentDomain.SetData("status", status);
        }

        [Fact]
        public void RefusedPolicyGivesRejectionWithFailureInfo()
        {
            int status;
            var friendly = new TimeStampResponseUserFriendly();
            friendly.CreateUserFrindlyTimeStampResponse(new TimeStampServerWrapper().GetTsaTokenObject(Hash, "SHA256", -1, "1.2.3.9", false, out status));
            Assert.Equal((int)TimestampOperationStatus.Error, status);
            Assert.Equal("Rejection (2)", CommonUtilities.TimeStampTokenStatusString(friendly.ResponseStatus.ToString()));
            Assert.Equal("unacceptedPolicy (15)", CommonUtilities.TimeStampTokenFailureStatusInfo(friendly.ResponseFailureInformation.ToString()));
            Assert.Null(friendly.TimeStampTokenInfo);
        }
    }
}
