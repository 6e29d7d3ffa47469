using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace TsaClientApplication.Tests
{
    public class Form1Tests
    {
        [Fact]
        public void ServerListShowsConfiguredAddresses()
        {
            using (var form = new Form1())
            {
                form.Show();
                var servers = (ComboBox)form.Controls.Find("comboBoxTsaServer", true)[0];
                Assert.Equal(new[] { "http://127.0.0.1:3161/tsa" }, servers.Items.Cast<string>());
            }
        }
    }
}
