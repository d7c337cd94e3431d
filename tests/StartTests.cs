/*
 * Tests the main window and its menu: the title and quick links panel come from settings, and
 * opening a generated EDB file fills the folder tree with its mailboxes while reporting progress.
 * Closing the file disposes the view, brings the quick links back and empties the shared mailbox
 * table. The Visit Website menu item is checked by putting a stub xdg-open first on PATH and
 * reading back the argument it records.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using PrinoVex.Recovery.Edb;
using PrinoVex.Recovery.EDB.Controls;
using PrinoVex.Recovery.EDB.Presentation;
using PrinoVex.UIFramework;
using Xunit;

namespace EdbConverter.Tests
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel, which these tests need because they
    /// share the static mailbox table and change the process-wide PATH.
    /// </summary>
    [Collection("EDB engine")]
    public class StartTests
    {
        public StartTests()
        {
            // xUnit builds a new instance for each test, so the appSettings section is decrypted
            // before every test, ahead of any settings read.
            Settings.decryptConfigSection("appSettings", typeof(Frmain).Assembly.Location);
        }

        [Fact]
        public void MainWindowHostsQuickLinksAndShowsConfiguredTitle()
        {
            using (Frmain form = new Frmain())
            {
                Assert.Equal(Settings.GetSettingValue("ProductName"), form.Text);
                // The title must match both the setting and this literal, so the test also pins
                // the configured product name.
                Assert.Equal("PrinoVex Exchange Recovery", form.Text);
                Assert.Contains(Descendants(form), c => c is QuickLinks);
            }
        }

        [Fact]
        public void MainWindowOpensAnEdbFileShowsItsMailboxesAndClosesIt()
        {
            string dir = Path.Combine(Path.GetTempPath(), "start-" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            // Gives this thread a WinForms synchronization context, so Application.DoEvents below
            // can dispatch work posted to it.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            using (Frmain form = new Frmain())
            {
                form.Show();
                int percent = 0;
                OutlookView view = form.OpenEdbFile(EdbSample.WritePrivate(dir, 8192), "", false, false);
                view.UpdateFrmProgressEvent += (message, p, failed) => percent = p;
                // Waits at most 600 × 20 ms = 12 seconds for the last progress report to reach 100
                // percent.
                for (int i = 0; i < 600 && percent < 100; i++) { Application.DoEvents(); Thread.Sleep(20); }
                // One more pump handles messages queued after the final progress report.
                Application.DoEvents();

                Assert.Contains(view, Descendants(form));
                // Sorting makes the check independent of the order in which mailboxes are added
                // under the root node.
                Assert.Equal(new[] { "Alice Archer", "Bob Baker" }, view.folderTree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text).OrderBy(t => t));
                Assert.Contains("completed successfully", Descendants(form).OfType<StatusStrip>().Single().Items[0].Text);

                form.CloseEdbFile();
                Assert.True(view.IsDisposed);
                Assert.Contains(Descendants(form), c => c is QuickLinks);
                Assert.Empty(EdbMailbox.hshMailbox);
            }
            // Runs after the using block, so the form is disposed before its files are removed.
            Directory.Delete(dir, true);
        }

        [Fact]
        public void HelpVisitWebsiteHandsTheWebsiteAddressToXdgOpen()
        {
            string dir = Path.Combine(Path.GetTempPath(), "xdg-" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            string script = Path.Combine(dir, "xdg-open"), record = Path.Combine(dir, "opened");
            // The script writes to a temporary name and then renames it, so the poll below never
            // reads a half-written record.
            File.WriteAllText(script, "#!/bin/sh\necho \"$1\" > \"" + record + ".tmp\" && mv \"" + record + ".tmp\" \"" + record + "\"\n");
            System.Diagnostics.Process.Start("chmod", "+x " + script).WaitForExit();
            string path = System.Environment.GetEnvironmentVariable("PATH");
            // Prepending the directory makes this stub the first xdg-open found on PATH.
            System.Environment.SetEnvironmentVariable("PATH", dir + ":" + path);
            try
            {
                using (Frmain form = new Frmain())
                {
                    ToolStripMenuItem help = form.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "&Help");
                    help.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == "&Visit Website").PerformClick();
                    // Polls for up to 250 × 20 ms = 5 seconds, because the stub runs as a separate
                    // process.
                    for (int i = 0; i < 250 && !File.Exists(record); i++) Thread.Sleep(20);
                    // Trim removes the newline that echo adds.
                    Assert.Equal(Settings.GetSettingValue("Website"), File.ReadAllText(record).Trim());
                }
            }
            finally
            {
                // PATH is restored in finally, so a failed assertion does not leave later tests
                // using the stub.
                System.Environment.SetEnvironmentVariable("PATH", path);
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// Walks the control tree depth-first, returning each child before its own descendants and
        /// leaving out the parent itself.
        /// </summary>
        static IEnumerable<Control> Descendants(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control d in Descendants(c)) yield return d;
            }
        }
    }
}
