/*
 * Shows the selected folder's path above a split pane, with the folder's items in a grid on top
 * and a preview of the chosen item below. When the grid's current row changes or a cell is
 * clicked, the handler finds the folder whose item table the grid is bound to. It reads the item
 * through the folder getter that matches the row's Type prefix, fills a PreviewDetails from it and
 * hands that to MSGPreview. For a private store, SetCurrentMailboxId must be called before any
 * selection, since the folder lookup keys the mailbox table by that id.
 */
namespace PrinoVex.Recovery.Edb.Controls
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;
    using PrinoVex.UIFramework;

    /// <summary>
    /// Content of a mailbox tab: the selected folder's path, its items in a grid and a preview of the selected item.
    /// </summary>
    public class MailBoxTab : UserControl
    {
        public DataGridView ItemGrid;
        public MSGPreview MessagePreview;
        /// <summary>
        /// While true, selection events are ignored, so a grid that is being refilled does not
        /// trigger previews of rows that are still changing.
        /// </summary>
        public bool blIsGridPopulating;
        private Label pathLabel;
        private SplitContainer splitContainer;
        /// <summary>
        /// Key into EdbMailbox.hshMailbox, used only when the scan is not a public folder scan.
        /// </summary>
        private string m_strMailboxId;

        public MailBoxTab(string p_strPath)
        {
            pathLabel = new Label();
            pathLabel.Name = "pathLabel";
            pathLabel.Text = p_strPath;
            pathLabel.Dock = DockStyle.Top;
            pathLabel.Height = 23;
            pathLabel.TextAlign = ContentAlignment.MiddleLeft;
            pathLabel.AutoEllipsis = true;

            ItemGrid = new DataGridView();
            ItemGrid.Name = "ItemGrid";
            ItemGrid.Dock = DockStyle.Fill;
            ItemGrid.ReadOnly = true;
            ItemGrid.AllowUserToAddRows = false;
            ItemGrid.AllowUserToDeleteRows = false;
            ItemGrid.MultiSelect = false;
            ItemGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            ItemGrid.BackgroundColor = SystemColors.Window;
            ItemGrid.SelectionChanged += new EventHandler(ItemGrid_SelectionChanged);
            // Clicking the row that is already current raises no SelectionChanged, so clicks are
            // routed to the same handler to show that row's preview again.
            ItemGrid.CellClick += delegate { ItemGrid_SelectionChanged(ItemGrid, EventArgs.Empty); };

            MessagePreview = new MSGPreview();
            MessagePreview.Name = "MessagePreview";
            MessagePreview.Dock = DockStyle.Fill;
            MessagePreview.BorderStyle = BorderStyle.FixedSingle;

            splitContainer = new SplitContainer();
            splitContainer.Dock = DockStyle.Fill;
            splitContainer.Orientation = Orientation.Horizontal;
            splitContainer.Panel1.Controls.Add(ItemGrid);
            splitContainer.Panel2.Controls.Add(MessagePreview);

            // pathLabel is added after the fill-docked container, so it is laid out first and
            // takes the top 23 pixels; in the other order the fill would cover the label.
            Controls.Add(splitContainer);
            Controls.Add(pathLabel);
        }

        public void SetCurrentMailboxId(string p_strMailboxId)
        {
            m_strMailboxId = p_strMailboxId;
        }

        private void ItemGrid_SelectionChanged(object sender, EventArgs e)
        {
            // A null CurrentRow covers an empty grid and a cleared selection.
            if (blIsGridPopulating || ItemGrid.CurrentRow == null)
                return;
            DataRowView objRow = ItemGrid.CurrentRow.DataBoundItem as DataRowView;
            // The grid's DataSource is matched by reference against each folder's table, so a grid
            // bound to a copy or a view of that table finds no folder and shows no preview.
            EdbFolder objFolder = GetShownFolder(ItemGrid.DataSource as DataTable);
            if (objRow == null || objFolder == null)
                return;

            // The bound table must have Id and Type columns; Type holds the item class that picks
            // the getter.
            MessagePreview.ShowPreview(GetPreviewDetails(objFolder, objRow["Id"].ToString(), objRow["Type"].ToString()));
        }

        /// <summary>
        /// The folder whose items the grid shows: the one GetFolderItems last gave this table
        /// </summary>
        private EdbFolder GetShownFolder(DataTable p_dtabItems)
        {
            Hashtable hshFolders;
            // A public scan always reads the public folder store at key 0; otherwise
            // m_strMailboxId must name a loaded mailbox, or the cast of the missing entry fails.
            if (EdbEngine.isPublicFolderScan)
                hshFolders = ((EDBPublicFolder)EDBPublicFolder.hshEDBPublicFolder[0]).PublicFolders;
            else
                hshFolders = ((EdbMailbox)EdbMailbox.hshMailbox[m_strMailboxId]).MailBoxFolders;

            // This is a linear search over all folders on each selection, and the first folder
            // owning the table wins.
            foreach (EdbFolder objFolder in hshFolders.Values)
            {
                if (objFolder.m_dtabItems == p_dtabItems)
                    return objFolder;
            }
            return null;
        }

        /// <summary>
        /// Reads the item through the folder's getter for its class
        /// </summary>
        private PreviewDetails GetPreviewDetails(EdbFolder p_objFolder, string p_strItemId, string p_strItemClass)
        {
            PreviewDetails objDetails = new PreviewDetails();

            // The prefix tests run in this order, and any class that matches none of them, such as
            // IPM.Note, is read as a message. If a getter fails or yields null, an empty
            // PreviewDetails is still returned and shown.
            if (p_strItemClass.StartsWith("IPM.Contact"))
            {
                EdbContact objContact;
                if (p_objFolder.GetContact(p_strItemId, out objContact) && objContact != null)
                {
                    // Contacts get no header, so the display name stands in as the subject and
                    // From, To, CC and SentOn stay unset.
                    objDetails.Subject = objContact.strDisplayName;
                    SetBody(objDetails, objContact.strBody, objContact.strHtmlBody, objContact.strRTFBody);
                    objDetails.Attachments = GetAttachments(objContact.objContactAttachment);
                }
            }
            else if (p_strItemClass.StartsWith("IPM.Appointment"))
            {
                EdbCalendar objCalendar;
                if (p_objFolder.GetCalendar(p_strItemId, out objCalendar) && objCalendar != null)
                {
                    SetHeader(objDetails, objCalendar.From, objCalendar.To, objCalendar.CC, objCalendar.Subject, objCalendar.StartDate.ToString());
                    SetBody(objDetails, objCalendar.Body, objCalendar.RTFBody);
                    objDetails.Attachments = GetAttachments(objCalendar.Attachments);
                }
            }
            else if (p_strItemClass.StartsWith("IPM.StickyNote"))
            {
                EdbNote objNote;
                if (p_objFolder.GetNote(p_strItemId, out objNote) && objNote != null)
                {
                    SetHeader(objDetails, objNote.strFrom, objNote.To, objNote.CC, objNote.strSubject, objNote.strDate);
                    SetBody(objDetails, objNote.strBody, objNote.strRTFBody);
                    objDetails.Attachments = GetAttachments(objNote.objNoteAttachment);
                }
            }
            else if (p_strItemClass.StartsWith("IPM.Task"))
            {
                EdbTask objTask;
                if (p_objFolder.GetTask(p_strItemId, out objTask) && objTask != null)
                {
                    SetHeader(objDetails, objTask.strFrom, objTask.To, objTask.CC, objTask.strSubject, objTask.strSentDate);
                    SetBody(objDetails, objTask.strBody, objTask.strRTFBody);
                    // The raw HTML body bytes are passed on beside the text bodies that SetBody
                    // sorted.
                    objDetails.m_byteArrHtmlBody = objTask.bytArrMessageBody;
                    objDetails.Attachments = GetAttachments(objTask.objTaskAttachment);
                }
            }
            else if (p_strItemClass.StartsWith("IPM.Activity") || p_strItemClass.StartsWith("IPM.Journal"))
            {
                EdbJournal objJournal;
                if (p_objFolder.GetJournal(p_strItemId, out objJournal) && objJournal != null)
                {
                    SetHeader(objDetails, objJournal.strFrom, objJournal.To, objJournal.CC, objJournal.strSubject, objJournal.StartTime.ToString());
                    SetBody(objDetails, objJournal.strBody, objJournal.strRTFBody);
                    objDetails.Attachments = GetAttachments(objJournal.objJrnlAttachment);
                }
            }
            else
            {
                EdbMessage objMessage;
                if (p_objFolder.GetMessageAsObject(p_strItemId, true, out objMessage) && objMessage != null)
                {
                    // A From recipient is formatted like the To and CC lists; without one, the
                    // sender's display name is used as given.
                    SetHeader(objDetails, objMessage.From != null ? GetRecipients(new EdbRecipient[] { objMessage.From }) : objMessage.strSenderDisplayName, objMessage.To, objMessage.CC, objMessage.strSubject, objMessage.SentOn.ToString());
                    SetBody(objDetails, objMessage.MessageBody, objMessage.RTFBody);
                    objDetails.m_byteArrHtmlBody = objMessage.bytArrMessageBody;
                    objDetails.Attachments = GetAttachments(objMessage.Attachments);
                }
            }
            return objDetails;
        }

        private static void SetHeader(PreviewDetails p_objDetails, string p_strFrom, EdbRecipient[] p_objTo, EdbRecipient[] p_objCC, string p_strSubject, string p_strSentOn)
        {
            p_objDetails.From = p_strFrom;
            p_objDetails.To = GetRecipients(p_objTo);
            p_objDetails.CC = GetRecipients(p_objCC);
            p_objDetails.Subject = p_strSubject;
            p_objDetails.SentOn = p_strSentOn;
        }

        /// <summary>
        /// Puts each body text where its content says it belongs: RTF, HTML or plain text
        /// </summary>
        private static void SetBody(PreviewDetails p_objDetails, params string[] p_strBodies)
        {
            // Null and empty bodies are skipped, and a later body of the same kind overwrites an
            // earlier one. For example, SetBody(d, "hi", "{\\rtf1 x}") sets Body to "hi" and
            // RTFBody to the RTF text.
            foreach (string strBody in p_strBodies)
            {
                if (string.IsNullOrEmpty(strBody))
                    continue;
                // RTF is tested first, so RTF text that contains "</html>" still goes to RTFBody;
                // the HTML test ignores case.
                if (strBody.StartsWith("{\\rtf"))
                    p_objDetails.RTFBody = strBody;
                else if (strBody.IndexOf("</html>", StringComparison.OrdinalIgnoreCase) != -1)
                    p_objDetails.HTMLBody = strBody;
                else
                    p_objDetails.Body = strBody;
            }
        }

        /// <summary>
        /// "Name &lt;address&gt;" of each recipient, separated by "; "
        /// </summary>
        private static string GetRecipients(EdbRecipient[] p_objRecipients)
        {
            List<string> lstRecipients = new List<string>();
            // A null array, or one with only null entries, yields an empty string.
            if (p_objRecipients != null)
            {
                foreach (EdbRecipient objRecipient in p_objRecipients)
                {
                    if (objRecipient == null)
                        continue;
                    // A recipient whose address is empty or equal to its name shows only the name,
                    // one without a name shows only the address, and any other shows both. For
                    // example, name "Sales" with address "Sales" gives "Sales".
                    if (string.IsNullOrEmpty(objRecipient.strEmail) || objRecipient.strEmail == objRecipient.strName)
                        lstRecipients.Add(objRecipient.strName);
                    else if (string.IsNullOrEmpty(objRecipient.strName))
                        lstRecipients.Add(objRecipient.strEmail);
                    else
                        lstRecipients.Add(objRecipient.strName + " <" + objRecipient.strEmail + ">");
                }
            }
            return string.Join("; ", lstRecipients.ToArray());
        }

        private static List<PreviewDetails.attachmentData> GetAttachments(EdbAttachment[] p_objAttachments)
        {
            List<PreviewDetails.attachmentData> lstAttachments = new List<PreviewDetails.attachmentData>();
            // A null array gives an empty list, never null, and null entries are skipped.
            if (p_objAttachments != null)
            {
                foreach (EdbAttachment objAttachment in p_objAttachments)
                {
                    if (objAttachment == null)
                        continue;
                    // Each attachment's file name, data bytes, content id and hidden flag are
                    // copied by reference into the preview's attachment record.
                    PreviewDetails.attachmentData objData = new PreviewDetails.attachmentData();
                    objData.FileName = objAttachment.m_strAttachmentFileName;
                    objData.AsArray = objAttachment.m_btAttachmentData;
                    objData.ContentId = objAttachment.m_strContentId;
                    objData.Hidden = objAttachment.IsHidden;
                    lstAttachments.Add(objData);
                }
            }
            return lstAttachments;
        }
    }
}
