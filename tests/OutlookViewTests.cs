/*
 * Writes sample private and public stores, opens each in an OutlookView on a shown form, and pumps
 * the UI until the progress event reports 100 percent with a failure flag. Tests then walk the
 * folder tree by node text, tick nodes to fill m_hshMailboxFolders, select a folder to load its
 * mailbox tab, and pick a grid row to fill the preview, whose named text controls they read. A
 * WinForms synchronization context is installed in the constructor so posted callbacks run when
 * messages are pumped; Dispose closes the engine and deletes the temporary folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using FarsiLibrary.Win;
using PrinoVex.Recovery.EDB;
using PrinoVex.Recovery.EDB.Controls;
using PrinoVex.Recovery.EDB.Presentation;
using PrinoVex.Recovery.Edb;
using PrinoVex.Recovery.Edb.Controls;
using PrinoVex.UIFramework;
using Xunit;

namespace EdbConverter.Tests
{
    /// <summary>The scanned file in OutlookView: its folder tree, a folder's items in a mailbox tab, an item's preview.</summary>
    [Collection("EDB engine")]
    public class OutlookViewTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "view-" + Guid.NewGuid().ToString("N"));
        readonly Form form = new Form();
        OutlookView view;
        string status;

        public OutlookViewTests()
        {
            Settings.decryptConfigSection("appSettings", typeof(Frmain).Assembly.Location);
            // Any callback posted through the current context then runs on this thread, during the
            // DoEvents calls in PumpUntil.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            Directory.CreateDirectory(dir);
            // Closes an engine another test left open so the view opens a fresh one.
            EdbEngine.CloseEDBEngine();
        }

        public void Dispose()
        {
            form.Dispose();
            EdbEngine.CloseEDBEngine();
            Directory.Delete(dir, true);
        }

        /// <summary>Opens the file in a shown OutlookView and waits for the end of its scan.</summary>
        void Scan(string edbPath, bool isPublicStore, bool isAdvanceScan = false, bool expectFailure = false)
        {
            // Stays null until the event reports 100 percent, then holds whether the scan failed.
            bool? failed = null;
            view = new OutlookView(edbPath, "", isPublicStore, 2, isAdvanceScan);
            view.UpdateFrmProgressEvent += (message, percent, scanFailed) => { if (percent == 100) failed = scanFailed; };
            // Keeps the latest status text; ShowFolder waits for one other than the populating
            // message.
            view.PopulateFolderItemsEvent += text => status = text;
            view.Dock = DockStyle.Fill;
            form.Controls.Add(view);
            form.Show();
            PumpUntil(() => failed != null);
            Assert.Equal(expectFailure, failed.Value);
        }

        static void PumpUntil(Func<bool> done)
        {
            // Pumps at most 600 rounds with 20 ms sleeps, about 12 seconds plus pumping time, then
            // fails if the condition still does not hold.
            for (int i = 0; i < 600 && !done(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Assert.True(done());
        }

        TreeNode Node(params string[] path)
        {
            // Paths start below the root node, whose text is the file name; Single fails on a
            // missing or repeated text.
            TreeNode node = view.folderTree.Nodes[0];
            foreach (string text in path)
                node = node.Nodes.Cast<TreeNode>().Single(n => n.Text == text);
            return node;
        }

        static string[] Texts(TreeNode node)
        {
            // Sorted so the asserts do not depend on the tree's order.
            return node.Nodes.Cast<TreeNode>().Select(n => n.Text).OrderBy(t => t).ToArray();
        }

        /// <summary>Selects the folder's node and waits for its items to be shown; returns the mailbox tab.</summary>
        MailBoxTab ShowFolder(params string[] path)
        {
            // Cleared so a status left by an earlier folder cannot end the wait.
            status = null;
            view.folderTree.SelectedNode = Node(path);
            PumpUntil(() => status != null && status != "Populating items...");
            // The tab strip may sit anywhere below the view; its selected tab holds the mailbox
            // tab just filled.
            FATabStrip strip = Descendants(view).OfType<FATabStrip>().Single();
            return strip.SelectedItem.Controls.OfType<MailBoxTab>().Single();
        }

        /// <summary>
        /// Depth first, each control before its children.
        /// </summary>
        static IEnumerable<Control> Descendants(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control d in Descendants(c)) yield return d;
            }
        }

        static string Shown(Control preview, string name)
        {
            // Searches the preview recursively by control name; Single fails on none or several
            // matches.
            return preview.Controls.Find(name, true).Single().Text;
        }

        [Fact]
        public void TreeShowsTheScannedMailboxesAndTheirFolders()
        {
            Scan(EdbSample.WritePrivate(dir, 8192), false);

            Assert.Equal("priv8192.edb", view.folderTree.Nodes[0].Text);
            Assert.Equal(new[] { "Alice Archer", "Bob Baker" }, Texts(view.folderTree.Nodes[0]));
            Assert.Equal(new[] { "Calendar", "Contacts", "Inbox", "Journal", "Notes", "Sent Items", "Tasks" }, Texts(Node("Alice Archer")));
            // Each folder node's Tag carries the mailbox id, mailbox name and folder id.
            TagProperties inbox = (TagProperties)Node("Alice Archer", "Inbox").Tag;
            Assert.Equal(new[] { EdbSample.MailboxA, "Alice Archer", "0100000000001102" }, new[] { inbox.MailboxID, inbox.MailboxName, inbox.folderID });

            // Ticking one folder records just that folder id under the mailbox's display name.
            Node("Bob Baker", "Inbox").Checked = true;
            Assert.Equal(new[] { "0100000000001202" }, (List<string>)view.m_hshMailboxFolders["Bob Baker"]);
        }

        [Fact]
        public void PublicStoreTreeShowsTheFolderHierarchyAndCollectsTickedFoldersUnderPublicFolder()
        {
            Scan(EdbSample.WritePublic(dir, 32768), true);

            Assert.Equal(new[] { "IPM_SUBTREE" }, Texts(view.folderTree.Nodes[0]));
            Assert.Equal(new[] { "Company News", "Projects" }, Texts(Node("IPM_SUBTREE")));
            Assert.Equal(new[] { "Archive" }, Texts(Node("IPM_SUBTREE", "Projects")));

            // Ticking a parent collects it and its child folder, both under the single key "Public
            // Folder".
            Node("IPM_SUBTREE", "Projects").Checked = true;
            Assert.Equal(new[] { "Public Folder" }, view.m_hshMailboxFolders.Keys.Cast<string>());
            Assert.Equal(new[] { "0100000000000700", "0100000000000702" }, ((List<string>)view.m_hshMailboxFolders["Public Folder"]).OrderBy(id => id));
        }

        [Theory]
        [InlineData("missing.edb", false)]
        [InlineData("notes.edb", true)]
        public void AScanThatFailsEndsAsFailed(string file, bool isAdvanceScan)
        {
            // Written for both cases: "missing.edb" does not exist, "notes.edb" holds plain text;
            // each scan must still reach 100 percent, flagged as failed.
            File.WriteAllText(Path.Combine(dir, "notes.edb"), "not a database");

            Scan(Path.Combine(dir, file), false, isAdvanceScan, true);
        }

        [Fact]
        public void ScanLoadsWhenItsReportBesideTheProgramCannotBeWritten()
        {
            // Opening the report with FileShare.None keeps anyone else from writing it while the
            // scan runs; OpenOrCreate creates it if absent.
            string report = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "Advance_Scan_report.csv");
            using (new FileStream(report, FileMode.OpenOrCreate, FileAccess.Read, FileShare.None))
                Scan(EdbSample.WritePrivate(dir, 8192), false);

            Assert.Equal(new[] { "Alice Archer", "Bob Baker" }, Texts(view.folderTree.Nodes[0]));
        }

        [Fact]
        public void SelectingAFolderListsItsItemsInTheMailboxTab()
        {
            Scan(EdbSample.WritePrivate(dir, 4096), false);

            MailBoxTab tab = ShowFolder("Alice Archer", "Inbox");
            // The status reads folder name, colon and item count: one message in the Inbox.
            Assert.Equal("Inbox : 1", status);
            Assert.Equal("Alice Archer", ((FATabStripItem)tab.Parent).Title);
            Assert.Equal("Quarterly report", tab.ItemGrid.Rows.Cast<DataGridViewRow>().Single().Cells["Subject"].Value);

            // A second mailbox's folder opens a second tab rather than replacing the first, so
            // both titles are listed.
            MailBoxTab bobs = ShowFolder("Bob Baker", "Inbox");
            Assert.Equal("Welcome", bobs.ItemGrid.Rows[0].Cells["Subject"].Value);
            Assert.Equal(new[] { "Alice Archer", "Bob Baker" }, ((FATabStrip)bobs.Parent.Parent).Controls.Cast<FATabStripItem>().Select(t => t.Title));
        }

        [Fact]
        public void SelectingAMessageShowsItsHeaderBodyAndAttachments()
        {
            Scan(EdbSample.WritePrivate(dir, 32768), false);
            MailBoxTab tab = ShowFolder("Alice Archer", "Inbox");

            // Setting CurrentCell selects the row; the asserts read the preview at once, with no
            // wait in between.
            tab.ItemGrid.CurrentCell = tab.ItemGrid.Rows[0].Cells["Subject"];

            Assert.Equal("Bob Baker <bob@contoso.com>", Shown(tab.MessagePreview, "fromText"));
            Assert.Equal("Alice Archer <alice@contoso.com>", Shown(tab.MessagePreview, "toText"));
            Assert.Equal("Carol Clark <carol@contoso.com>", Shown(tab.MessagePreview, "ccText"));
            Assert.Equal("Quarterly report", Shown(tab.MessagePreview, "subjectText"));
            // Expected as the FILETIME converted to local time in the current culture's default
            // format.
            Assert.Equal(DateTime.FromFileTime(EdbSample.Sent).ToString(), Shown(tab.MessagePreview, "sentOnText"));
            Assert.Equal(EdbSample.Body, Shown(tab.MessagePreview, "bodyText"));
            Assert.Equal("report.txt", Shown(tab.MessagePreview, "attachmentsText"));
        }

        [Theory]
        [InlineData("Contacts", "Dan Dawson", "")]
        [InlineData("Calendar", "Team meeting", "Weekly sync")]
        [InlineData("Notes", "Buy milk", "Buy milk and bread")]
        [InlineData("Tasks", "Send invoices", "Invoices for March")]
        [InlineData("Journal", "Call with Dan", "Talked about the contract")]
        public void EachKindOfItemIsReadThroughItsOwnGetter(string folder, string subject, string body)
        {
            Scan(EdbSample.WritePrivate(dir, 8192), false);
            MailBoxTab tab = ShowFolder("Alice Archer", folder);

            tab.ItemGrid.CurrentCell = tab.ItemGrid.Rows[0].Cells[0];

            // Each folder holds one item; the contact's body is expected empty.
            Assert.Equal(new[] { subject, body }, new[] { Shown(tab.MessagePreview, "subjectText"), Shown(tab.MessagePreview, "bodyText") });
        }
    }
}
