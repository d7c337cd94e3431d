/*
 * Drives the export progress control and the export view over a sample private store, written to a
 * temporary folder and scanned by the engine in the constructor, and checks grid cells, written
 * files and alert captions. Each test builds its mailbox map with Tick, hands it to Start or to a
 * view, then pumps the UI with RunToEnd until the background worker is idle. Meanwhile the answer
 * timer closes every message box it finds and records its caption in order. xUnit builds a new
 * instance per test, so each one gets a fresh store and an empty output folder, which Dispose
 * removes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PrinoVex.Recovery.Edb;
using PrinoVex.Recovery.EDB.Controls;
using PrinoVex.Recovery.EDB.Presentation;
using PrinoVex.UIFramework;
using Xunit;

namespace EdbConverter.Tests
{
    /// <summary>The export view and its progress control on a scanned sample store, exporting to PST files.
    /// A timer answers the alerts (message boxes) and records their captions.</summary>
    [Collection("EDB engine")]
    public class ExportViewTests : IDisposable
    {
        /// <summary>
        /// Unique per test instance; it holds the sample store and every export output, and Dispose
        /// deletes it recursively.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "export-" + Guid.NewGuid().ToString("N"));
        readonly Form form = new Form();
        readonly List<string> alerts = new List<string>();
        /// <summary>
        /// As a WinForms timer it ticks only while messages are pumped, which RunToEnd, ShowDialog
        /// and the view's modal loop do.
        /// </summary>
        readonly Timer answer = new Timer { Interval = 50 };

        public ExportViewTests()
        {
            // The appSettings section is decrypted from the program assembly's config before the
            // configuration file is read.
            Settings.decryptConfigSection("appSettings", typeof(Frmain).Assembly.Location);
            ConfigurationManager.ReadConfigFile();
            Directory.CreateDirectory(dir);
            // Closes any engine left open by an earlier test so CreateEdbInstance starts a new
            // one; the shared Collection keeps classes using the engine from running in parallel.
            EdbEngine.CloseEDBEngine();
            // The scan must succeed here because Tick later looks up mailboxes of this store by id
            // through EdbMailbox.hshMailbox.
            Assert.True(EdbEngine.CreateEdbInstance(EdbSample.WritePrivate(dir, 8192), null).InitPrivateStore());
            answer.Tick += delegate
            {
                // Alerts are matched by form type name, so the host form, the main window and the
                // view are never closed by the timer.
                Form alert = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                if (alert == null) return;
                // The caption is taken before Close; the tests compare the whole list in the order
                // the alerts appeared.
                alerts.Add(alert.Text);
                alert.Close();
            };
            answer.Start();
        }

        public void Dispose()
        {
            // The timer goes first so no tick closes forms while the host is disposed; the engine
            // is closed before the folder holding its store is deleted.
            answer.Dispose();
            form.Dispose();
            EdbEngine.CloseEDBEngine();
            Directory.Delete(dir, true);
        }

        /// <summary>Ticks every folder of the mailboxes, as ticking a mailbox in the tree does.</summary>
        static Hashtable Tick(params string[] mailboxIds)
        {
            // Maps each mailbox's display name to the list of all its folder ids, the shape both
            // StartExport and m_hshMailboxes receive.
            Hashtable ticked = new Hashtable();
            foreach (string id in mailboxIds)
            {
                EdbMailbox mailbox = (EdbMailbox)EdbMailbox.hshMailbox[id];
                // Keyed by name, not id, so two ids sharing a display name would keep only the
                // later one's folders.
                ticked[mailbox.strMailBoxName] = mailbox.MailBoxFolders.Keys.Cast<string>().ToList();
            }
            return ticked;
        }

        /// <summary>Shows the control with a row per mailbox (as ExportView fills it) and starts the export: to PST
        /// files in dir, or with accounts to their Exchange mailboxes.</summary>
        ExportProgress Start(Hashtable ticked, ArrayList accounts = null)
        {
            // dir is the destination only for the PST export; with accounts the destination passed
            // is empty.
            ExportProgress progress = new ExportProgress(accounts == null ? dir : "", false);
            form.Controls.Add(progress);
            form.Show();
            foreach (string name in ticked.Keys)
                progress.dataGridViewExport.Rows.Add(name, null, "0", "0", "0", "0", "0", "0");
            // The cast selects the OutlookView overload; a bare null would match both StartExport
            // overloads and not compile.
            if (accounts == null)
                progress.StartExport(ticked, (OutlookView)null);
            else
                progress.StartExport(ticked, accounts);
            return progress;
        }

        /// <summary>Runs the UI until the export and its closing alert are over.</summary>
        static void RunToEnd(ExportProgress progress)
        {
            // Waits at most two minutes for the worker, then pumps one more second because the
            // completion handler and its alert still have to run on the UI thread after IsBusy
            // turns false.
            DateTime deadline = DateTime.Now.AddMinutes(2);
            while (progress.backgroundWorkerForExport.IsBusy && DateTime.Now < deadline)
                Application.DoEvents();
            for (deadline = DateTime.Now.AddSeconds(1); DateTime.Now < deadline; )
                Application.DoEvents();
        }

        /// <summary>
        /// Skips the name column and returns status followed by the six counts; a cell holding a
        /// non-string value would throw on the cast.
        /// </summary>
        static string[] Cells(DataGridViewRow row)
        {
            return row.Cells.Cast<DataGridViewCell>().Skip(1).Select(c => (string)c.Value).ToArray();
        }

        [Fact]
        public void ExportsTheTickedMailboxToPstAndCountsItsItems()
        {
            ExportProgress progress = Start(Tick(EdbSample.MailboxA));
            RunToEnd(progress);

            // The first count is one per folder plus SentCount (a SentCount of 2 gives "3"); each
            // of the other five columns counts one item.
            Assert.Equal(new[] { "Completed", (1 + EdbSample.SentCount).ToString(), "1", "1", "1", "1", "1" }, Cells(progress.dataGridViewExport.Rows[0]));
            Assert.Equal(new[] { "PRINOVEX " + PrinoVex.Recovery.EDB.Message.PRODUCT_NAME }, alerts);
            // The PST is named after the mailbox display name.
            Assert.Equal(new[] { "Alice Archer.pst" }, Directory.GetFiles(dir, "*.pst").Select(Path.GetFileName));
            // Folder contents are read back from text files under a ".pst.folders" directory
            // beside the PST; the Inbox holds exactly one file starting with "#0".
            string inbox = Path.Combine(dir, "Alice Archer.pst.folders", "Top of Personal Folders", "Inbox");
            Assert.Contains("Quarterly report", File.ReadAllText(Directory.GetFiles(inbox, "#0*.txt").Single()));
        }

        [Fact]
        public void StopExportStopsTheExport()
        {
            // Two mailboxes, so stopping during the first leaves the second one untouched.
            ExportProgress progress = Start(Tick(EdbSample.MailboxA, EdbSample.MailboxB));
            progress.dataGridViewExport.CellValueChanged += delegate (object sender, DataGridViewCellEventArgs e)
            {
                // The first change to any count column stops the export; the asserts then expect
                // row 0 "Stopped", row 1 never started, one PST and no alert.
                if (e.ColumnIndex >= 2) progress.StopExport();
            };
            RunToEnd(progress);

            Assert.Empty(alerts);
            Assert.Equal("Stopped", progress.dataGridViewExport.Rows[0].Cells[1].Value);
            Assert.Null(progress.dataGridViewExport.Rows[1].Cells[1].Value);
            Assert.Single(Directory.GetFiles(dir, "*.pst"));
        }

        /// <summary>To the Exchange mailbox of the account typed for the mailbox: the directory stand-in (started by
        /// RunTests) gives bob's legacyExchangeDN and server EXCH01, the Redemption stand-in's server keeps his store.</summary>
        [Fact]
        public void WithAccountsExportsToTheirExchangeMailboxes()
        {
            // The server folder and a folder named after the account's DN, slashes escaped as %2F,
            // must exist before the export writes the account's store into it.
            string server = Path.Combine(dir, "EXCH01");
            string bob = Path.Combine(server, "/o=PrinoVex/ou=Exchange Administrative Group (FYDIBOHF23SPDLT)/cn=Recipients/cn=bob".Replace("/", "%2F"));
            Directory.CreateDirectory(bob);
            Environment.SetEnvironmentVariable("REDEMPTION_EXCHANGE_SERVER", server);
            try
            {
                ExportProgress progress = Start(Tick(EdbSample.MailboxA), new ArrayList { "bob" });
                RunToEnd(progress);

                Assert.Equal(new[] { "Completed", (1 + EdbSample.SentCount).ToString(), "1", "1", "1", "1", "1" }, Cells(progress.dataGridViewExport.Rows[0]));
                string inbox = Path.Combine(bob, "Top of Information Store", "Inbox");
                Assert.Contains("Quarterly report", File.ReadAllText(Directory.GetFiles(inbox, "#0*.txt").Single()));
            }
            finally
            {
                // Cleared in finally so later tests in the same process do not write to this
                // folder.
                Environment.SetEnvironmentVariable("REDEMPTION_EXCHANGE_SERVER", null);
            }
        }

        /// <summary>Under another brand the view shows ExportingData; an export started from the options page
        /// (its Export button's event) lists the mailboxes in it and exports them.</summary>
        [Fact]
        public void OtherBrandExportFromTheOptionsListsAndExportsTheMailboxes()
        {
            // BrandName is process-wide settings state, so the old value is saved here and put
            // back in finally for the other tests.
            string brand = Settings.m_keyValueCollection["BrandName"].Value;
            Settings.m_keyValueCollection["BrandName"].Value = "ACME";
            try
            {
                using (Frmain main = new Frmain())
                using (ExportView view = new ExportView(main, false))
                {
                    view.Show();
                    // objExportOptions and ExportMailboxes are private, so reflection sets the
                    // destination and calls the handler the options page's Export event would
                    // raise.
                    System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
                    ((ExportOptions)typeof(ExportView).GetField("objExportOptions", flags).GetValue(view)).m_strDestination = dir;
                    typeof(ExportView).GetMethod("ExportMailboxes", flags, null, new[] { typeof(object), typeof(PrinoVex.Recovery.EDB.ExportClickedEventArgs) }, null)
                        .Invoke(view, new object[] { this, new PrinoVex.Recovery.EDB.ExportClickedEventArgs { m_hshMailboxes = Tick(EdbSample.MailboxA) } });
                    // Single fails unless the handler added exactly one progress control to the
                    // view.
                    ExportProgress progress = view.Controls.OfType<ExportProgress>().Single();
                    RunToEnd(progress);

                    Assert.Equal("Alice Archer", progress.dataGridViewExport.Rows[0].Cells[0].Value);
                    Assert.Equal("Completed", progress.dataGridViewExport.Rows[0].Cells[1].Value);
                }
            }
            finally
            {
                Settings.m_keyValueCollection["BrandName"].Value = brand;
            }
        }

        /// <summary>The view as the main window opens it; closing it at the first count asks (the answer is not
        /// "No") and stops the export: no second PST and no closing alert.</summary>
        [Fact]
        public void ClosingTheViewDuringAnExportAsksAndStopsIt()
        {
            using (Frmain main = new Frmain())
            using (ExportView view = new ExportView(main, false, Tick(EdbSample.MailboxA, EdbSample.MailboxB), dir, null))
            {
                ExportProgress progress = null;
                // Catches the progress control as the view adds it and hooks the close before any
                // count can change.
                view.ControlAdded += delegate (object sender, ControlEventArgs e)
                {
                    progress = (ExportProgress)e.Control;
                    progress.dataGridViewExport.CellValueChanged += delegate (object s, DataGridViewCellEventArgs c)
                    {
                        // Visible guards against a second Close once the view is closing; the
                        // confirmation this raises is the single alert recorded, and the timer
                        // closes it without answering No.
                        if (c.ColumnIndex >= 2 && view.Visible) view.Close();
                    };
                };
                // ShowDialog pumps messages until the view closes; RunToEnd then waits for the
                // stopped worker to finish.
                view.ShowDialog();
                RunToEnd(progress);

                Assert.Equal(new[] { "PRINOVEX " + PrinoVex.Recovery.EDB.Message.PRODUCT_NAME }, alerts);
                Assert.Single(Directory.GetFiles(dir, "*.pst"));
            }
        }
    }
}
