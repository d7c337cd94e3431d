/*
 * Exports several mailboxes, or the public store, on a BackgroundWorker and reports progress in a
 * grid with one row per mailbox. StartExport stores the mailbox table and server list, clears the
 * exporter's static stop flag and starts the worker. The worker walks the table, exporting each
 * entry to PST files when a destination folder was given or to Exchange when it is empty. It
 * writes each row through UpdateRow, which marshals to the UI thread. The shared static stop flag
 * ends the loop and decides the statuses and the final alert.
 */
#region USING DIRECTIVES

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using PrinoVex.UIFramework;
using PrinoVex.Recovery.EDB.Presentation;
using PrinoVex.Recovery.Edb;
using PrinoVex.Recovery.EdbExportLib;
#endregion

namespace PrinoVex.Recovery.EDB.Controls
{
    /// <summary>
    /// Exports the selected mailboxes (or the public store) to PST files in the destination folder, or, with no
    /// destination, to the Exchange mailboxes given, and shows a row of counts per mailbox.
    /// </summary>
    public partial class ExportProgress : UserControl
    {
        #region FIELDS
        /// <summary>
        /// Read once when the control is built; it is used as the leading part of the alert
        /// caption.
        /// </summary>
        string Company_Name = Settings.GetSettingValue("BrandName");
        string m_strDestination;
        bool m_blIsPublicStore;
        Hashtable m_hshMailboxes;
        /// <summary>
        /// Exchange targets indexed by m_iCurrentRow, so entry n belongs to the n-th key the worker
        /// enumerates; only the Exchange paths read it.
        /// </summary>
        ArrayList m_arlMailboxesServer;
        /// <summary>
        /// Index of the grid row for the mailbox being exported; the worker writes it and UpdateRow
        /// reads it on the UI thread, so the grid must already hold a row at each index reached.
        /// </summary>
        int m_iCurrentRow;

        #endregion
        #region PUBLIC METHODS
        public ExportProgress(string p_strDestination, bool p_blIsPublicStore)
        {
            InitializeComponent();
            m_strDestination = p_strDestination;
            m_blIsPublicStore = p_blIsPublicStore;
        }

        public void StartExport(Hashtable p_hshMailboxes, OutlookView p_objOutlookView)
        {
            StartExport(p_hshMailboxes, (ArrayList)null);
        }

        public void StartExport(Hashtable p_hshMailboxes, ArrayList p_arlMailboxesServer)
        {
            m_hshMailboxes = p_hshMailboxes;
            m_arlMailboxesServer = p_arlMailboxesServer;
            EdbEngineExporter.m_boolStopExport = false;
            // RunWorkerAsync throws while the worker is still busy, so a second start must wait
            // for completion.
            backgroundWorkerForExport.RunWorkerAsync();
        }

        public void StopExport()
        {
            EdbEngineExporter.StopExport();
        }

        #endregion
        #region PRIVATE METHODS

        private void backgroundWorkerForExport_DoWork(object sender, DoWorkEventArgs e)
        {
            m_iCurrentRow = 0;
            foreach (string strKey in m_hshMailboxes.Keys)
            {
                // Checked only between mailboxes; a stop during an export is left to the exporter,
                // and that row then reads Stopped.
                if (EdbEngineExporter.m_boolStopExport)
                {
                    break;
                }
                bool blExported = false;
                try
                {
                    UpdateRow("Exporting...", null);
                    List<string> objFolderIds = (List<string>)m_hshMailboxes[strKey];
                    EdbEngineExporter objExporter = new EdbEngineExporter();
                    objExporter.CountUpdated += new EdbEngineExporter.UpdateCountEventHandler(objExporter_CountUpdated);
                    objExporter.DestinationFull += new EdbEngineExporter.DestinationFullEventHandler(objExporter_DestinationFull);
                    // An empty m_strDestination selects export to Exchange with the server at the
                    // current row; otherwise PST files are written using
                    // ConfigurationManager.SplitLimit.
                    if (m_blIsPublicStore)
                    {
                        EDBPublicFolder objPublicFolder = (EDBPublicFolder)EDBPublicFolder.hshEDBPublicFolder[0];
                        if (m_strDestination.Equals(""))
                        {
                            blExported = objExporter.ExportPublicFoldersToExchange((string)m_arlMailboxesServer[m_iCurrentRow], objPublicFolder, objFolderIds);
                        }
                        else
                        {
                            blExported = objExporter.ExportPublicFolderToPST(objPublicFolder, m_strDestination, objFolderIds, ConfigurationManager.SplitLimit);
                        }
                    }
                    else
                    {
                        // The key is the mailbox's display text, so it must equal
                        // GetMailboxNodeText exactly for a match.
                        EdbMailbox objMailbox = GetMailbox(strKey);
                        if (m_strDestination.Equals(""))
                        {
                            blExported = objExporter.ExportMailboxToExchange((string)m_arlMailboxesServer[m_iCurrentRow], objMailbox, objFolderIds);
                        }
                        else
                        {
                            blExported = objExporter.ExportMailboxToPST(ref objMailbox, m_strDestination, objFolderIds, ConfigurationManager.SplitLimit);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception is logged and leaves blExported false, so the row shows Failed
                    // and the loop moves on to the next mailbox.
                    OutlookView.m_objLogFile.Error(ex.Message);
                    OutlookView.m_objLogFile.Error(ex.StackTrace);
                }
                UpdateRow(EdbEngineExporter.m_boolStopExport ? "Stopped" : (blExported ? "Completed" : "Failed"), null);
                m_iCurrentRow++;
            }
        }

        private void backgroundWorkerForExport_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs on the UI thread after the loop; the alert appears only if no stop was
            // requested.
            if (!EdbEngineExporter.m_boolStopExport)
            {
                Gadgets.Util.ShowAlert(this.Company_Name, Message.PRODUCT_NAME, Message.EXPORT_MSG, Gadgets.Choice.OK, Gadgets.IconType.INFORMATION);
            }
        }

        /// <summary>
        /// Finds the mailbox of a name as the tree shows it.
        /// </summary>
        private EdbMailbox GetMailbox(string p_strMailboxName)
        {
            foreach (EdbMailbox objMailbox in EdbMailbox.hshMailbox.Values)
            {
                if (OutlookView.GetMailboxNodeText(objMailbox).Equals(p_strMailboxName))
                {
                    return objMailbox;
                }
            }
            return null;
        }

        void objExporter_CountUpdated(object sender, UpdateCountEventArgs e)
        {
            UpdateRow(null, e.m_iCountArray);
        }

        void objExporter_DestinationFull()
        {
            if (this.InvokeRequired)
            {
                // Invoke blocks the worker until the dialog closes, so the export resumes only
                // after the user answers; cancelling leaves the destination unchanged.
                this.Invoke(new EdbEngineExporter.DestinationFullEventHandler(objExporter_DestinationFull));
            }
            else
            {
                FolderBrowserDialog objFolderBrowser = new FolderBrowserDialog();
                objFolderBrowser.Description = "The destination is full. Select another folder to continue the export.";
                if (objFolderBrowser.ShowDialog(this) == DialogResult.OK)
                {
                    m_strDestination = EdbEngineExporter.m_strDestination = objFolderBrowser.SelectedPath;
                }
            }
        }

        delegate void UpdateRowDel(string p_strStatus, int[] p_iCountArray);

        /// <summary>
        /// Shows the status and the counts (mails, contacts, appointments, notes, tasks, journals; -1 = unchanged)
        /// of the mailbox being exported.
        /// </summary>
        private void UpdateRow(string p_strStatus, int[] p_iCountArray)
        {
            if (this.InvokeRequired)
            {
                // Invoke is synchronous, so the worker waits here and cannot advance m_iCurrentRow
                // before the row is written.
                this.Invoke(new UpdateRowDel(UpdateRow), p_strStatus, p_iCountArray);
            }
            else
            {
                DataGridViewRow row = dataGridViewExport.Rows[m_iCurrentRow];
                if (p_strStatus != null)
                {
                    row.Cells[1].Value = p_strStatus;
                }
                // Count i goes to column i+2, after Mailbox and Status. For example, {5, -1, 2}
                // sets Mails to 5, leaves Contacts unchanged and sets Appointments to 2. At most
                // six counts fit the columns.
                for (int i = 0; p_iCountArray != null && i < p_iCountArray.Length; i++)
                {
                    if (p_iCountArray[i] != -1)
                    {
                        row.Cells[i + 2].Value = p_iCountArray[i].ToString();
                    }
                }
            }
        }

        #endregion
    }
}
