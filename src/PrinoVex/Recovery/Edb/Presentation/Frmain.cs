/*
 * The main window routes every menu command through one click handler, which opens, closes or
 * exports an EDB file or runs a help action. Opening replaces the quick-links pane with a scanning
 * view, and that view's progress events drive the status label and progress bar. Closing disposes
 * the view, closes the engine and restores the quick links. The view and the store type are kept
 * from opening so that an export can use them.
 */
#region===Using Directives===
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using log4net;
using PrinoVex.Gadgets;
using PrinoVex.Recovery.Edb;
using PrinoVex.Recovery.EDB.Controls;
using PrinoVex.UIFramework;
#endregion

namespace PrinoVex.Recovery.EDB.Presentation
{
    public partial class Frmain : Form
    {
        /// <summary>
        /// One static log4net logger, shared by every instance of the window.
        /// </summary>
        public static ILog m_objLogFile = LogManager.GetLogger("EDB Converter");

        public delegate void ExportClickedEventHandler(object sender, ExportClickedEventArgs ce);
        /// <summary>
        /// Raised once per export, just before the export dialog opens. ExportSelection drops all
        /// subscribers afterwards, so a handler must subscribe again before each export.
        /// </summary>
        public event ExportClickedEventHandler ExportClicked;

        private OutlookView outlookView;
        /// <summary>
        /// Set when a file is opened and passed on to the export view.
        /// </summary>
        private bool isPublicStore;

        public Frmain()
        {
            InitializeComponent();
            // Reads the configuration before Title, Website and the support sites are used below.
            ConfigurationManager.ReadConfigFile();
            Text = ConfigurationManager.Title;

            quickLinks.HeaderText = "Quick Links";
            quickLinks.FirstLink = "Buy " + ConfigurationManager.Title;
            quickLinks.FirstLinkText = "Visit " + ConfigurationManager.Website;
            quickLinks.SecondLink = "Online Support";
            quickLinks.SecondLinkText = ConfigurationManager.OnlineSupportSite;
            quickLinks.RaiseProductLink += delegate { Util.LaunchWebsite(ConfigurationManager.BuyOnlineSite); };
            quickLinks.RaiseHelp += delegate { Util.LaunchWebsite(ConfigurationManager.OnlineSupportSite); };
        }

        private void MenuItem_Click(object sender, EventArgs e)
        {
            // Each item built by NewMenuItem shares this handler, so the command is chosen by
            // comparing the sender with each menu field.
            if (sender == menuExit)
                Close();
            else if (sender == menuOpen)
                OpenEdbFile();
            else if (sender == menuClose)
                CloseEdbFile();
            else if (sender == menuSavePst)
                ExportSelection(true);
            else if (sender == menuExportExchange)
                ExportSelection(false);
            else if (sender == menuAbout)
                Util.ShowAlert(ConfigurationManager.Company_Name, ConfigurationManager.Title,
                    ConfigurationManager.Title + " " + ConfigurationManager.AppVersion + "\r\n" +
                    ConfigurationManager.CompanyName + "\r\n" + ConfigurationManager.Website, Choice.OK, IconType.INFORMATION);
            else if (sender == menuBuy)
                Util.LaunchWebsite(ConfigurationManager.BuyOnlineSite);
            else if (sender == menuSupport)
                Util.LaunchWebsite(ConfigurationManager.OnlineSupportSite);
            else if (sender == menuVisitWebsite)
                Util.LaunchWebsite(ConfigurationManager.Website);
        }

        private void OpenEdbFile()
        {
            using (OpenEdbDialog dlg = new OpenEdbDialog())
            {
                // Cancelling the dialog leaves the current file open, because CloseEdbFile runs
                // only after OK.
                if (dlg.ShowDialog(this) != DialogResult.OK)
                    return;
                CloseEdbFile();
                OpenEdbFile(dlg.txtEdbPath.Text, dlg.txtStmPath.Text, dlg.radPublicStore.Checked, dlg.radAdvanceScan.Checked);
            }
        }

        /// <summary>
        /// Returns the new view so that a caller other than the dialog can work with it.
        /// </summary>
        internal OutlookView OpenEdbFile(string p_strEdbPath, string p_strStmPath, bool p_blIsPublicStore, bool p_blIsAdvanceScan)
        {
            isPublicStore = p_blIsPublicStore;
            // Open stays disabled until a progress report reaches 100.
            menuOpen.Enabled = false;
            statusLabel.Text = "Scanning " + p_strEdbPath + "...";
            outlookView = new OutlookView(p_strEdbPath, p_strStmPath, p_blIsPublicStore, ConfigurationManager.ScanThreadCount, p_blIsAdvanceScan);
            outlookView.Dock = DockStyle.Fill;
            outlookView.UpdateFrmProgressEvent += new OutlookView.UpdateFrmProgress(outlookView_UpdateFrmProgress);
            outlookView.PopulateFolderItemsEvent += delegate(string status) { statusLabel.Text = status; };
            // Save and Export are re-evaluated after every check change and are enabled only while
            // at least one folder is ticked.
            outlookView.folderTree.AfterCheck += delegate { menuSavePst.Enabled = menuExportExchange.Enabled = IsAnythingTicked(); };
            contentPanel.Controls.Clear();
            contentPanel.Controls.Add(outlookView);
            return outlookView;
        }

        private void outlookView_UpdateFrmProgress(string p_strMessage, int p_intPercentage, bool p_bScanFailed)
        {
            // A progress report raised off the UI thread re-posts itself with BeginInvoke, so the
            // controls are only touched on the thread that owns them.
            if (InvokeRequired)
            {
                BeginInvoke(new OutlookView.UpdateFrmProgress(outlookView_UpdateFrmProgress), p_strMessage, p_intPercentage, p_bScanFailed);
                return;
            }
            statusLabel.Text = p_strMessage;
            // The percentage is clamped to the bar's default 0–100 range, so 130 shows as 100 and
            // -5 as 0. A value outside that range would throw.
            progressBar.Value = Math.Max(0, Math.Min(100, p_intPercentage));
            // A value below 100 means the scan is still running.
            if (p_intPercentage < 100)
                return;
            menuOpen.Enabled = true;
            menuClose.Enabled = true;
            // A failure is reported only on the final report, after Open and Close have been
            // enabled again.
            if (p_bScanFailed)
                Util.ShowAlert(ConfigurationManager.Company_Name, ConfigurationManager.Title, p_strMessage, Choice.OK, IconType.ERROR);
        }

        private bool IsAnythingTicked()
        {
            // Returns true as soon as any mailbox has a ticked folder id. An empty map gives
            // false.
            foreach (List<string> ids in outlookView.m_hshMailboxFolders.Values)
                if (ids.Count > 0)
                    return true;
            return false;
        }

        internal void CloseEdbFile()
        {
            // Returns at once when no file is open, which lets OpenEdbFile call this
            // unconditionally.
            if (outlookView == null)
                return;
            // Detaches and disposes the view first, then closes the engine and puts the quick
            // links back.
            contentPanel.Controls.Clear();
            outlookView.Dispose();
            EdbEngine.CloseEDBEngine();
            outlookView = null;
            contentPanel.Controls.Add(quickLinks);
            menuClose.Enabled = menuSavePst.Enabled = menuExportExchange.Enabled = false;
            statusLabel.Text = "";
            progressBar.Value = 0;
        }

        private void ExportSelection(bool p_blToFolder)
        {
            // Stays empty for an export to the server, where no folder is asked for.
            string strDestination = "";
            if (p_blToFolder)
            {
                using (FolderBrowserDialog dlg = new FolderBrowserDialog())
                {
                    dlg.Description = "Select the folder for the PST files";
                    // Cancelling the folder picker abandons the whole export.
                    if (dlg.ShowDialog(this) != DialogResult.OK)
                        return;
                    strDestination = dlg.SelectedPath;
                }
            }
            // The export view gets the ticked-folder map and the destination, and is disposed once
            // its modal dialog closes.
            using (ExportView objExportView = new ExportView(this, isPublicStore, outlookView.m_hshMailboxFolders, strDestination, outlookView))
            {
                if (ExportClicked != null)
                {
                    ExportClickedEventArgs ce = new ExportClickedEventArgs();
                    ce.m_boolExportClicked = true;
                    ce.m_objOutLookViewInstance = outlookView;
                    ExportClicked(this, ce);
                }
                objExportView.ShowDialog(this);
            }
            // Clears every subscriber after each export.
            ExportClicked = null;
        }
    }
}
