using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using PrinoVex.Recovery.Edb;
using Xunit;

namespace EdbConverter.Tests
{
    /// <summary>The advance scan (every page read by several threads, tables read from their leaf pages)
    /// on stores written by <see cref="EdbWriter"/>.</summary>
    [Collection("EDB engine")]
    public class EdbAdvanceScanTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own directory, which Dispose deletes with everything in it.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "edb-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// The engine keeps its tables in static fields, so each test closes it before and after
        /// running. The xUnit collection keeps these tests from running in parallel.
        /// </summary>
        public EdbAdvanceScanTests()
        {
            Directory.CreateDirectory(dir);
            EdbEngine.CloseEDBEngine();
        }

        public void Dispose()
        {
            EdbEngine.CloseEDBEngine();
            Directory.Delete(dir, true);
        }

        /// <summary>"mailbox/folder/item id" for every item, "mailbox/folder/" for every folder.</summary>
        static List<string> Contents(bool isPublic)
        {
            // The public store comes from entry 0 with an empty mailbox name, so its entries start
            // with "/".
            IEnumerable<KeyValuePair<string, Hashtable>> stores = isPublic
                ? new[] { new KeyValuePair<string, Hashtable>("", ((EDBPublicFolder)EDBPublicFolder.hshEDBPublicFolder[0]).PublicFolders) }
                : EdbMailbox.hshMailbox.Values.Cast<EdbMailbox>().Select(m => new KeyValuePair<string, Hashtable>(m.strMailBoxName, m.MailBoxFolders)).ToList();
            List<string> contents = new List<string>();
            foreach (KeyValuePair<string, Hashtable> store in stores)
                foreach (EdbFolder folder in store.Value.Values)
                {
                    string name = store.Key + "/" + folder.strFolderName + "/";
                    DataTable items = folder.GetFolderItems();
                    contents.Add(name);
                    // A folder with no item table is listed by its name alone.
                    if (items != null) contents.AddRange(items.Rows.Cast<DataRow>().Select(r => name + r["Id"]));
                }
            // Ordinal sorting makes the comparison independent of hashtable order.
            contents.Sort(StringComparer.Ordinal);
            return contents;
        }

        static bool Init(EdbEngine edb, bool isPublic)
        {
            return isPublic ? edb.InitPublicStore() : edb.InitPrivateStore();
        }

        [Theory]
        [InlineData(4096, false)]
        [InlineData(8192, true)]
        [InlineData(32768, false)]
        public void AdvanceScanFindsWhatTheNormalScanFindsAndReportsProgressTo100(int pageSize, bool isPublic)
        {
            string path = isPublic ? EdbSample.WritePublic(dir, pageSize) : EdbSample.WritePrivate(dir, pageSize);
            Assert.True(Init(EdbEngine.CreateEdbInstance(path, null), isPublic));
            List<string> normal = Contents(isPublic);
            // The engine is closed between the two scans so the advance scan starts with empty
            // static tables.
            EdbEngine.CloseEDBEngine();

            EdbEngine edb = EdbEngine.CreateEdbInstanceForAdvanceScan(path, null, 3);
            List<int> progress = new List<int>();
            edb.RecoveryStatusUpdateEvent += (message, percent) => progress.Add(percent);
            Assert.True(Init(edb, isPublic));

            Assert.Equal(100, progress.Last());
            Assert.Equal(normal, Contents(isPublic));
            // Checking for the last item shows the normal scan found something, so the equality
            // above is not trivially met.
            Assert.Contains(isPublic ? "/Archive/" + EdbSample.ArchivedPostId : "Alice Archer/Sent Items/" + EdbSample.SentId(EdbSample.SentCount), normal);
            if (isPublic) return;
            EdbMessage last;
            Assert.True(((EdbMailbox)EdbMailbox.hshMailbox[EdbSample.MailboxA]).MailBoxFolders.Values.Cast<EdbFolder>()
                .Single(f => f.strFolderName == "Sent Items").GetMessageAsObject(EdbSample.SentId(EdbSample.SentCount), false, out last));
            Assert.Equal("Sent " + EdbSample.SentCount, last.strSubject);
        }

        [Fact]
        public void AdvanceScanReadsTheRowsOfATableWhoseRootPageIsOverwritten()
        {
            string path = EdbSample.WritePrivate(dir, 8192);
            Assert.True(EdbEngine.CreateEdbInstance(path, null).InitPrivateStore());
            EdbTable view = (EdbTable)EdbTable.m_hshEDBTable[EdbTable.m_hshTabNameMap[EdbSample.Formatted("0100000000001108", false)]];
            byte[] edb = File.ReadAllBytes(path);
            // This clears one page at (root page number + 1) × 8192; for example, root page 5
            // clears bytes 49152 to 57343.
            Array.Clear(edb, (view.m_i32RootPgNo + 1) * 8192, 8192);
            path = Path.Combine(dir, "damaged.edb");
            File.WriteAllBytes(path, edb);
            EdbEngine.CloseEDBEngine();
            Assert.True(EdbEngine.CreateEdbInstance(path, null).InitPrivateStore());
            // With the root page cleared, the normal scan finds no sent items, while the advance
            // scan below finds all SentCount of them.
            Assert.DoesNotContain(Contents(false), c => c.StartsWith("Alice Archer/Sent Items/01"));
            EdbEngine.CloseEDBEngine();

            Assert.True(EdbEngine.CreateEdbInstanceForAdvanceScan(path, null, 2).InitPrivateStore());
            Assert.Equal(EdbSample.SentCount, Contents(false).Count(c => c.StartsWith("Alice Archer/Sent Items/01")));
        }
    }
}
