/*
 * Starts the Windows Forms client: points the configuration file at a text file, then runs Form1.
 */
using System;
using System.Windows.Forms;
using Org.BouncyCastle.Security;


namespace TsaClientApplication
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
           
            // Set before any configuration read so settings come from this file.
            AppDomain.CurrentDomain.SetData("APP_CONFIG_FILE", "Time-Stamp konfiguracija.txt");
            
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}
