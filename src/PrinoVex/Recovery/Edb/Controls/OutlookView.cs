/*
 * Scans an EDB database and shows the result as a checkable folder tree beside a tab strip of
 * per-mailbox item grids. The main constructor packs the file paths and scan options into a
 * ThreadData object and starts scanEdbThread. That worker appends a timing row to a CSV report
 * next to the executable and calls loadEDBFile to build the EdbEngine and open the public or
 * private store; its completion handler fills the tree and sends the final status through
 * RecoveryStatusUpdateHandler to UpdateFrmProgressEvent. Selecting a node starts a fresh
 * BackgroundWorker that loads the folder's items into shared fields, and its completion handler
 * shows them in a MailBoxTab inside the tab named after the mailbox. Checking nodes records folder
 * ids per mailbox name in m_hshMailboxFolders.
 */
namespace PrinoVex.Recovery.EDB.Controls
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using FarsiLibrary.Win;
    using PrinoVex.Gadgets;
    using PrinoVex.Recovery.Edb;
    using PrinoVex.Recovery.EDB.Presentation;
    using PrinoVex.UIFramework;


    public partial class OutlookView : UserControl
    {
        #region struct

        private struct Advance_Scan_Param
        {
            public bool m_IsAdvanceScan;
            public int m_intScanThreadCount;
            public string m_strEdbFile;
            public string m_strStmFile;
        }
        #endregion struct

        #region enum

        /// <summary>
        /// Each value is cast to int and used as an index into imageList_Tree, whose keys 0 to 13
        /// are assigned in InitializeComponent in the same order: FOLDER is folder.gif at 0,
        /// MAILBOX is support.ico at 4 and JUNK is junk-mail.ico at 13. Inserting or reordering a
        /// member or an image shifts every icon after it, so both lists must change together.
        /// </summary>
        private enum TreeImageTag
        {
            FOLDER = 0,
            CONTACT,
            CALENDAR,
            NOTE,
            MAILBOX,
            DELETED,
            ROOT,
            JOURNAL,
            DRAFTS,
            INBOX,
            SENT,
            TASK,
            OUTBOX,
            JUNK
        }
        #endregion enum

        #region delegate

        private delegate bool PopulateDataDelegate(TreeNode node);
        public delegate void PopulateFolderItems(string status);
        /// <summary>
        /// Progress signature used by UpdateFrmProgressEvent: a status text, a percentage that
        /// RecoveryStatusUpdateHandler holds at 99 until the scan's final text arrives, and a flag
        /// that is true only for the scan error text.
        /// </summary>
        public delegate void UpdateFrmProgress(string p_strMessage, int p_intPercentage, bool p_bScanFailed);
        #endregion delegate

        #region Public Events

        /// <summary>
        /// Raised with "Populating items..." when a node is selected, and again after loading with
        /// "name : count", where name is the folder name (or the mailbox name when the folder name
        /// is empty) and count is 0 when no item table is held.
        /// </summary>
        public event PopulateFolderItems PopulateFolderItemsEvent;
        public event UpdateFrmProgress UpdateFrmProgressEvent;
        public int ScanThreadCount;
        /// <summary>
        /// Maps a mailbox name, or the single key "Public Folder", to a List&lt;string&gt; of ids
        /// of checked folders; folderTree_AfterCheck keeps it in step with the tree and drops a
        /// mailbox key once its list is empty.
        /// </summary>
        public Hashtable m_hshMailboxFolders;
        /// <summary>
        /// Selects InitPublicStore over InitPrivateStore in loadEDBFile, and makes populateData
        /// look folders up under the first public-folder root instead of in a mailbox.
        /// </summary>
        public bool IsPublicStore;

        #endregion Public Events

        #region Member Variables

        private IContainer components;
        private Splitter mainSplitter;
        private BackgroundWorker scanEdbThread;
        public System.Windows.Forms.TreeView folderTree;
        /// <summary>
        /// Set when a selection starts a populate worker, and cleared at the end of that worker's
        /// DoWork or on populateData's early returns. While it is set, AfterSelect returns at once,
        /// so a new populate worker starts only after the previous one's DoWork has finished.
        /// </summary>
        private bool m_bPopulatingItems = false;
        /// <summary>
        /// Engine built by loadEDBFile for the scanned file; it stays null if the engine factory
        /// throws.
        /// </summary>
        public PrinoVex.Recovery.Edb.EdbEngine objEdbEngine;
        private string Company_Name = PrinoVex.UIFramework.Settings.GetSettingValue("BrandName");
        /// <summary>
        /// Outcome text written by scanEdbThread_DoWork and passed by its completion handler to
        /// RecoveryStatusUpdateHandler. It must equal one of the two texts that handler checks for,
        /// or the final 100 is shown as 99.
        /// </summary>
        private string m_strMessage;
        /// <summary>
        /// These four fields and m_dtabFolderItems are written by populateData on the populate
        /// worker and read by objPopulateThread_RunWorkerCompleted to name, fill and reuse the
        /// mailbox tab. When populateData returns early, they keep the values of the previous
        /// selection.
        /// </summary>
        private string m_strMailboxID;
        private string m_strSelectedNodePath = "";
        private string m_strFolderName = "";
        private string m_strMailboxName;
        private string edbPath;
        private FarsiLibrary.Win.FATabStripItem objFATabstrip = new FarsiLibrary.Win.FATabStripItem();
        /// <summary>
        /// Items of the folder loaded last. It is null before any load and after GetFolderItems
        /// throws; in that case the completion handler binds an empty template table instead.
        /// </summary>
        private DataTable m_dtabFolderItems;
        private static System.Windows.Forms.TreeView m_objCurrentInstance = null;
        /// <summary>
        /// These eleven tables carry column headers only and are built once by initDataTable.
        /// GetDummyDataSource hands out the same instances whenever no item table is held.
        /// </summary>
        private DataTable m_CalendarFolder;
        private DataTable m_ContactsFolder;
        private DataTable m_DeletedItemsFolder;
        private DataTable m_DraftsFolder;
        private DataTable m_InboxFolder;
        private DataTable m_JunkMailFolder;
        private DataTable m_JournalsFolder;
        private DataTable m_NotesFolder;
        private DataTable m_OutboxFolder;
        private DataTable m_SentItems;
        private DataTable m_TasksFolder;
        private ImageList ImageLIstForIcons;
        private Panel mailboxPanel;
        private FATabStrip objFATStrip;
        private DataGridView ItemGrid;
        private DataGridView dataGridView1;
        private PrinoVex.UIFramework.MSGPreview msgPreview1;
        private DataGridView dataGridView2;
        private PrinoVex.UIFramework.MSGPreview msgPreview2;
        private ImageList mainImages;
        /// <summary>
        /// Static, so every instance of the control writes to the same "EDB OutlookView" logger.
        /// </summary>
        internal static log4net.ILog m_objLogFile = log4net.LogManager.GetLogger("EDB OutlookView");
        private BackgroundWorker populateEmailThread;
        private TreeNode rootNode;
        private ImageList imageList_Tree;
        #endregion Member Variables

        /// <summary>
        /// Disposes the components container, which owns the three image lists created with it,
        /// before the base class releases the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the folder tree docks left with check boxes and raises
        /// folderTree_AfterCheck and folderTree_AfterSelect, the splitter sits beside it, and the
        /// tab strip fills the rest. scanEdbThread is wired to scanEdbThread_DoWork and its
        /// completion handler and allows progress reports and cancellation. The image lists load
        /// from the resource stream, and imageList_Tree's key order must match TreeImageTag.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OutlookView));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
            this.mainSplitter = new System.Windows.Forms.Splitter();
            this.scanEdbThread = new System.ComponentModel.BackgroundWorker();
            this.folderTree = new System.Windows.Forms.TreeView();
            this.mainImages = new System.Windows.Forms.ImageList(this.components);
            this.ImageLIstForIcons = new System.Windows.Forms.ImageList(this.components);
            this.mailboxPanel = new System.Windows.Forms.Panel();
            this.objFATStrip = new FarsiLibrary.Win.FATabStrip();
            this.ItemGrid = new System.Windows.Forms.DataGridView();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.msgPreview1 = new PrinoVex.UIFramework.MSGPreview();
            this.dataGridView2 = new System.Windows.Forms.DataGridView();
            this.msgPreview2 = new PrinoVex.UIFramework.MSGPreview();
            this.populateEmailThread = new System.ComponentModel.BackgroundWorker();
            this.imageList_Tree = new System.Windows.Forms.ImageList(this.components);
            this.mailboxPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.objFATStrip)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItemGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView2)).BeginInit();
            this.SuspendLayout();
            // 
            // mainSplitter
            // 
            this.mainSplitter.BackColor = System.Drawing.Color.CornflowerBlue;
            this.mainSplitter.Location = new System.Drawing.Point(144, 0);
            this.mainSplitter.Name = "mainSplitter";
            this.mainSplitter.Size = new System.Drawing.Size(3, 430);
            this.mainSplitter.TabIndex = 1;
            this.mainSplitter.TabStop = false;
            // 
            // scanEdbThread
            // 
            this.scanEdbThread.WorkerReportsProgress = true;
            this.scanEdbThread.WorkerSupportsCancellation = true;
            this.scanEdbThread.DoWork += new System.ComponentModel.DoWorkEventHandler(this.scanEdbThread_DoWork);
            this.scanEdbThread.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.scanEdbThread_RunWorkerCompleted);
            // 
            // folderTree
            // 
            this.folderTree.CheckBoxes = true;
            this.folderTree.Dock = System.Windows.Forms.DockStyle.Left;
            this.folderTree.Location = new System.Drawing.Point(0, 0);
            this.folderTree.Margin = new System.Windows.Forms.Padding(0);
            this.folderTree.Name = "folderTree";
            this.folderTree.ShowNodeToolTips = true;
            this.folderTree.Size = new System.Drawing.Size(144, 430);
            this.folderTree.TabIndex = 0;
            this.folderTree.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.folderTree_AfterCheck);
            this.folderTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.folderTree_AfterSelect);
            // 
            // mainImages
            // 
            this.mainImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("mainImages.ImageStream")));
            this.mainImages.TransparentColor = System.Drawing.Color.Transparent;
            this.mainImages.Images.SetKeyName(0, "Contacts.ico");
            this.mainImages.Images.SetKeyName(1, "DeletedItems.ico");
            this.mainImages.Images.SetKeyName(2, "Email.ico");
            this.mainImages.Images.SetKeyName(3, "Notes.ico");
            this.mainImages.Images.SetKeyName(4, "search.jpg");
            this.mainImages.Images.SetKeyName(5, "SentItems.ico");
            this.mainImages.Images.SetKeyName(6, "Tasks.ico");
            this.mainImages.Images.SetKeyName(7, "Attachment.ico");
            this.mainImages.Images.SetKeyName(8, "Calendar.ico");
            this.mainImages.Images.SetKeyName(9, "Folders.ico");
            this.mainImages.Images.SetKeyName(10, "Groups.ico");
            this.mainImages.Images.SetKeyName(11, "icon2.ico");
            this.mainImages.Images.SetKeyName(12, "JunkEmail.ico");
            this.mainImages.Images.SetKeyName(13, "Outbox.ico");
            this.mainImages.Images.SetKeyName(14, "Outlook.ico");
            this.mainImages.Images.SetKeyName(15, "PersonalFolders.ico");
            this.mainImages.Images.SetKeyName(16, "vCard.ico");
            this.mainImages.Images.SetKeyName(17, "Inbox.ico");
            this.mainImages.Images.SetKeyName(18, "Journals.ico");
            this.mainImages.Images.SetKeyName(19, "drafts.gif");
            this.mainImages.Images.SetKeyName(20, "ExchangeServer.gif");
            // 
            // ImageLIstForIcons
            // 
            this.ImageLIstForIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageLIstForIcons.ImageStream")));
            this.ImageLIstForIcons.TransparentColor = System.Drawing.Color.LawnGreen;
            this.ImageLIstForIcons.Images.SetKeyName(0, "buy.gif");
            this.ImageLIstForIcons.Images.SetKeyName(1, "edb-recovery-header.gif");
            this.ImageLIstForIcons.Images.SetKeyName(2, "contact.ico");
            this.ImageLIstForIcons.Images.SetKeyName(3, "Outlook.ico");
            this.ImageLIstForIcons.Images.SetKeyName(4, "DELETE.ico");
            this.ImageLIstForIcons.Images.SetKeyName(5, "Email2.ico");
            this.ImageLIstForIcons.Images.SetKeyName(6, "AttachmentEmail.ico");
            this.ImageLIstForIcons.Images.SetKeyName(7, "buynow1.gif");
            this.ImageLIstForIcons.Images.SetKeyName(8, "contact.ico");
            this.ImageLIstForIcons.Images.SetKeyName(9, "DELETE.ico");
            this.ImageLIstForIcons.Images.SetKeyName(10, "Calendars.ico");
            this.ImageLIstForIcons.Images.SetKeyName(11, "Drafts.ico");
            this.ImageLIstForIcons.Images.SetKeyName(12, "Email.ico");
            this.ImageLIstForIcons.Images.SetKeyName(13, "Help.ico");
            this.ImageLIstForIcons.Images.SetKeyName(14, "home.ico");
            this.ImageLIstForIcons.Images.SetKeyName(15, "JunkEmail.ico");
            this.ImageLIstForIcons.Images.SetKeyName(16, "Inbox.ico");
            this.ImageLIstForIcons.Images.SetKeyName(17, "Journals.ico");
            this.ImageLIstForIcons.Images.SetKeyName(18, "Outlook.ico");
            this.ImageLIstForIcons.Images.SetKeyName(19, "Notes.ico");
            this.ImageLIstForIcons.Images.SetKeyName(20, "ExchangeServer.gif");
            this.ImageLIstForIcons.Images.SetKeyName(21, "folder.gif");
            this.ImageLIstForIcons.Images.SetKeyName(22, "mailbox.gif");
            this.ImageLIstForIcons.Images.SetKeyName(23, "contact.ico");
            // 
            // mailboxPanel
            // 
            this.mailboxPanel.Controls.Add(this.objFATStrip);
            this.mailboxPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mailboxPanel.Location = new System.Drawing.Point(147, 0);
            this.mailboxPanel.Name = "mailboxPanel";
            this.mailboxPanel.Size = new System.Drawing.Size(484, 430);
            this.mailboxPanel.TabIndex = 2;
            // 
            // objFATStrip
            // 
            this.objFATStrip.BackGroundColor = System.Drawing.SystemColors.ControlLightLight;
            this.objFATStrip.Dock = System.Windows.Forms.DockStyle.Fill;
            this.objFATStrip.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.objFATStrip.Location = new System.Drawing.Point(0, 0);
            this.objFATStrip.Name = "objFATStrip";
            this.objFATStrip.Size = new System.Drawing.Size(484, 430);
            this.objFATStrip.TabIndex = 0;
            this.objFATStrip.Text = "faTabStrip1";
            // 
            // ItemGrid
            // 
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.ItemGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.ItemGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.ItemGrid.DefaultCellStyle = dataGridViewCellStyle2;
            this.ItemGrid.Location = new System.Drawing.Point(0, 23);
            this.ItemGrid.Name = "ItemGrid";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.ItemGrid.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.ItemGrid.Size = new System.Drawing.Size(432, 200);
            this.ItemGrid.TabIndex = 0;
            // 
            // dataGridView1
            // 
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle5.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle5.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle5.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle5.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle5.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView1.DefaultCellStyle = dataGridViewCellStyle5;
            this.dataGridView1.Location = new System.Drawing.Point(-3, 23);
            this.dataGridView1.Name = "dataGridView1";
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle6.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle6.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle6.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle6.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle6.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView1.RowHeadersDefaultCellStyle = dataGridViewCellStyle6;
            this.dataGridView1.Size = new System.Drawing.Size(397, 114);
            this.dataGridView1.TabIndex = 0;
            // 
            // msgPreview1
            // 
            this.msgPreview1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.msgPreview1.Location = new System.Drawing.Point(3, 140);
            this.msgPreview1.Margin = new System.Windows.Forms.Padding(0);
            this.msgPreview1.Name = "msgPreview1";
            this.msgPreview1.Size = new System.Drawing.Size(391, 289);
            this.msgPreview1.TabIndex = 1;
            // 
            // dataGridView2
            // 
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle7.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle7.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle7.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle7.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle7.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView2.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle7;
            this.dataGridView2.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle8.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle8.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle8.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle8.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle8.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView2.DefaultCellStyle = dataGridViewCellStyle8;
            this.dataGridView2.Location = new System.Drawing.Point(-3, 23);
            this.dataGridView2.Name = "dataGridView2";
            dataGridViewCellStyle9.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle9.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle9.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle9.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle9.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle9.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle9.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView2.RowHeadersDefaultCellStyle = dataGridViewCellStyle9;
            this.dataGridView2.Size = new System.Drawing.Size(394, 150);
            this.dataGridView2.TabIndex = 0;
            // 
            // msgPreview2
            // 
            this.msgPreview2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.msgPreview2.Location = new System.Drawing.Point(-3, 176);
            this.msgPreview2.Margin = new System.Windows.Forms.Padding(0);
            this.msgPreview2.Name = "msgPreview2";
            this.msgPreview2.Size = new System.Drawing.Size(394, 253);
            this.msgPreview2.TabIndex = 1;
            // 
            // populateEmailThread
            // 
            this.populateEmailThread.WorkerReportsProgress = true;
            this.populateEmailThread.DoWork += new System.ComponentModel.DoWorkEventHandler(this.populateEmailThread_DoWork);
            // 
            // imageList_Tree
            // 
            this.imageList_Tree.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList_Tree.ImageStream")));
            this.imageList_Tree.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList_Tree.Images.SetKeyName(0, "folder.gif");
            this.imageList_Tree.Images.SetKeyName(1, "contact.ico");
            this.imageList_Tree.Images.SetKeyName(2, "cal.ico");
            this.imageList_Tree.Images.SetKeyName(3, "notes.ico");
            this.imageList_Tree.Images.SetKeyName(4, "support.ico");
            this.imageList_Tree.Images.SetKeyName(5, "trash.ico");
            this.imageList_Tree.Images.SetKeyName(6, "store.ico");
            this.imageList_Tree.Images.SetKeyName(7, "journal.ico");
            this.imageList_Tree.Images.SetKeyName(8, "draft.ico");
            this.imageList_Tree.Images.SetKeyName(9, "Inbox.ico");
            this.imageList_Tree.Images.SetKeyName(10, "SentItems.ico");
            this.imageList_Tree.Images.SetKeyName(11, "Tasks.ico");
            this.imageList_Tree.Images.SetKeyName(12, "Outbox.ico");
            this.imageList_Tree.Images.SetKeyName(13, "junk-mail.ico");
            // 
            // OutlookView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mailboxPanel);
            this.Controls.Add(this.mainSplitter);
            this.Controls.Add(this.folderTree);
            this.Name = "OutlookView";
            this.Size = new System.Drawing.Size(631, 430);
            this.mailboxPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.objFATStrip)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ItemGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView2)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Builds the layout, prepares the template tables and the tree image list, and starts the
        /// scan at once. The scan finishes asynchronously, so the tree stays empty until
        /// scanEdbThread's completion handler runs.
        /// </summary>
        public OutlookView(string edbFilePath, string stmFilePath,bool p_IsPublicStore, int p_intThreadCount,bool p_IsAdvanceScan)
        {
            InitializeComponent();
            m_hshMailboxFolders = new Hashtable();

            // DoWork receives only e.Argument, so the paths and options travel to the worker in
            // this object. The advanced scan itself takes its thread count from the
            // ScanThreadCount setting inside loadEDBFile; the count set here only reaches the
            // report row.
            ThreadData ThreadDataObject = new ThreadData();
            ThreadDataObject.EdbPath = edbFilePath;
            ThreadDataObject.StmPath = stmFilePath;
            edbPath = edbFilePath;
            ThreadDataObject.ScanThreadCount = p_intThreadCount;
            ThreadDataObject.IsAdvanceScan = p_IsAdvanceScan;
            // The template tables must exist before any selection, because the grid falls back to
            // one of them when no item table is held.
            initDataTable();
            folderTree.ImageList = imageList_Tree;
            IsPublicStore = p_IsPublicStore;
            // Started last, so every field the worker or its completion handler reads is already
            // set. The completion handler is raised through the synchronization context current
            // here, which is the UI thread when the control is built there.
            scanEdbThread.RunWorkerAsync(ThreadDataObject);
        }

        /// <summary>
        /// Creates only the checked-folder table; the designer fields and template tables stay null
        /// and no scan is started.
        /// </summary>
        public OutlookView()
        {
            m_hshMailboxFolders = new Hashtable();
        }

        /// <summary>
        /// Sets the engine's static options, creates a normal or advanced-scan engine, subscribes
        /// to its progress, then opens the public or private store. It returns the store's Init
        /// result; any exception in these steps is swallowed and yields false.
        /// </summary>
        private Boolean loadEDBFile(string edbFilePath, string stmFilePath, bool p_IsAdvanceScan)
        {
            Boolean bStatus = false;
            // Parsed outside the try block, so a ScanThreadCount setting that int.Parse cannot
            // read throws to scanEdbThread_DoWork, whose catch reports the scan error text.
            int m_intScanThreadCount = int.Parse(PrinoVex.UIFramework.Settings.GetSettingValue("ScanThreadCount"));

            try
            {
                // Exact, case-sensitive comparison: only the text "true" turns verification on.
                // Because VerifyUnicode is static, the choice applies to every engine and not just
                // this one.
                if (PrinoVex.UIFramework.Settings.GetSettingValue("VerifyUnicode") == "true")
                {
                    PrinoVex.Recovery.Edb.EdbEngine.VerifyUnicode = true;
                }
                else
                {
                    PrinoVex.Recovery.Edb.EdbEngine.VerifyUnicode = false;
                }

                if (p_IsAdvanceScan == false)
                {
                    objEdbEngine = PrinoVex.Recovery.Edb.EdbEngine.CreateEdbInstance(edbFilePath, stmFilePath);
                }
                else
                {
                    objEdbEngine = PrinoVex.Recovery.Edb.EdbEngine.CreateEdbInstanceForAdvanceScan(edbFilePath, stmFilePath, m_intScanThreadCount);
                }

                // Subscribed before the store is opened, so progress reported during
                // InitPublicStore or InitPrivateStore reaches RecoveryStatusUpdateHandler.
                objEdbEngine.RecoveryStatusUpdateEvent += new PrinoVex.Recovery.Edb.EdbEngine.RecoveryStatusUpdate(RecoveryStatusUpdateHandler);
                // Charset is a static engine setting, copied from the application configuration
                // before the store is opened.
                EdbEngine.Charset = ConfigurationManager.Charset;
                if (IsPublicStore==true)
                {
                    bStatus = objEdbEngine.InitPublicStore();
                }
                else
                {
                    bStatus = objEdbEngine.InitPrivateStore();
                }
            }
            catch (Exception)
            {
            }

            return bStatus;
        }

        /// <summary>
        /// Creates the column layouts shown when a folder has no loaded items. For example,
        /// Calendar gets Title, Start Date, End Date and Duration, and Inbox gets From, To, Type
        /// and Date; no rows are added here.
        /// </summary>
        private void initDataTable()
        {
            m_CalendarFolder = new DataTable();
            m_CalendarFolder.Columns.Add("Title", typeof(string));
            m_CalendarFolder.Columns.Add("Start Date", typeof(DateTime));
            m_CalendarFolder.Columns.Add("End Date", typeof(DateTime));
            m_CalendarFolder.Columns.Add("Duration", typeof(int));

            m_ContactsFolder = new DataTable();
            m_ContactsFolder.Columns.Add("Full Name", typeof(string));
            m_ContactsFolder.Columns.Add("Company Name", typeof(string));
            m_ContactsFolder.Columns.Add("Categories", typeof(string));
            m_ContactsFolder.Columns.Add("HomeTelephoneNumber", typeof(string));
            m_ContactsFolder.Columns.Add("BusinessTelephoneNumber", typeof(string));

            m_DeletedItemsFolder = new DataTable();
            m_DeletedItemsFolder.Columns.Add("Title", typeof(string));
            m_DeletedItemsFolder.Columns.Add("Type", typeof(string));

            m_DraftsFolder = new DataTable();
            m_DraftsFolder.Columns.Add("Title", typeof(string));
            m_DraftsFolder.Columns.Add("Type", typeof(string));
            m_DraftsFolder.Columns.Add("Date", typeof(DateTime));

            m_InboxFolder = new DataTable();
            m_InboxFolder.Columns.Add("From", typeof(string));
            m_InboxFolder.Columns.Add("To", typeof(string));
            m_InboxFolder.Columns.Add("Type", typeof(string));
            m_InboxFolder.Columns.Add("Date", typeof(DateTime));

            m_JunkMailFolder = new DataTable();
            m_JunkMailFolder.Columns.Add("Title", typeof(string));
            m_JunkMailFolder.Columns.Add("Type", typeof(string));
            m_JunkMailFolder.Columns.Add("Date", typeof(DateTime));

            m_JournalsFolder = new DataTable();
            m_JournalsFolder.Columns.Add("Title", typeof(string));
            m_JournalsFolder.Columns.Add("Type", typeof(string));
            m_JournalsFolder.Columns.Add("Date", typeof(DateTime));

            m_NotesFolder = new DataTable();
            m_NotesFolder.Columns.Add("Title", typeof(string));
            m_NotesFolder.Columns.Add("Type", typeof(string));
            m_NotesFolder.Columns.Add("Date", typeof(DateTime));

            m_OutboxFolder = new DataTable();
            m_OutboxFolder.Columns.Add("Title", typeof(string));
            m_OutboxFolder.Columns.Add("To", typeof(string));
            m_OutboxFolder.Columns.Add("Date", typeof(DateTime));

            m_SentItems = new DataTable();
            m_SentItems.Columns.Add("Title", typeof(string));
            m_SentItems.Columns.Add("From", typeof(string));
            m_SentItems.Columns.Add("To", typeof(string));
            m_SentItems.Columns.Add("Date", typeof(DateTime));

            m_TasksFolder = new DataTable();
            m_TasksFolder.Columns.Add("Title", typeof(string));
            m_TasksFolder.Columns.Add("Date", typeof(DateTime));
            m_TasksFolder.Columns.Add("Type", typeof(string));
        }

        /// <summary>
        /// Forwards engine and scan progress to UpdateFrmProgressEvent and holds 100 back for the
        /// final outcome: a 100 with any other text is sent as 99. So the form sees 100 only with
        /// the success or error text that scanEdbThread_RunWorkerCompleted passes. For example,
        /// ("Reading tables", 100) goes out as 99 with false, and the error text at 100 goes out as
        /// 100 with true. Nothing is sent when no handler is attached.
        /// </summary>
        private void RecoveryStatusUpdateHandler(string p_strMessage, int p_intPercent)
        {
            if (UpdateFrmProgressEvent != null)
            {
                Boolean bScanFailed = false;

                // Both texts must match m_strMessage character for character, including the
                // spacing inside the success text.
                if (p_intPercent == 100 && 
                    !(p_strMessage == "An Error was encountered while scanning the edb file." ||
                    p_strMessage == "The analysis scan for the selected Exchange EDB database file is  completed successfully."))
                {
                    UpdateFrmProgressEvent.Invoke(p_strMessage, 99, bScanFailed);
                }
                else
                {
                    // The failure flag is set for the error text at any percentage, not only at
                    // 100.
                    if (p_strMessage.CompareTo("An Error was encountered while scanning the edb file.") == 0)
                    {
                        bScanFailed = true;
                    }

                    UpdateFrmProgressEvent.Invoke(p_strMessage, p_intPercent, bScanFailed);
                }
            }
        }

        #region exchange recovery code

        /// <summary>
        /// Only disables the tree, so it ignores clicks and checks. It clears no data and returns
        /// true in every case.
        /// </summary>
        internal bool clearAll()
        {
            folderTree.Enabled = false;

            return true;
        }

        /// <summary>
        /// Maps a folder name to an icon key, comparing in upper case so "inbox" and "Inbox" match.
        /// Names outside the list, and "Search Root", get Outlook.ico. A folder whose strFolderName
        /// is null throws at ToUpper.
        /// </summary>
        private string GetEDBFolderImageTag(EdbFolder p_folderObj)
        {
            String p_strfolderName = p_folderObj.strFolderName;
            string p_strImageTag = "";

            switch (p_strfolderName.ToUpper())
            {
                case "INBOX":
                    p_strImageTag = "inbox (2).ico";
                    break;
                case "OUTBOX":
                    p_strImageTag = "outbox (2).ico";
                    break;
                case "SENT ITEMS":
                    p_strImageTag = "sent-mail (2).ico";
                    break;
                case "DRAFTS":
                    p_strImageTag = "draft (2).gif";
                    break;
                case "JUNK E-MAIL":
                    p_strImageTag = "JunkEmail.ico";
                    break;
                case "DELETED ITEMS":
                    p_strImageTag = "DeletedItems.ico";
                    break;
                case "CONTACTS":
                    p_strImageTag = "Contacts.ico";
                    break;
                case "JOURNAL":
                    p_strImageTag = "Journals.ico";
                    break;
                case "NOTES":
                    p_strImageTag = "notes (2).ico";
                    break;
                case "TASKS":
                    p_strImageTag = "task (2).ico";
                    break;
                case "CALENDAR":
                    p_strImageTag = "Calendar.ico";
                    break;
                case "SEARCH ROOT":
                    p_strImageTag = "Outlook.ico";
                    break;
                default:
                    p_strImageTag = "Outlook.ico";
                    break;
            }

            return p_strImageTag;
        }

        /// <summary>
        /// Same name mapping as GetEDBFolderImageTag, but returns an index into imageList_Tree.
        /// "Sent Items" becomes SENT, 10, which is SentItems.ico; an unknown name falls back to
        /// FOLDER, 0, which is folder.gif.
        /// </summary>
        private int getEDBFolderImageIndex(EdbFolder p_folderObj)
        {
            String p_strfolderName = p_folderObj.strFolderName;
            int intImageIndex = 0;

            switch (p_strfolderName.ToUpper())
            {
                case "INBOX":
                    intImageIndex = (int)TreeImageTag.INBOX;
                    break;
                case "OUTBOX":
                    intImageIndex = (int)TreeImageTag.OUTBOX;
                    break;
                case "SENT ITEMS":
                    intImageIndex = (int)TreeImageTag.SENT;
                    break;
                case "DRAFTS":
                    intImageIndex = (int)TreeImageTag.DRAFTS;
                    break;
                case "JUNK E-MAIL":
                    intImageIndex = (int)TreeImageTag.JUNK;
                    break;
                case "DELETED ITEMS":
                    intImageIndex = (int)TreeImageTag.DELETED;
                    break;
                case "CONTACTS":
                    intImageIndex = (int)TreeImageTag.CONTACT;
                    break;
                case "JOURNAL":
                    intImageIndex = (int)TreeImageTag.JOURNAL;
                    break;
                case "NOTES":
                    intImageIndex = (int)TreeImageTag.NOTE;
                    break;
                case "TASKS":
                    intImageIndex = (int)TreeImageTag.TASK;
                    break;
                case "CALENDAR":
                    intImageIndex = (int)TreeImageTag.CALENDAR;
                    break;
                case "SEARCH ROOT":
                    intImageIndex = (int)TreeImageTag.FOLDER;
                    break;
                default:
                    intImageIndex = (int)TreeImageTag.FOLDER;
                    break;
            }

            return intImageIndex;
        }

        /// <summary>
        /// Writes every mailbox name, and the names of the folders listed in its alistSubFolderIds,
        /// to the debug log, resolving each id through EdbFolder.hshAllFolderList. The first
        /// exception, such as an id with no entry there, is logged and ends the listing.
        /// </summary>
        private void ListAllFolders()
        {
            try
            {
                m_objLogFile.Debug("Listing folders");
                EdbMailbox mailbox;
                int j;

                foreach (string mailboxId in EdbMailbox.hshMailbox.Keys)
                {
                    mailbox = (EdbMailbox)EdbMailbox.hshMailbox[mailboxId];
                    m_objLogFile.Debug("Dumping Mailboxes " + mailbox.strMailBoxName);
                    if (mailbox.alistSubFolderIds.Count == 0) continue;
                    for (j = 0; j < mailbox.alistSubFolderIds.Count; j++)
                    {
                        EdbFolder f_obj = (EdbFolder)EdbFolder.hshAllFolderList[mailbox.alistSubFolderIds[j].ToString()];
                        m_objLogFile.Debug(f_obj.strFolderName);
                    }
                }
            }
            catch (Exception th)
            {
                m_objLogFile.Debug(th.Message);
                m_objLogFile.Debug(th.StackTrace);
                return;
            }
        }

        private bool ExportNodePST(ref ArrayList p_alstFolderIds)
        {
            bool bReturnVal = false;
            try
            {
                ArrayList alstSelectedFolders = new ArrayList();

                for (int i = 0; i < folderTree.Nodes.Count; i++)
                {
                    TreeNode node = folderTree.Nodes[i];
                }
            }
            catch (Exception expn)
            {
            }
            return bReturnVal;
        }

        /// <summary>
        /// Runs on the scan worker: opens the CSV report beside the executable, writes the first
        /// half of a row, and times loadEDBFile. It then finishes the row with end time, duration
        /// and scan type, and leaves the outcome text in m_strMessage. It touches no controls; the
        /// tree is built later by the completion handler.
        /// </summary>
        private void scanEdbThread_DoWork(object sender, DoWorkEventArgs e)
        {
            string p_strEdbFilePath = null;
            string p_strStmFilePath = null;
            string ReportPath = "";
            FileInfo objFileInfo = null;
            FileInfo objEdb = null;
            StreamWriter objWriter = null;
            System.Diagnostics.Stopwatch objTimer = null;
            TimeSpan objTimeSpan;
            int m_intScanThreadCount = 0;
            bool m_IsAdvanceScan = false;

            try
            {
                ReportPath = System.Windows.Forms.Application.ExecutablePath;

                objEdb = new FileInfo(ReportPath);
                // Cuts the file name off the executable path to get its folder, keeping the
                // trailing separator. For D:\Tools\Recovery.exe the report becomes
                // D:\Tools\Advance_Scan_report.csv.
                ReportPath = ReportPath.Remove(ReportPath.IndexOf(objEdb.Name));

                // The header line is written only when the report does not exist yet, and the
                // writer opened for it is then reused for the row. Otherwise the file is opened
                // for appending just below.
                if (File.Exists(ReportPath + "Advance_Scan_report.csv") == false)
                {
                    objWriter = OpenScanReport(ReportPath + "Advance_Scan_report.csv");
                    objWriter.WriteLine("File Path,Size(KB),Size(MB),Size(GB),Start time,End time,Total time,Scan Type,No of threads");
                }
                p_strEdbFilePath = ((ThreadData)e.Argument).EdbPath;
                p_strStmFilePath = ((ThreadData)e.Argument).StmPath;
                m_intScanThreadCount = ((ThreadData)e.Argument).ScanThreadCount;
                m_IsAdvanceScan = ((ThreadData)e.Argument).IsAdvanceScan;

                objFileInfo = new FileInfo(p_strEdbFilePath);
                
                if (objWriter == null)
                {
                    objWriter = OpenScanReport(ReportPath + "Advance_Scan_report.csv");
                }
                // Writes the first half of the row with no line end. Sizes use integer division,
                // so 3,221,225,472 bytes give 3145728 KB, 3072 MB and 3 GB, and a file under 1 GB
                // shows 0 in the GB column.
                objWriter.Write(p_strEdbFilePath + "," + (objFileInfo.Length / 1024) + "," + ((objFileInfo.Length / 1024) / 1024) + "," + (((objFileInfo.Length / 1024) / 1024) / 1024) + "," + DateTime.Now.ToString() );
                objTimer = new System.Diagnostics.Stopwatch();
                objTimer.Start();
                Boolean bDataLoaded = loadEDBFile(p_strEdbFilePath, p_strStmFilePath, m_IsAdvanceScan);
                objTimer.Stop();
                objTimeSpan = objTimer.Elapsed;
                // The scan type column follows the engine's static g_bIsAdvanceScan rather than
                // the option passed in. The thread count column is filled only for the advanced
                // scan and holds "-" otherwise.
                if (PrinoVex.Recovery.Edb.EdbEngine.g_bIsAdvanceScan)
                {
                    // Duration is written as unpadded hours:minutes:seconds from the TimeSpan
                    // components, so 1 h 5 min 3 s appears as 1:5:3, and whole days are not
                    // included.
                    objWriter.WriteLine( "," + DateTime.Now.ToString() + "," + objTimeSpan.Hours + ":" + objTimeSpan.Minutes + ":" + objTimeSpan.Seconds + ",Advance scan," + m_intScanThreadCount);
                }
                else
                {
                    objWriter.WriteLine("," + DateTime.Now.ToString() + "," + objTimeSpan.Hours + ":" + objTimeSpan.Minutes + ":" + objTimeSpan.Seconds + ",Normal scan,-");
                }

                // bDataLoaded is the store Init result from loadEDBFile. Both texts must stay
                // identical to the ones RecoveryStatusUpdateHandler compares against.
                if (bDataLoaded)
                {
                    m_strMessage = "The analysis scan for the selected Exchange EDB database file is  completed successfully.";
                }
                else
                {
                    m_strMessage = "An Error was encountered while scanning the edb file.";
                }
            }
            catch (Exception expn)
            {
                // Any exception here, for example a missing EDB file when its length is read, is
                // reported with the same error text as a failed load.
                m_strMessage = "An Error was encountered while scanning the edb file.";
            }
            finally
            {
                // Closing flushes whatever was appended, even when the scan threw.
                if (objWriter != null)
                {
                    objWriter.Close();
                }
            }
        }

        /// <summary>
        /// Opens the scan report for appending; where it cannot be written (e.g. a read-only program folder)
        /// the scan goes on without it.
        /// </summary>
        private StreamWriter OpenScanReport(string p_strReportPath)
        {
            try
            {
                return new StreamWriter(p_strReportPath, true);
            }
            catch (Exception expn)
            {
                m_objLogFile.Debug(expn.Message);
                // Stream.Null discards every write, so the caller can write the header and row
                // without checking whether the file opened.
                return new StreamWriter(Stream.Null);
            }
        }

        /// <summary>
        /// Runs after the scan worker. The tree is filled first and the final text is sent at 100
        /// afterwards, so the folders are already listed when the form sees the scan end.
        /// </summary>
        private void scanEdbThread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            populateTree();
            RecoveryStatusUpdateHandler(m_strMessage, 100);
        }

        /// <summary>
        /// Each selection gets a new BackgroundWorker so loading runs off the UI thread. Selections
        /// made while a load is running are ignored, not queued.
        /// </summary>
        private void folderTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (m_bPopulatingItems)
                return;
            if (PopulateFolderItemsEvent != null)
            {
                PopulateFolderItemsEvent.Invoke("Populating items...");
            }

            m_bPopulatingItems = true;

            System.Windows.Forms.TreeNode node = e.Node;

            System.ComponentModel.BackgroundWorker objPopulateThread = new BackgroundWorker();
            objPopulateThread.ProgressChanged += new ProgressChangedEventHandler(objPopulateThread_ProgressChanged);
            objPopulateThread.DoWork += new DoWorkEventHandler(objPopulateThread_DoWork);
            objPopulateThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(objPopulateThread_RunWorkerCompleted);

            // The node is passed as the argument; populateData reads its Tag and FullPath on the
            // worker thread.
            objPopulateThread.RunWorkerAsync(node);
        }

        private void objPopulateThread_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// Runs when a folder load ends and builds a new MailBoxTab for the selected path. It puts
        /// that tab in the tab titled with the mailbox name, reusing and clearing that tab if it
        /// exists, or adding one with the MAILBOX icon otherwise. So each mailbox has one tab,
        /// showing its most recently loaded folder. Exceptions are swallowed, and
        /// blIsGridPopulating is reset in every case.
        /// </summary>
        void objPopulateThread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            folderTree.Enabled = true;
            PrinoVex.Recovery.Edb.Controls.MailBoxTab objMailBoxTab = new PrinoVex.Recovery.Edb.Controls.MailBoxTab(m_strSelectedNodePath);
            try
            {
                objMailBoxTab.SetCurrentMailboxId(m_strMailboxID);
                objMailBoxTab.blIsGridPopulating = true;
                objMailBoxTab.Dock = DockStyle.Fill;

                FarsiLibrary.Win.FATabStripItem objExistingTab = null;
                if (!IsDuplicateTab(m_strMailboxName, out objExistingTab))
                {
                    objExistingTab = new FarsiLibrary.Win.FATabStripItem(m_strMailboxName, null);
                    objExistingTab.Image = imageList_Tree.Images[(int)TreeImageTag.MAILBOX];

                    objExistingTab.Dock = DockStyle.Fill;
                    objFATStrip.AddTab(objExistingTab, true);
                }
                else
                {
                    objFATStrip.SelectedItem = objExistingTab;
                    objExistingTab.Controls.Clear();
                }
                objExistingTab.Controls.Add(objMailBoxTab);
                ItemGrid.Visible = true;
                objMailBoxTab.Dock = DockStyle.Fill;

                if (m_dtabFolderItems != null)
                {
                    objMailBoxTab.ItemGrid.DataSource = m_dtabFolderItems;
                    GridThreadData objGridThreadData = new GridThreadData();

                    objGridThreadData.Grid = objMailBoxTab.ItemGrid;
                    objGridThreadData.FolderName = m_strFolderName;

                    if (m_dtabFolderItems != null) m_objLogFile.Debug("item count : " + m_dtabFolderItems.Rows.Count);
                }
                else
                {
                    objMailBoxTab.MessagePreview.Visible = false;
                    // The template is chosen by the node's full path compared in upper case. A
                    // path matching none of the listed names gets the Deleted Items layout of
                    // Title and Type.
                    objMailBoxTab.ItemGrid.DataSource = GetDummyDataSource(m_strSelectedNodePath);
                    if (m_dtabFolderItems != null) m_objLogFile.Debug("item count : " + m_dtabFolderItems.Rows.Count);
                }

                // The status names the folder with its item count, or the mailbox when
                // populateData left the folder name empty. The count is 0 when there is no item
                // table.
                if (!string.IsNullOrEmpty(m_strFolderName))
                {

                    if (PopulateFolderItemsEvent != null)
                    {
                        if (m_dtabFolderItems != null)
                            PopulateFolderItemsEvent.Invoke(m_strFolderName + " : " + m_dtabFolderItems.Rows.Count);
                        else
                            PopulateFolderItemsEvent.Invoke(m_strFolderName + " : 0");

                    }
                }
                else if (PopulateFolderItemsEvent != null)
                {
                    if (m_dtabFolderItems != null)
                        PopulateFolderItemsEvent.Invoke(m_strMailboxName + " : " + m_dtabFolderItems.Rows.Count);
                    else
                        PopulateFolderItemsEvent.Invoke(m_strMailboxName + " : 0");
                }
            }
            catch (Exception expn)
            {
            }
            finally
            {
                objMailBoxTab.blIsGridPopulating = false;
            }
        }

        /// <summary>
        /// Loads the selected folder on the worker thread, then clears m_bPopulatingItems before
        /// the completion handler has shown the result. Another selection may therefore start as
        /// soon as loading itself is done.
        /// </summary>
        private void objPopulateThread_DoWork(object sender, DoWorkEventArgs e)
        {
            TreeNode node = (TreeNode)e.Argument;

            if (node != null)
            {
                populateData(node);
            }
            else
            {
                Controls.Clear();
            }
            m_bPopulatingItems = false;
        }

        /// <summary>
        /// Resolves the node's TagProperties to an EdbFolder: by folderID under the first
        /// public-folder root in a public store, otherwise from the mailbox's MailBoxFolders by
        /// MailboxID and folderID. It records the folder name, node path and mailbox for the
        /// completion handler and loads the items into m_dtabFolderItems. It returns true only when
        /// GetFolderItems returns without throwing.
        /// </summary>
        private bool populateData(TreeNode p_SelectedNode)
        {
            PrinoVex.Recovery.Edb.EdbMailbox mailbox;
            PrinoVex.Recovery.Edb.EDBPublicFolder rootFolder;
            Boolean bRetVal = false;

            TagProperties objTagProperties = (TagProperties)p_SelectedNode.Tag;
            // A node with no TagProperties ends the load with false, and so does an id that finds
            // no folder; either way the previous folder fields and items stay in place.
            if (p_SelectedNode == null || objTagProperties == null)
            {
                m_bPopulatingItems = false;
                return false;
            }

            EdbFolder f_FolderObj;
            if (IsPublicStore == true)
            {
                // In a public store, every folder is looked up under the entry stored at key 0 in
                // hshEDBPublicFolder, by folderID alone.
                rootFolder = (PrinoVex.Recovery.Edb.EDBPublicFolder)PrinoVex.Recovery.Edb.EDBPublicFolder.hshEDBPublicFolder[0];
                f_FolderObj = (EdbFolder)rootFolder.PublicFolders[objTagProperties.folderID];
            }
            else
            {
                mailbox = (PrinoVex.Recovery.Edb.EdbMailbox)PrinoVex.Recovery.Edb.EdbMailbox.hshMailbox[objTagProperties.MailboxID];
                f_FolderObj = (EdbFolder)mailbox.MailBoxFolders[objTagProperties.folderID];
            }
            
            if (f_FolderObj == null)
            {
                m_bPopulatingItems = false;
                return false;
            }

            m_strFolderName = f_FolderObj.strFolderName;
            f_FolderObj.PopulateItemCount += new PrinoVex.Recovery.Edb.EdbFolder.PopulateFolderItems(f_FolderObj_PopulateItemCount);
            // FullPath joins the node texts from the root down to this node with the tree's
            // PathSeparator, a backslash by default.
            m_strSelectedNodePath = p_SelectedNode.FullPath;
            m_strMailboxID = objTagProperties.MailboxID;
            m_strMailboxName = objTagProperties.MailboxName;

            try
            {
                if (f_FolderObj != null)
                {
                    m_dtabFolderItems = f_FolderObj.GetFolderItems();
                    bRetVal = true;
                }
            }
            catch (Exception expn)
            {
                // A failed load leaves no table, so the completion handler shows an empty template
                // and a count of 0.
                m_dtabFolderItems = null;
            }
            return bRetVal;
        }

        void f_FolderObj_PopulateItemCount(int count)
        {
        }

        /// <summary>
        /// Hides grid columns by fixed position according to the folder name, compared in upper
        /// case. The grid must have enough columns, or the indexer throws; Contacts, for example,
        /// hides index 7 and needs at least eight. Names without a case leave every column visible.
        /// </summary>
        private void processGridForDisplay(object threadData)
        {
            GridThreadData objThreadData = (GridThreadData)threadData;
            DataGridView grid = objThreadData.Grid;
            string p_strFolderName = objThreadData.FolderName;

            switch (p_strFolderName.ToUpper())
            {
                case "CALENDAR":
                    grid.Columns[3].Visible = false;
                    grid.Columns[2].Visible = false;
                    break;
                case "CONTACTS":
                    grid.Columns[1].Visible = false;
                    grid.Columns[7].Visible = false;
                    break;
                case "JOURNAL":
                    grid.Columns[1].Visible = false;
                    grid.Columns[4].Visible = false;
                    break;
                case "DRAFTS":
                    grid.Columns[1].Visible = false;
                    break;
                case "NOTES":
                    grid.Columns[1].Visible = false;
                    grid.Columns[6].Visible = false;
                    grid.Columns[5].Visible = false;
                    break;
                case "TASKS":
                    grid.Columns[1].Visible = false;
                    grid.Columns[6].Visible = false;
                    grid.Columns[5].Visible = false;
                    break;
                case "DELETED ITEMS":
                    grid.Columns[3].Visible = false;
                    grid.Columns[6].Visible = false;
                    grid.Columns[5].Visible = false;
                    break;
            }
        }

        /// <summary>
        /// Returns one of the shared empty tables, matching the name in upper case. Any name not
        /// listed gets the Deleted Items table with its Title and Type columns. A given name always
        /// yields the same table object.
        /// </summary>
        private DataTable GetDummyDataSource(string p_strSelectedNodeText)
        {
            switch (p_strSelectedNodeText.ToUpper())
            {
                case "CALENDAR":
                    return m_CalendarFolder;
                case "CONTACTS":
                    return m_ContactsFolder;
                case "DELETED ITEMS":
                    return m_DeletedItemsFolder;
                case "DRAFTS":
                    return m_DraftsFolder;
                case "INBOX":
                    return m_InboxFolder;
                case "JOURNAL":
                    return m_JournalsFolder;
                case "JUNK E-MAIL":
                    return m_JunkMailFolder;
                case "NOTES":
                    return m_NotesFolder;
                case "OUTBOX":
                    return m_OutboxFolder;
                case "SENT ITEMS":
                    return m_SentItems;
                case "TASKS":
                    return m_TasksFolder;
                default:
                    return m_DeletedItemsFolder;
            }
        }

        /// <summary>
        /// Looks through the tab strip's child controls for the first tab whose Title equals the
        /// name exactly and returns it through the out parameter. If a child is not a
        /// FATabStripItem, the cast throws before any match; that is caught and yields false with a
        /// null tab.
        /// </summary>
        private bool IsDuplicateTab(string p_strTabName, out FarsiLibrary.Win.FATabStripItem p_userMailboxTab)
        {
            bool bDuplicate = false;
            p_userMailboxTab = null;
            FarsiLibrary.Win.FATabStripItem childTab = null;
            try
            {
                for (int indexCounter = 0; indexCounter < objFATStrip.Controls.Count; indexCounter++)
                {
                    childTab = (FarsiLibrary.Win.FATabStripItem)objFATStrip.Controls[indexCounter];
                    if (p_strTabName == childTab.Title)
                    {
                        bDuplicate = true;
                        p_userMailboxTab = childTab;
                        break;
                    }
                }
            }
            catch (Exception expn)
            {
            }
            return bDuplicate;
        }

        /// <summary>
        /// Keeps m_hshMailboxFolders in step with a check box change and passes the new state down
        /// to the child nodes. Ids go under "Public Folder" only when the table holds exactly one
        /// key and that key is "Public Folder"; otherwise they go under the node's MailboxName. For
        /// example, with an empty table, checking the folder with id "12" in mailbox "Sales" gives
        /// {"Sales": ["12"]}. Unchecking it removes "12" and then the empty "Sales" key.
        /// </summary>
        private void folderTree_AfterCheck(object sender, TreeViewEventArgs e)
        {
            try
            {
                TreeNode objTreenode = e.Node;
                TagProperties objTagProperties = ((TagProperties)objTreenode.Tag);
                Boolean ISPublicPrivateStore = false;

                if (objTagProperties != null)
                {
                    objTagProperties.Checked = e.Node.Checked;
                    if (m_hshMailboxFolders != null)
                    {
                        if (m_hshMailboxFolders.Count == 1)
                        {
                            foreach (string strKey in m_hshMailboxFolders.Keys)
                            {
                                if (strKey.Equals("Public Folder"))
                                {
                                    ISPublicPrivateStore = true;
                                }
                            }
                        }
                        if (objTagProperties.Checked == true)
                        {
                            if (ISPublicPrivateStore)
                            {
                                try
                                {
                                    List<string> objFolderIds = (List<string>)m_hshMailboxFolders["Public Folder"];
                                    // Contains stops a folder id from being listed twice when a
                                    // node is checked again, for instance through its parent's
                                    // cascade.
                                    if (!objFolderIds.Contains(objTagProperties.folderID))
                                    {
                                        objFolderIds.Add(objTagProperties.folderID);
                                    }

                                    m_hshMailboxFolders["Public Folder"] = objFolderIds;
                                }
                                catch (Exception expn)
                                {
                                    m_objLogFile.Error(expn.Message);
                                    m_objLogFile.Error(expn.StackTrace);
                                }
                            }
                            else
                            {
                                try
                                {
                                    if (m_hshMailboxFolders.ContainsKey(objTagProperties.MailboxName))
                                    {
                                        List<string> objFolderIds = (List<string>)m_hshMailboxFolders[objTagProperties.MailboxName];
                                        if (!objFolderIds.Contains(objTagProperties.folderID))
                                        {
                                            objFolderIds.Add(objTagProperties.folderID);
                                        }
                                        m_hshMailboxFolders[objTagProperties.MailboxName] = objFolderIds;
                                    }
                                    else
                                    {
                                        List<string> objFolderIds = new List<string>();
                                        objFolderIds.Add(objTagProperties.folderID);
                                        m_hshMailboxFolders.Add(objTagProperties.MailboxName, objFolderIds);
                                    }
                                }
                                catch (Exception expn)
                                {
                                    m_objLogFile.Error(expn.Message);
                                    m_objLogFile.Error(expn.StackTrace);
                                }
                            }
                        }
                        else
                        {
                            try
                            {
                                if (ISPublicPrivateStore)
                                {
                                    // When unchecking, the "Public Folder" list may become empty,
                                    // but its key is kept, so later checks still take the public
                                    // branch.
                                    if (m_hshMailboxFolders.Count == 1)
                                    {
                                        List<string> objFolderIds = (List<string>)m_hshMailboxFolders["Public Folder"];
                                        if (objFolderIds.Contains(objTagProperties.folderID))
                                        {
                                            objFolderIds.Remove(objTagProperties.folderID);
                                        }
                                    }
                                }
                                else
                                {
                                    if (m_hshMailboxFolders.ContainsKey(objTagProperties.MailboxName))
                                    {
                                        List<string> objFolderIds = (List<string>)m_hshMailboxFolders[objTagProperties.MailboxName];
                                        if (objFolderIds.Contains(objTagProperties.folderID))
                                        {
                                            objFolderIds.Remove(objTagProperties.folderID);
                                        }

                                        if (objFolderIds.Count == 0)
                                        {
                                            this.m_hshMailboxFolders.Remove(objTagProperties.MailboxName);
                                        }
                                        else
                                        {
                                            m_hshMailboxFolders[objTagProperties.MailboxName] = objFolderIds;
                                        }
                                    }
                                    else
                                    {
                                        // Unchecking a folder whose mailbox has no entry leaves
                                        // nothing to remove, so it is only logged.
                                        m_objLogFile.Debug("Invalid condition");
                                    }
                                }
                            }
                            catch (Exception expn)
                            {
                                m_objLogFile.Error(expn.Message);
                                m_objLogFile.Error(expn.StackTrace);
                            }
                        }
                    }
                }

                // Setting a child's Checked raises AfterCheck for that child, so this handler runs
                // again for it. The change and its id bookkeeping therefore spread through the
                // whole subtree.
                if (objTreenode.Nodes.Count > 0)
                {
                    foreach (TreeNode childNode in objTreenode.Nodes)
                    {
                        childNode.Checked = objTreenode.Checked;
                        if (objTagProperties != null)
                            objTagProperties.Checked = childNode.Checked;
                    }
                }
            }
            catch (Exception expn)
            {
            }
        }

        private void populateEmailThread_DoWork(object sender, DoWorkEventArgs e)
        {
        }

        /// <summary>
        /// Finds the mailbox's node under the first root node by exact text match on the mailbox
        /// name, then walks that node's subtree through CheckAllNodes. It returns false only when
        /// the tree has no nodes. A name with no matching node still returns true, and the walk
        /// stops at once.
        /// </summary>
        internal Boolean CheckAllFolders(ref PrinoVex.Recovery.Edb.EdbMailbox p_objMailBox, ref PrinoVex.Recovery.Edb.EdbFolder f_objFolder)
        {
            TreeNode objMailBoxNode = null;

            string p_strmailboxName = p_objMailBox.strMailBoxName;
            Boolean bRetValue = true;

            try
            {
                if (p_strmailboxName.StartsWith("Mailbox"))
                {
                    // Replace removes the text wherever it occurs, so "Mailbox - Sales" becomes
                    // "Sales". A name that starts with "Mailbox" but lacks " - " is left
                    // unchanged.
                    p_strmailboxName = p_strmailboxName.Replace("Mailbox - ", "");
                }

                if (p_strmailboxName.Contains("\0"))
                {
                    // Null characters are stripped because the node text is compared exactly and
                    // contains none.
                    p_strmailboxName = p_strmailboxName.Replace("\0", "");
                }

                if (folderTree != null && folderTree.Nodes.Count > 0)
                {
                    TreeNode objRootNode = folderTree.Nodes[0];

                    foreach (TreeNode childNode in objRootNode.Nodes)
                    {
                        if (childNode.Text.Equals(p_strmailboxName))
                        {
                            objMailBoxNode = childNode;
                            break;
                        }
                    }
                    bRetValue = true;
                }
                else
                {
                    return false;
                }
                CheckAllNodes(ref objMailBoxNode, ref p_objMailBox, ref f_objFolder);
            }
            catch (Exception expn)
            {
                m_objLogFile.Debug(expn.Message);
                m_objLogFile.Debug(expn.StackTrace);
            }

            return bRetValue;
        }

        /// <summary>
        /// Walks the child nodes of p_objParentNode depth first, pairing the node at each position
        /// with the id at the same position in p_objFolder's alistSubFolderIds. First, p_objFolder
        /// is replaced by the mailbox's folder at alistSubFolderIds[0]; because it is passed by
        /// reference, the caller sees that replacement. Any exception, such as a position with no
        /// matching id, is logged and ends the walk at that level.
        /// </summary>
        private void CheckAllNodes(ref TreeNode p_objParentNode, ref PrinoVex.Recovery.Edb.EdbMailbox p_objMailbox, ref PrinoVex.Recovery.Edb.EdbFolder p_objFolder)
        {
            try
            {
                if (p_objParentNode == null)
                {
                    return;
                }

                TreeNode objSelectedNode = null;
                TagProperties objNodeTag = null;

                p_objFolder = (EdbFolder)p_objMailbox.MailBoxFolders[p_objMailbox.alistSubFolderIds[0]];
                EdbFolder objFolder = null;

                for (int counter = 0; counter < p_objParentNode.Nodes.Count && p_objParentNode.Nodes.Count > 0; counter++)
                {
                    objSelectedNode = p_objParentNode.Nodes[counter];
                    objNodeTag = ((TagProperties)objSelectedNode.Tag);
                        objFolder = (EdbFolder)p_objMailbox.MailBoxFolders[p_objFolder.alistSubFolderIds[counter]];
                        if (objNodeTag.Checked == true)
                        {
                        }

                    if (objSelectedNode.Nodes.Count > 0)
                    {
                        CheckAllNodes(ref objSelectedNode, ref p_objMailbox, ref objFolder);
                    }
                }
            }
            catch (Exception expn)
            {
                m_objLogFile.Debug(expn.Message);
                m_objLogFile.Debug(expn.StackTrace);
            }
        }

        #endregion exchange recovery code

    }
}
