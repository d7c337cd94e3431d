using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using PrinoVex.Recovery.Edb;
using Xunit;

namespace EdbConverter.Tests
{
    /// <summary>The EDB reader on stores written by <see cref="EdbWriter"/> at 4 KiB (Exchange 2003),
    /// 8 KiB (2007) and 32 KiB (2010) pages. The engine keeps its state in statics: one collection, reset per test.</summary>
    [Collection("EDB engine")]
    public class EdbReaderTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "edb-" + Guid.NewGuid().ToString("N"));

        public EdbReaderTests()
        {
            Directory.CreateDirectory(dir);
            EdbEngine.CloseEDBEngine();
        }

        public void Dispose()
        {
            EdbEngine.CloseEDBEngine();
            Directory.Delete(dir, true);
        }

        static EdbMailbox Mailbox(string id)
        {
            return (EdbMailbox)EdbMailbox.hshMailbox[id];
        }

        static EdbFolder Folder(System.Collections.Hashtable folders, string name)
        {
            return folders.Values.Cast<EdbFolder>().Single(f => f.strFolderName == name);
        }

        static string[] Names(System.Collections.Hashtable folders, System.Collections.ArrayList ids)
        {
            return ids.Cast<string>().Select(id => ((EdbFolder)folders[id]).strFolderName).OrderBy(n => n).ToArray();
        }

        EdbMailbox ScanPrivate(int pageSize)
        {
            Assert.True(EdbEngine.CreateEdbInstance(EdbSample.WritePrivate(dir, pageSize), null).InitPrivateStore());
            return Mailbox(EdbSample.MailboxA);
        }

        [Theory]
        [InlineData(4096, typeof(Edb2003))]
        [InlineData(8192, typeof(Edb2007))]
        [InlineData(32768, typeof(Edb2010))]
        public void PrivateStoreScanListsMailboxesAndTheirFolderTrees(int pageSize, Type engine)
        {
            EdbEngine edb = EdbEngine.CreateEdbInstance(EdbSample.WritePrivate(dir, pageSize), null);
            Assert.IsType(engine, edb);
            Assert.True(edb.InitPrivateStore());

            Assert.Equal(new[] { "Alice Archer", "Bob Baker" }, EdbMailbox.hshMailbox.Values.Cast<EdbMailbox>().Select(m => m.strMailBoxName).OrderBy(n => n));
            EdbMailbox alice = Mailbox(EdbSample.MailboxA), bob = Mailbox(EdbSample.MailboxB);
            Assert.Equal(new[] { "Top of Information Store" }, Names(alice.MailBoxFolders, alice.alistSubFolderIds));
            EdbFolder top = Folder(alice.MailBoxFolders, "Top of Information Store");
            Assert.Equal(new[] { "Calendar", "Contacts", "Inbox", "Journal", "Notes", "Sent Items", "Tasks" }, Names(alice.MailBoxFolders, top.alistSubFolderIds));
            Assert.Equal("IPF.Appointment", Folder(alice.MailBoxFolders, "Calendar").strContainerClass);
            Assert.Equal(new[] { "Inbox", "Top of Information Store" }, bob.MailBoxFolders.Values.Cast<EdbFolder>().Select(f => f.strFolderName).OrderBy(n => n));
        }

        [Theory]
        [InlineData(4096)]
        [InlineData(8192)]
        [InlineData(32768)]
        public void PublicStoreScanListsTheFolderTreeAndPosts(int pageSize)
        {
            Assert.True(EdbEngine.CreateEdbInstance(EdbSample.WritePublic(dir, pageSize), null).InitPublicStore());

            EDBPublicFolder store = (EDBPublicFolder)EDBPublicFolder.hshEDBPublicFolder[0];
            Assert.Equal(new[] { "IPM_SUBTREE" }, Names(store.PublicFolders, store.alistSubFolderIds));
            Assert.Equal(new[] { "Company News", "Projects" }, Names(store.PublicFolders, Folder(store.PublicFolders, "IPM_SUBTREE").alistSubFolderIds));
            Assert.Equal(new[] { "Archive" }, Names(store.PublicFolders, Folder(store.PublicFolders, "Projects").alistSubFolderIds));

            EdbFolder news = Folder(store.PublicFolders, "Company News");
            DataRow post = news.GetFolderItems().Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { EdbSample.PostId, "HR Team", "Holiday schedule", "IPM.Post" }, new[] { post["Id"], post["From"], post["Subject"], post["Type"] });
            EdbMessage message;
            Assert.True(news.GetMessageAsObject(EdbSample.PostId, false, out message));
            Assert.Equal("The office is closed on Friday.", message.MessageBody);
            Assert.Equal("Old news", Folder(store.PublicFolders, "Archive").GetFolderItems().Rows[0]["Subject"]);
        }

        [Theory]
        [InlineData(4096)]
        [InlineData(8192)]
        [InlineData(32768)]
        public void FolderItemsListEachKindOfItem(int pageSize)
        {
            EdbMailbox alice = ScanPrivate(pageSize);
            DataRow mail = Folder(alice.MailBoxFolders, "Inbox").GetFolderItems().Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { EdbSample.MailId, "Bob Baker", "Quarterly report", "IPM.Note", "True", DateTime.FromFileTime(EdbSample.Sent).ToString() },
                new[] { mail["Id"], mail["From"], mail["Subject"], mail["Type"], mail["Has Attachment"], mail["Date"] });

            DataRow contact = Folder(alice.MailBoxFolders, "Contacts").GetFolderItems().Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { EdbSample.ContactId, "0100000000001103", "Dan", "Dawson", "Fabrikam" },
                new[] { contact["Id"], contact["Folder Id"], contact["First Name"], contact["Last Name"], contact["Company"] });
            DataRow appointment = Folder(alice.MailBoxFolders, "Calendar").GetFolderItems().Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { EdbSample.AppointmentId, "Team meeting", DateTime.FromFileTime(EdbSample.Start).ToString() },
                new[] { appointment["Id"], appointment["Subject"], appointment["Start Time"] });
            foreach (string[] f in new[] { new[] { "Notes", "Buy milk" }, new[] { "Tasks", "Send invoices" }, new[] { "Journal", "Call with Dan" } })
                Assert.Equal(f[1], Folder(alice.MailBoxFolders, f[0]).GetFolderItems().Rows.Cast<DataRow>().Single()["Subject"]);
            EdbFolder sent = Folder(alice.MailBoxFolders, "Sent Items");
            Assert.Equal(EdbSample.SentCount, sent.GetFolderItems().Rows.Count);
            EdbMessage last;
            Assert.True(sent.GetMessageAsObject(EdbSample.SentId(EdbSample.SentCount), false, out last));
            Assert.Equal("Sent " + EdbSample.SentCount, last.strSubject);
            Assert.Equal("Welcome", Folder(Mailbox(EdbSample.MailboxB).MailBoxFolders, "Inbox").GetFolderItems().Rows[0]["Subject"]);
        }

        [Theory]
        [InlineData(4096)]
        [InlineData(8192)]
        [InlineData(32768)]
        public void MessageReadsSenderRecipientsBodyDateAndAttachment(int pageSize)
        {
            EdbFolder inbox = Folder(ScanPrivate(pageSize).MailBoxFolders, "Inbox");
            inbox.GetFolderItems();
            EdbMessage mail;
            Assert.True(inbox.GetMessageAsObject(EdbSample.MailId, false, out mail));

            Assert.Equal("Quarterly report", mail.strSubject);
            Assert.Equal(new[] { "Bob Baker", "bob@contoso.com" }, new[] { mail.From.strName, mail.From.strEmail });
            Assert.Equal(new[] { "Alice Archer", "alice@contoso.com" }, new[] { mail.To.Single().strName, mail.To.Single().strEmail });
            Assert.Equal("carol@contoso.com", mail.CC.Single().strEmail);
            Assert.Equal(EdbSample.Body, mail.MessageBody);
            Assert.Equal(DateTime.FromFileTime(EdbSample.Sent), mail.SentOn);
            Assert.Equal(3, mail.Importance);
            EdbAttachment attachment = mail.Attachments.Single();
            Assert.Equal("report.txt", attachment.m_strAttachmentFileName);
            Assert.Equal(EdbSample.AttachmentData, attachment.m_btAttachmentData);
        }

        [Theory]
        [InlineData(4096)]
        [InlineData(8192)]
        [InlineData(32768)]
        public void AttachedMessageIsReadAsEmbeddedMessage(int pageSize)
        {
            ScanPrivate(pageSize);
            EdbFolder inbox = Folder(Mailbox(EdbSample.MailboxB).MailBoxFolders, "Inbox");
            inbox.GetFolderItems();
            EdbMessage welcome;
            Assert.True(inbox.GetMessageAsObject(EdbSample.WelcomeId, false, out welcome));

            EdbAttachment forwarded = welcome.Attachments.Single();
            Assert.True(forwarded.IsEmbedded);
            Assert.Equal(new[] { "Agenda", "See you at ten." }, new[] { forwarded.Message.strSubject, forwarded.Message.MessageBody });
        }

        [Fact]
        public void Exchange2003InternetMailIsReadFromTheStreamingFile()
        {
            ScanPrivate(4096);
            EdbFolder inbox = Folder(Mailbox(EdbSample.MailboxB).MailBoxFolders, "Inbox");
            inbox.GetFolderItems();
            EdbMessage mail;
            Assert.True(inbox.GetMessageAsObject(EdbSample.NewsletterId, false, out mail));

            Assert.Equal(new[] { "Newsletter", "eve@northwind.com", "Bob Baker <bob@contoso.com>" }, new[] { mail.strSubject, mail.From.strEmail, mail.To.Single().strEmail });
            Assert.Equal("Spring issue inside.", mail.RTFBody.Trim());
            Assert.Equal(new[] { "issue.txt", "Spring issue." }, new[] { mail.Attachments.Single().m_strAttachmentFileName,
                System.Text.Encoding.ASCII.GetString(mail.Attachments.Single().m_btAttachmentData).Trim() });

            // an attachment stream (F3701) reads from the same file; neither read leaves the file open
            F3701 part = new F3701();
            part.Init(string.Concat(new long[] { 13, 1, 0, 13, 2 * 4096, 0 }.SelectMany(BitConverter.GetBytes).Select(b => b.ToString("X2"))));
            byte[] data;
            Assert.True(Stm.ExtractAttachment(ref part, out data));
            Assert.Equal("From: Eve Eva", System.Text.Encoding.ASCII.GetString(data));
            using (new FileStream(Path.Combine(dir, "priv4096.stm"), FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
        }

        [Fact]
        public void RecipientSenderAndBodyWithNonAsciiTextOrWithoutSenderNameAreRead()
        {
            byte[] data = EdbSample.Recipients(Tuple.Create(1, "김민수", "kim@contoso.com"));
            System.Collections.ArrayList to, cc, bcc;
            Assert.True(EdbParser.ExtractRecipients(ref data, out to, out cc, out bcc));
            Assert.Equal("kim@contoso.com", ((EdbRecipient)to.Cast<object>().Single()).strEmail);
            // a Cc row of type 0x9B without the Unicode marker, read as code-page data
            byte[] row = System.Text.Encoding.Unicode.GetBytes("민수@contoso.com\0");
            data = new byte[] { 1, 0, 5, 0, 2, 0xE4, 0x04, (byte)(row.Length + 2), 0, 0x9B, 0 }.Concat(row).ToArray();
            Assert.True(EdbParser.ExtractRecipients(ref data, out to, out cc, out bcc));
            Assert.Equal("민수@contoso.com", ((EdbRecipient)cc.Cast<object>().Single()).strEmail);

            EdbRecipient from;
            Assert.True(FromParser.GetFromValue(EdbSample.From("", "bob@contoso.com"), out from));
            Assert.Equal("bob@contoso.com", from.strEmail);
            Assert.True(FromParser.GetFromValueWithCodePage(EdbSample.From("", "bob@contoso.com"), out from, -1));
            Assert.Equal("bob@contoso.com", from.strEmail);

            System.Collections.Generic.Dictionary<string, System.Collections.ArrayList> columns = new System.Collections.Generic.Dictionary<string, System.Collections.ArrayList>
                { { "N827b", new System.Collections.ArrayList { BitConverter.ToString(System.Text.Encoding.Unicode.GetBytes("Grüße aus München")).Replace("-", "") } } };
            string table = "Msg", eml;
            EdbMessage mail = new EdbMessage();
            Assert.True(mail.SetMessageTableFields(ref columns, ref table, out eml));
            Assert.Equal("Grüße aus München", mail.MessageBody);
        }

        [Theory]
        [InlineData(4096)]
        [InlineData(32768)]
        public void EmbeddedAttachmentWhoseMessageIsMissingIsStillRead(int pageSize)
        {
            ScanPrivate(pageSize);
            System.Collections.Generic.Dictionary<string, System.Collections.ArrayList> columns = new System.Collections.Generic.Dictionary<string, System.Collections.ArrayList>
                { { "L3705", new System.Collections.ArrayList { "5" } }, { "S3707", new System.Collections.ArrayList { "Lost" } },
                  { "S3001", new System.Collections.ArrayList { "Lost" } }, { "N67b0", new System.Collections.ArrayList { "0100000000009999" } } };
            EdbAttachment attachment = new EdbAttachment { IsEmbedded = true };
            Assert.True(pageSize == 32768 ? attachment.SetFields_2010(ref columns, new EdbTable { m_strTableName = "Body-" + EdbSample.Formatted(EdbSample.MailboxA) })
                : attachment.SetFields(ref columns));
            Assert.Equal(new object[] { "Lost", null }, new object[] { attachment.m_strAttachmentFileName, attachment.Message });
        }

        [Theory]
        [InlineData(4096)]
        [InlineData(8192)]
        [InlineData(32768)]
        public void ContactAppointmentNoteTaskAndJournalReadTheirFields(int pageSize)
        {
            EdbMailbox alice = ScanPrivate(pageSize);
            EdbContact contact;
            Assert.True(Folder(alice.MailBoxFolders, "Contacts").GetContact(EdbSample.ContactId, out contact));
            Assert.Equal(new[] { "Dan Dawson", "Dan", "Dawson", "Fabrikam", "dan@fabrikam.com" },
                new[] { contact.strDisplayName, contact.FirstName, contact.strLastName, contact.Companies, contact.Email1Address });

            EdbFolder calendar = Folder(alice.MailBoxFolders, "Calendar");
            calendar.GetFolderItems();
            EdbCalendar appointment;
            Assert.True(calendar.GetCalendar(EdbSample.AppointmentId, out appointment));
            Assert.Equal(new object[] { "Team meeting", "Weekly sync", DateTime.FromFileTime(EdbSample.Start), DateTime.FromFileTime(EdbSample.End) },
                new object[] { appointment.Subject, appointment.Body, appointment.StartDate, appointment.EndDate });

            EdbNote note;
            Assert.True(Folder(alice.MailBoxFolders, "Notes").GetNote(EdbSample.NoteId, out note));
            Assert.Equal(new[] { "Buy milk", "Buy milk and bread" }, new[] { note.strSubject, note.strBody });
            EdbTask task;
            Folder(alice.MailBoxFolders, "Tasks").GetFolderItems();
            Assert.True(Folder(alice.MailBoxFolders, "Tasks").GetTask(EdbSample.TaskId, out task));
            Assert.Equal(new[] { "Send invoices", "Invoices for March" }, new[] { task.strSubject, task.strBody });
            Assert.Equal(50, task.PercentComplete);
            EdbJournal journal;
            Assert.True(Folder(alice.MailBoxFolders, "Journal").GetJournal(EdbSample.JournalId, out journal));
            Assert.Equal(new[] { "Call with Dan", "Talked about the contract" }, new[] { journal.strSubject, journal.strBody });
        }

        /// <summary>A message-table row as the reader hands it to the item classes: column name => [value].</summary>
        static Dictionary<string, ArrayList> Row(params object[] pairs)
        {
            Dictionary<string, ArrayList> row = new Dictionary<string, ArrayList>();
            for (int i = 0; i < pairs.Length; i += 2) row[(string)pairs[i]] = new ArrayList { pairs[i + 1] };
            return row;
        }

        /// <summary>An HTML body (N1013) in Windows-1252, the code page its L3fde names.</summary>
        static Dictionary<string, ArrayList> HtmlRow(params object[] more)
        {
            return Row(new object[] { "L3fde", "1252", "N1013", BitConverter.ToString(Encoding.GetEncoding(1252).GetBytes("<p>Café à 10h</p>")).Replace("-", "") }.Concat(more).ToArray());
        }

        [Fact]
        public void PublicFolderContactReadsChildrenFirstEmailAddressAndHtmlBody()
        {
            Assert.True(EdbEngine.CreateEdbInstance(EdbSample.WritePublic(dir, 8192), null).InitPublicStore());
            Dictionary<string, ArrayList> row = HtmlRow("S81ae", "dan@fabrikam.com", "S8013", "Dan Dawson",
                "MS3a58", "\u000C\u001AChristopherAnna", "S80db", null, "S80e1", "98052");
            string table = "Msg";
            EdbContact contact = new EdbContact();
            Assert.True(contact.SetMessageTableFields(ref row, ref table));
            Assert.Equal(new[] { "Christopher,Anna", "dan@fabrikam.com", "98052", "<p>Café à 10h</p>" },
                new[] { contact.Children, contact.Email1Address, contact.BusinessAddressPostalCode, contact.strHtmlBody });
        }

        [Fact]
        public void AppointmentNoteJournalAndTaskKeepNonAsciiText()
        {
            string table = "Msg";
            Dictionary<string, ArrayList> row = HtmlRow("S70", "Встреча", "S8009", "東京");
            EdbCalendar appointment = new EdbCalendar();
            Assert.True(appointment.SetMessageTableFields_2007(ref row, ref table));
            Assert.Equal(new[] { "Встреча", "東京", "<p>Café à 10h</p>" }, new[] { appointment.Subject, appointment.Location, appointment.Body });
            row = HtmlRow();
            EdbNote note = new EdbNote();
            Assert.True(note.SetMessageTableFields(ref row, ref table));
            row = HtmlRow();
            EdbJournal journal = new EdbJournal();
            Assert.True(journal.SetMessageTableFields(ref row, ref table));
            row = HtmlRow();
            EdbTask task = new EdbTask();
            Assert.True(task.SetMessageTableFields_2010(ref row, ref table));
            Assert.Equal(new[] { "<p>Café à 10h</p>" }, new[] { note.strBody, journal.strBody, task.strBody }.Distinct());
        }

        /// <summary>A 9000-byte value in a long-value tree of three leaves under a branch page (4 KiB pages).</summary>
        [Fact]
        public void LongValueChunkOnTheNextLeafIsKeptAndATruncatedBranchPageEndsTheSearch()
        {
            EdbWriter w = new EdbWriter(4096);
            w.AddTable("Folders", "Q6748 Q6749 L3601 | S3001 | S3613");
            w.AddTable("Big", "Q6748 | | N6789");
            byte[] data = Enumerable.Range(0, 9000).Select(i => (byte)(i * 7)).ToArray();
            w.AddRow("Big", new byte[] { 0x7F, 1 }, new Dictionary<string, object> { { "Q6748", "0100000000000701" }, { "N6789", data } });
            string path = Path.Combine(dir, "big.edb");
            w.Save(path, 9);
            Func<string, Task<string>> read = p =>
            {
                EdbEngine.CloseEDBEngine();
                Assert.True(EdbEngine.CreateEdbInstance(p, null).InitPublicStore());
                EdbTable big = (EdbTable)EdbTable.m_hshEDBTable[EdbTable.m_hshTabNameMap["Big"]];
                return Task.Run(() => big.GatherLongValueData(1, "JET_coltypLongBinary", false));
            };
            string hex = BitConverter.ToString(data).Replace("-", "");
            Assert.Equal(hex, read(path).Result);
            int root = ((EdbTable)EdbTable.m_hshEDBTable[EdbTable.m_hshTabNameMap["Big"]]).m_i32LongValueRoot;

            // The first branch entry's key made greater than the second leaf's first key: that chunk is met on the next leaf
            byte[] edb = File.ReadAllBytes(path);
            int body = (root + 1) * 4096 + 40, entry = body + (BitConverter.ToUInt16(edb, body + 4056 - 6) & 0x1FFF);
            edb[entry + 1 + BitConverter.ToUInt16(edb, entry)]++;
            path = Path.Combine(dir, "damaged.edb");
            File.WriteAllBytes(path, edb);
            Assert.Equal(hex, read(path).Result);

            // A file cut inside the branch page: no tag can be read
            path = Path.Combine(dir, "cut.edb");
            File.WriteAllBytes(path, edb.Take(body + 200).ToArray());
            Task<string> cut = read(path);
            Assert.True(cut.Wait(10000));
            Assert.Equal("", cut.Result);
        }

        [Fact]
        public void PrivateScanOfAStoreWithoutMailboxTableFails()
        {
            EdbEngine edb = EdbEngine.CreateEdbInstance(EdbSample.WritePublic(dir, 8192), null);
            Assert.Equal("Could find Mailbox repository", Assert.Throws<EdbException>(() => edb.InitPrivateStore()).m_strErrorMsg);
        }

        [Fact]
        public void FileWithoutEdbSignatureOrWithUnknownPageSizeGetsNoEngine()
        {
            string path = EdbSample.WritePrivate(dir, 8192);
            byte[] edb = File.ReadAllBytes(path);
            edb[4] ^= 0xFF;
            File.WriteAllBytes(path, edb);
            Assert.Null(EdbEngine.CreateEdbInstance(path, null));

            edb[4] ^= 0xFF;
            BitConverter.GetBytes(16384).CopyTo(edb, 0xEC);
            File.WriteAllBytes(path, edb);
            Assert.Null(EdbEngine.CreateEdbInstance(path, null));
        }
    }
}
