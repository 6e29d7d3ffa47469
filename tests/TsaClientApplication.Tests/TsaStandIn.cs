using System;
using System.Diagnostics;
using System.IO;

namespace TsaClientApplication.Tests
{
    /// <summary>Starts stubs/tsa_server.py on the settings' port (anonymous) and on the next one (Basic user name and password).</summary>
    public sealed class TsaStandIn : IDisposable
    {
        /// <summary>
        /// The anonymous port matches the address in the test settings. The login server takes the
        /// next port.
        /// </summary>
        public const string Address = "http://127.0.0.1:3161/tsa", LoginAddress = "http://127.0.0.1:3162/tsa";
        public const string User = "korisnik", Password = "lozinka";
        readonly Process[] servers;

        public TsaStandIn()
        {
            // Both start before any test runs. Reading their first line blocks until each one
            // listens.
            servers = new[] { Start("3161"), Start("3162 --user " + User + " --password " + Password) };
            foreach (var server in servers)
                server.StandardOutput.ReadLine(); // it prints a line once it listens
        }

        static Process Start(string arguments)
        {
            // The script is looked up five levels above the test binaries' folder.
            var script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "stubs", "tsa_server.py");
            // Redirecting output requires UseShellExecute to be false.
            return Process.Start(new ProcessStartInfo("python3", "\"" + Path.GetFullPath(script) + "\" " + arguments) { UseShellExecute = false, RedirectStandardOutput = true });
        }

        public void Dispose()
        {
            foreach (var server in servers)
                Process.Start("kill", server.Id.ToString()).WaitForExit(); // SIGTERM: the stand-in removes its folder
            foreach (var server in servers)
                server.WaitForExit();
        }
    }
}
