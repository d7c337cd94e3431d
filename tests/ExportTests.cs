/*
 * Tests the export of scanned Exchange stores to PST files and to an Exchange server directory.
 * Each test writes a sample database through EdbSample into its own temporary directory and scans
 * it with EdbEngine. It then passes folder ids taken from the scanned mailbox or public store to
 * EdbEngineExporter and reads back the text files that the PST library writes under
 * "name.pst.folders". The engine, the mailbox and public-folder tables and the stop flag are
 * static and shared, so they are reset around every test. The xUnit collection attribute keeps
 * these tests from running in parallel with others in the same collection.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using PrinoVex.Recovery.Edb;
using PrinoVex.Recovery.EdbExportLib;
using Redemption;
using Xunit;

namespace EdbConverter.Tests
{
    /// <summary>Export of scanned mailboxes and public folders to PST files (written through the Redemption stand-in:
    /// "name.pst" beside the directory "name.pst.folders" with a directory per folder and a text file per item).</summary>
    [Collection("EDB engine")]
    public class ExportTests : IDisposable
    {
        /// <summary>
        /// A GUID in the name gives every test instance its own directory, so repeated runs do not
        /// share databases or exported trees.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "export-" + Guid.NewGuid().ToString("N"));

        public ExportTests()
        {
            Directory.CreateDirectory(Path.Combine(dir, "out"));
            // The engine is static, so any instance left open by an earlier test is closed before
            // this test scans its own sample.
            EdbEngine.CloseEDBEngine();
            // The stop flag is static and is set by stopping an export, so it is cleared before
            // and after every test.
            EdbEngineExporter.m_boolStopExport = false;
        }

        public void Dispose()
        {
            EdbEngine.CloseEDBEngine();
            EdbEngineExporter.m_boolStopExport = false;
            // The recursive delete removes the sample databases together with every exported PST
            // tree.
            Directory.Delete(dir, true);
        }

        EdbMailbox ScanAlice()
        {
            // Writes the private-store sample with 8 KiB pages (the 2007 layout in EdbWriter) and
            // scans it; the scan fills the static hshMailbox table read on the next line.
            Assert.True(EdbEngine.CreateEdbInstance(EdbSample.WritePrivate(dir, 8192), null).InitPrivateStore());
            return (EdbMailbox)EdbMailbox.hshMailbox[EdbSample.MailboxA];
        }

        static List<string> Ids(EdbMailbox mailbox, params string[] names)
        {
            // With no names the ids of all folders are returned; otherwise only folders whose name
            // matches exactly, so Ids(mailbox, "Inbox") yields just the Inbox id.
            return mailbox.MailBoxFolders.Values.Cast<EdbFolder>().Where(f => names.Length == 0 || names.Contains(f.strFolderName)).Select(f => f.strFolderID).ToList();
        }

        string Root(string pst)
        {
            // The top folder of every exported store is "Top of Personal Folders" inside
            // "name.pst.folders" in the out directory.
            return Path.Combine(dir, "out", pst + ".folders", "Top of Personal Folders");
        }

        static string Item(string folder)
        {
            // Single throws unless the folder holds exactly one item file, so this also fails if
            // an item was written twice.
            return File.ReadAllText(Directory.GetFiles(folder, "#0*.txt").Single());
        }

        [Fact]
        public void MailboxWithAllFoldersExportsEveryItemToItsPst()
        {
            EdbMailbox alice = ScanAlice();
            EdbEngineExporter exporter = new EdbEngineExporter();
            int[] counts = null;
            // Only the array from the final update is kept, to be compared with the expected
            // per-folder counts at the end.
            exporter.CountUpdated += (s, e) => { if (e.m_bIsLastUpdate) counts = e.m_iCountArray; };

            Assert.True(exporter.ExportMailboxToPST(ref alice, Path.Combine(dir, "out"), Ids(alice), 20));

            Assert.True(File.Exists(Path.Combine(dir, "out", "Alice Archer.pst")));
            string root = Root("Alice Archer.pst");
            string mail = Item(Path.Combine(root, "Inbox"));
            foreach (string line in new[] { "Subject: Quarterly report", "SenderEmailAddress: bob@contoso.com", "To: alice@contoso.com",
                "CC: carol@contoso.com", "SentOn: " + DateTime.FromFileTime(EdbSample.Sent).ToString("yyyy-MM-dd HH:mm:ss"), "Attachment 1: report.txt (2500 bytes)", EdbSample.Body })
                Assert.Contains(line, mail);
            // The attachment goes into a "#0001 attachments" directory beside its item, named with
            // its index, and must match the source bytes exactly.
            Assert.Equal(EdbSample.AttachmentData, File.ReadAllBytes(Path.Combine(root, "Inbox", "#0001 attachments", "1 report.txt")));
            foreach (string[] f in new[] { new[] { "Contacts", "IPF.Contact", "FirstName: Dan" }, new[] { "Calendar", "IPF.Appointment", "Subject: Team meeting" },
                new[] { "Notes", "IPF.StickyNote", "Subject: Buy milk" }, new[] { "Tasks", "IPF.Task", "Subject: Send invoices" },
                new[] { "Journal", "IPF.Journal", "Subject: Call with Dan" } })
            {
                // Each non-mail folder records its container class in "#folder.txt" and holds
                // exactly one item.
                Assert.Contains("ContainerClass: " + f[1], File.ReadAllText(Path.Combine(root, f[0], "#folder.txt")));
                Assert.Contains(f[2], Item(Path.Combine(root, f[0])));
            }
            Assert.Equal(EdbSample.SentCount, Directory.GetFiles(Path.Combine(root, "Sent Items"), "#0*.txt").Length);
            // Six entries are expected: the first covers one item plus the sent items, and each of
            // the other five covers a single item.
            Assert.Equal(new[] { 1 + EdbSample.SentCount, 1, 1, 1, 1, 1 }, counts);
        }

        [Fact]
        public void OnlyTickedFoldersAreExported()
        {
            EdbMailbox alice = ScanAlice();
            Assert.True(new EdbEngineExporter().ExportMailboxToPST(ref alice, Path.Combine(dir, "out"), Ids(alice, "Inbox", "Calendar"), 20));

            string root = Root("Alice Archer.pst");
            // Deleted Items is present although it was not ticked, so the export creates it
            // whatever the folder list.
            Assert.Equal(new[] { "Calendar", "Deleted Items", "Inbox" }, Directory.GetDirectories(root).Select(Path.GetFileName).OrderBy(n => n));
            Assert.Contains("Subject: Quarterly report", Item(Path.Combine(root, "Inbox")));
            Assert.Contains("Subject: Team meeting", Item(Path.Combine(root, "Calendar")));
        }

        [Fact]
        public void ExistingPstNameGetsTheNumberedForm()
        {
            EdbMailbox alice = ScanAlice();
            // An empty file already takes the name; it must stay empty, and the export goes to
            // "Alice Archer(1).pst" instead.
            File.WriteAllText(Path.Combine(dir, "out", "Alice Archer.pst"), "");
            Assert.True(new EdbEngineExporter().ExportMailboxToPST(ref alice, Path.Combine(dir, "out"), Ids(alice, "Inbox"), 20));

            Assert.Equal("", File.ReadAllText(Path.Combine(dir, "out", "Alice Archer.pst")));
            Assert.Contains("Subject: Quarterly report", Item(Path.Combine(Root("Alice Archer(1).pst"), "Inbox")));
        }

        [Fact]
        public void PublicStoreExportsToPublicFolderPst()
        {
            Assert.True(EdbEngine.CreateEdbInstance(EdbSample.WritePublic(dir, 8192), null).InitPublicStore());
            // Index 0 of the static public-folder table holds the store that was just scanned.
            EDBPublicFolder store = (EDBPublicFolder)EDBPublicFolder.hshEDBPublicFolder[0];
            List<string> ids = store.PublicFolders.Values.Cast<EdbFolder>().Select(f => f.strFolderID).ToList();

            Assert.True(new EdbEngineExporter().ExportPublicFolderToPST(store, Path.Combine(dir, "out"), ids, 20));

            // Public folders sit under IPM_SUBTREE, and nested folders become nested directories
            // such as Projects/Archive.
            string top = Path.Combine(Root("Public Folder.pst"), "IPM_SUBTREE");
            Assert.Contains("Subject: Holiday schedule", Item(Path.Combine(top, "Company News")));
            Assert.Contains("Subject: Old news", Item(Path.Combine(top, "Projects", "Archive")));
        }

        /// <summary>The exports without a folder list (every folder) and the split export report a finished export as done.</summary>
        [Fact]
        public void ExportsOfWholeStoresReportSuccess()
        {
            EdbMailbox alice = ScanAlice();
            Assert.True(new EdbEngineExporter().ExportMailboxToPST(ref alice, Path.Combine(dir, "out")));
            Assert.Contains("Subject: Quarterly report", Item(Path.Combine(Root("Alice Archer.pst"), "Inbox")));
            // The split export is given an empty queue; only its success is asserted.
            Assert.True(new EdbEngineExporter().ExportMailboxToPSTCheckedFolderSplit(ref alice, Path.Combine(dir, "out"), Ids(alice), 20, new Queue<string>()));

            // Closing first makes the public store scan run on a new instance instead of the one
            // that holds the private store.
            EdbEngine.CloseEDBEngine();
            Assert.True(EdbEngine.CreateEdbInstance(EdbSample.WritePublic(dir, 8192), null).InitPublicStore());
            Assert.True(new EdbEngineExporter().ExportPublicFolderToPST((EDBPublicFolder)EDBPublicFolder.hshEDBPublicFolder[0], Path.Combine(dir, "out")));
        }

        /// <summary>A second export of the public folders to Exchange by the same exporter writes its posts again
        /// (the directory stand-in gives bob's mailbox on EXCH01; the items pass through a temporary folder there).</summary>
        [Fact]
        public void SecondPublicExportToExchangeWritesItsItemsAgain()
        {
            Assert.True(EdbEngine.CreateEdbInstance(EdbSample.WritePublic(dir, 8192), null).InitPublicStore());
            EDBPublicFolder store = (EDBPublicFolder)EDBPublicFolder.hshEDBPublicFolder[0];
            List<string> ids = store.PublicFolders.Values.Cast<EdbFolder>().Select(f => f.strFolderID).ToList();
            string server = Path.Combine(dir, "EXCH01");
            // Escaping each "/" as %2F turns the whole DN into a single directory name, which
            // stands for the mailbox resolved for "bob".
            Directory.CreateDirectory(Path.Combine(server, "/o=PrinoVex/ou=Exchange Administrative Group (FYDIBOHF23SPDLT)/cn=Recipients/cn=bob".Replace("/", "%2F")));
            Directory.CreateDirectory(Path.Combine(server, "Public Folders"));
            // The PST library finds the server directory through this process-wide variable, so
            // the finally block clears it even when an assertion fails.
            Environment.SetEnvironmentVariable("REDEMPTION_EXCHANGE_SERVER", server);
            try
            {
                EdbEngineExporter exporter = new EdbEngineExporter();
                Assert.True(exporter.ExportPublicFoldersToExchange("bob", store, ids));
                Assert.True(exporter.ExportPublicFoldersToExchange("bob", store, ids));

                string[] posts = Directory.GetFiles(Path.Combine(server, "Public Folders"), "#0*.txt", SearchOption.AllDirectories);
                // Two copies of each post show that the second call wrote its items again instead
                // of skipping those already exported.
                Assert.Equal(2, posts.Count(f => File.ReadAllText(f).Contains("Subject: Holiday schedule")));
                Assert.Equal(2, posts.Count(f => File.ReadAllText(f).Contains("Subject: Old news")));
            }
            finally
            {
                Environment.SetEnvironmentVariable("REDEMPTION_EXCHANGE_SERVER", null);
            }
        }

        /// <summary>Items mapped directly: a recurrence without end under a day-first culture, a contact whose RTF
        /// body is not RTF but which has an HTML body.</summary>
        [Fact]
        public void MapperKeepsNoEndRecurrenceAndHtmlNotes()
        {
            RDOFolder folder = new RDOSessionClass().LogonPstStore(Path.Combine(dir, "out", "map.pst"), 1, "map", null, null).IPMRootFolder;
            // Recurrence type 1 with an end date of 31 December 9999 is the no-end case that must
            // come out as NoEndDate.
            EdbCalendar calendar = new EdbCalendar { Subject = "Weekly", RecurrenceType = 1, PatternEndDate = new DateTime(9999, 12, 31) };
            RDOAppointmentItem appointment = (RDOAppointmentItem)folder.Items.Add(rdoItemType.olAppointmentItem);
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // Mapping runs under en-GB, a day-first culture, and the previous culture is restored
            // in finally so that later tests are not affected.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-GB");
            try
            {
                Assert.True(EdbRdoMapper.EdbCalendarToRDOAppointment(ref calendar, ref appointment));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
            appointment.Save();
            EdbContact contact = new EdbContact { strRTFBody = "not rtf", strHtmlBody = "<html><body>Met at the fair</body></html>" };
            RDOContactItem item = (RDOContactItem)folder.Items.Add(rdoItemType.olContactItem);
            Assert.True(EdbRdoMapper.EdbContactToRDOContact(ref contact, ref item));
            item.Save();

            // Sorting the file names puts the items in save order: the appointment first, then the
            // contact.
            string[] saved = Directory.GetFiles(Path.Combine(dir, "out", "map.pst.folders", "Top of Personal Folders"), "#0*.txt").OrderBy(f => f).Select(File.ReadAllText).ToArray();
            Assert.Contains("RecurrencePattern.NoEndDate: True", saved[0]);
            Assert.Contains("Met at the fair", saved[1]);
        }

        [Fact]
        public void StopExportStopsTheRunningExport()
        {
            EdbMailbox alice = ScanAlice();
            EdbEngineExporter exporter = new EdbEngineExporter();
            // The export is stopped as soon as any folder reports a nonzero count, which happens
            // after the first item is written.
            exporter.CountUpdated += (s, e) => { if (e.m_iCountArray.Any(c => c > 0)) EdbEngineExporter.StopExport(); };

            exporter.ExportMailboxToPST(ref alice, Path.Combine(dir, "out"), Ids(alice), 20);

            // Exactly one item file across all folder directories shows that the export honoured
            // the stop after that first item.
            Assert.Single(Directory.GetFiles(Root("Alice Archer.pst"), "#0*.txt", SearchOption.AllDirectories));
        }
    }
}
