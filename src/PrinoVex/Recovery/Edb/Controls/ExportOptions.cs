/*
 * Lets the user select rows of mailboxes in a grid, choose a destination folder, and raise one of
 * two events that carry the selection as a table of mailbox names to folder-id lists. Picking a
 * folder stores it in the public m_strDestination and enables the Export button, which starts
 * disabled; the Exchange button needs no folder. Subscribers read the destination from this
 * control, because the event arguments hold only the selection and m_objOutLookView.
 */
#region USING DIRECTIVES

using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using PrinoVex.Recovery.Edb;
#endregion

namespace PrinoVex.Recovery.EDB.Controls
{
    /// <summary>
    /// Export options page: the user picks mailboxes (or the public store) from dataGridViewBeforeSelect and either a
    /// destination folder for PST files or the export to Exchange.
    /// </summary>
    public partial class ExportOptions : UserControl
    {
        public delegate void ExportMailboxesEventHandler
                            (object sender, ExportClickedEventArgs cee);
        public delegate void ExportMailboxesToExchangeEventHandler
                            (object sender, ExportClickedEventArgs cee);

        #region FIELDS
        public event ExportMailboxesEventHandler
                          ExportMailboxesClicked;
        public event ExportMailboxesToExchangeEventHandler
                          ExportMailboxesToExchangeClicked;

        public string m_strDestination;
        public OutlookView m_objOutLookView;

        #endregion
        #region PUBLIC METHODS
        public ExportOptions()
        {
            InitializeComponent();
        }

        #endregion
        #region PRIVATE METHODS

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog objFolderBrowser = new FolderBrowserDialog())
            {
                if (objFolderBrowser.ShowDialog(this) == DialogResult.OK)
                {
                    m_strDestination = textBoxDestination.Text = objFolderBrowser.SelectedPath;
                    buttonExport.Enabled = true;
                }
            }
        }

        private void buttonExport_Click(object sender, EventArgs e)
        {
            // Raising an event with no subscribers would throw, hence the null check; each click
            // builds fresh arguments.
            if (ExportMailboxesClicked != null)
            {
                ExportMailboxesClicked(this, GetExportClickedEventArgs());
            }
        }

        private void buttonExportToExchange_Click(object sender, EventArgs e)
        {
            if (ExportMailboxesToExchangeClicked != null)
            {
                ExportMailboxesToExchangeClicked(this, GetExportClickedEventArgs());
            }
        }

        /// <summary>
        /// The picked mailboxes, each with all its folder ids (the row tag is the mailbox id, or the public store's).
        /// </summary>
        private ExportClickedEventArgs GetExportClickedEventArgs()
        {
            ExportClickedEventArgs cee = new ExportClickedEventArgs();
            cee.m_boolExportClicked = true;
            cee.m_objOutLookViewInstance = m_objOutLookView;
            cee.m_hshMailboxes = new Hashtable();
            foreach (DataGridViewRow row in dataGridViewBeforeSelect.SelectedRows)
            {
                Hashtable hshFolders;
                // A row tag equal to this constant takes the folder table of the first public
                // folder entry. Any other tag is looked up as a key of the mailbox table; a tag
                // missing there casts to null and throws on the property access.
                if (row.Tag.Equals("0000000000000000"))
                {
                    hshFolders = ((EDBPublicFolder)EDBPublicFolder.hshEDBPublicFolder[0]).PublicFolders;
                }
                else
                {
                    hshFolders = ((EdbMailbox)EdbMailbox.hshMailbox[row.Tag]).MailBoxFolders;
                }
                List<string> objFolderIds = new List<string>();
                foreach (string strFolderId in hshFolders.Keys)
                {
                    objFolderIds.Add(strFolderId);
                }
                // Keyed by the trimmed text of the row's first cell, so two selected rows with the
                // same text keep only the later row's folders; with no rows selected the table is
                // empty.
                cee.m_hshMailboxes[row.Cells[0].Value.ToString().Trim()] = objFolderIds;
            }
            return cee;
        }

        #endregion
    }
}
