using System.Windows.Forms;
using PrinoVex.Recovery.EDB.Presentation;
using PrinoVex.UIFramework;
using Xunit;

namespace EdbConverter.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainWindowHostsQuickLinksAndShowsConfiguredTitle()
        {
            Settings.decryptConfigSection("appSettings", typeof(Frmain).Assembly.Location);
            using (Frmain form = new Frmain())
            {
                Assert.Equal(Settings.GetSettingValue("ProductName"), form.Text);
                Assert.Equal("PrinoVex Exchange Recovery", form.Text);
                Assert.Contains(Descendants(form), c => c is QuickLinks);
            }
        }

        static System.Collections.Generic.IEnumerable<Control> Descendants(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control d in Descendants(c)) yield return d;
            }
        }
    }
}
