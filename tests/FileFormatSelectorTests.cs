using System.Windows.Forms;
using PrinoVex.Recovery.EDB.Presentation;
using PrinoVex.Recovery.EdbExportLib;
using PrinoVex.UIFramework;
using Xunit;

namespace EdbConverter.Tests
{
    public class FileFormatSelectorTests
    {
        [Fact]
        public void StaysOpenUntilAFormatIsChosenThenReportsIt()
        {
            Settings.decryptConfigSection("appSettings", typeof(Frmain).Assembly.Location);
            using (FileFormatSelector dialog = new FileFormatSelector())
            {
                dialog.Show();
                dialog.Close();
                Assert.True(dialog.Visible);

                ((RadioButton)dialog.Controls.Find("rad32BitFormat", true)[0]).Checked = true;
                ((RadioButton)dialog.Controls.Find("rad64BitFormat", true)[0]).Checked = true;
                ((Button)dialog.Controls.Find("OKButton", true)[0]).PerformClick();

                Assert.False(dialog.Visible);
                Assert.Equal(FileFormat._64BitFormat, dialog.FileFormat);
            }
        }
    }
}
