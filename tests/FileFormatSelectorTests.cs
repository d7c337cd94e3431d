/*
 * Shows the format dialog, checks its OK button lies wholly inside the client area, and confirms
 * that closing without a choice leaves it open, while choosing a format and pressing OK hides it
 * and reports the format last ticked.
 */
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
                Button ok = (Button)dialog.Controls.Find("OKButton", true)[0];
                Assert.True(ok.Visible);
                // OK's bounds go to screen coordinates and back into the dialog's client
                // coordinates, so a clipped button fails.
                Assert.True(dialog.ClientRectangle.Contains(dialog.RectangleToClient(ok.RectangleToScreen(ok.ClientRectangle))));
                dialog.Close();
                // Close is refused until a format has been chosen.
                Assert.True(dialog.Visible);

                ((RadioButton)dialog.Controls.Find("rad32BitFormat", true)[0]).Checked = true;
                ((RadioButton)dialog.Controls.Find("rad64BitFormat", true)[0]).Checked = true;
                ok.PerformClick();

                Assert.False(dialog.Visible);
                Assert.Equal(FileFormat._64BitFormat, dialog.FileFormat);
            }
        }
    }
}
