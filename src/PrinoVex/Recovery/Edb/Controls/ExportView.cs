/*
 * Runs the mailbox export workflow in a form that swaps user controls in and out: an options
 * control where mailboxes are chosen, an Exchange target control, and a progress control that runs
 * the export. The main form's ExportClicked event fills the options grid from the shared mailbox
 * table. The options or Exchange control then raises events that lead to ExportMailboxes, which
 * creates the output directory, builds the progress grid and starts the export. When a destination
 * path is passed in, the Load handler starts the export directly. The BrandName setting decides
 * whether ExportProgress or ExportingData does the work, and closing the form asks before stopping
 * a busy background worker.
 */
#region USING DIRECTIVES

using System;
using System.Collections;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using PrinoVex.UIFramework;
using PrinoVex.Recovery.EDB.Presentation;
using PrinoVex.Recovery.Edb;
#endregion

namespace PrinoVex.Recovery.EDB.Controls
{
    public partial class ExportView : Form
    {
        #region FIELDS
        /// <summary>
        /// Export control used when the brand name does not match the value tested in
        /// ExportMailboxes; objExportProgress is used when it does. The closing handler checks both
        /// for a busy worker.
        /// </summary>
        private ExportingData objExportData;
        ExportOptions objExportOptions;
        ExportProgress objExportProgress;
        ExportToExchange objExportToExchange; 
        OutlookView objOutLookView;
        /// <summary>
        /// Selected mailboxes keyed by name; the keys become the first cell of each row in the
        /// progress grid.
        /// </summary>
        Hashtable m_hshSelectedMailboxes;
        /// <summary>
        /// One instance reused for every mailbox row added in ExportClickedMethod, so after that
        /// loop it holds the values of the last row added.
        /// </summary>
        TagProperties objTag=new TagProperties();
        Button f_Createbutton;
        /// <summary>
        /// Read once per instance as the fields initialize, before any constructor body runs; every
        /// brand comparison below upper-cases it first.
        /// </summary>
        string Company_Name = Settings.GetSettingValue("BrandName");
        /// <summary>
        /// An empty string here means the export goes to Exchange rather than to a folder;
        /// ExportView_Load starts a folder export only when this is neither null nor empty.
        /// </summary>
        string m_strDestinationPath;
        public bool IsPublicStore;
        public bool IsExportToExchange;
        private IContainer components;

        #endregion
        #region PUBLIC METHODS
        /// <summary>
        /// Used when the user picks mailboxes interactively: it only wires the main form's
        /// ExportClicked and the options control's two events, and creates an Exchange control with
        /// no folder list.
        /// </summary>
        public ExportView(Frmain p_objFrmMain,bool p_blIsPublicStore)
        {
            InitializeComponent();
            IsPublicStore = p_blIsPublicStore;
            p_objFrmMain.ExportClicked += new Frmain.ExportClickedEventHandler(ExportClickedMethod);
            objExportOptions = new ExportOptions();
            
            objExportOptions.ExportMailboxesClicked += new ExportOptions.ExportMailboxesEventHandler(ExportMailboxes);
            objExportOptions.ExportMailboxesToExchangeClicked += new ExportOptions.ExportMailboxesToExchangeEventHandler(ExportMailboxesToExchange);
            objExportToExchange = new ExportToExchange();
        }

        /// <summary>
        /// Starts a preselected export: an empty destination selects Exchange and shows the
        /// Exchange control at once, while a non-empty one is picked up by ExportView_Load.
        /// p_strDestination must not be null, because Equals is called on it.
        /// </summary>
        public ExportView(Frmain p_objFrmMain, bool p_blIsPublicStore, Hashtable p_hshFolderList, string p_strDestination)
        {
            InitializeComponent();
            IsPublicStore = p_blIsPublicStore;
            m_strDestinationPath = p_strDestination;
            if (p_strDestination.Equals(""))
            {
                IsExportToExchange = true;
            }
            else
            {
                IsExportToExchange = false;
            }

            m_hshSelectedMailboxes = p_hshFolderList;
            p_objFrmMain.ExportClicked += new Frmain.ExportClickedEventHandler(ExportClickedMethod);
            objExportOptions = new ExportOptions();

            objExportOptions.ExportMailboxesClicked += new ExportOptions.ExportMailboxesEventHandler(ExportMailboxes);
            objExportOptions.ExportMailboxesToExchangeClicked += new ExportOptions.ExportMailboxesToExchangeEventHandler(ExportMailboxesToExchange);

            // The Exchange control is built with the folder list here, and its
            // ExportMailboxesClicked is routed back into ExportMailboxes so its confirm button
            // leads to the same export path.
            if (IsExportToExchange && objExportToExchange == null)
            {
                objExportToExchange = new ExportToExchange(p_hshFolderList);
                objExportToExchange.ExportMailboxesClicked += new ExportToExchange.ExportMailboxesEventHandler(objExportToExchange_ExportMailboxesClicked);          
            }
            // InitializeView runs before the control is docked into the form, so the control is
            // filled by the time it is first shown.
            if (IsExportToExchange)
            {
                objExportToExchange.InitializeView();
                AddExportExchangeUserControl();
            }
        }

        /// <summary>
        /// Same as the four-argument constructor, and it also keeps the Outlook view that the
        /// parameterless ExportMailboxes passes to StartExport.
        /// </summary>
        public ExportView(Frmain p_objFrmMain, bool p_blIsPublicStore, Hashtable p_hshFolderList, string p_strDestination, OutlookView p_ObjOutlook)
        {
            InitializeComponent();
            IsPublicStore = p_blIsPublicStore;
            m_strDestinationPath = p_strDestination;
            if (p_strDestination.Equals(""))
            {
                IsExportToExchange = true;
            }
            else
            {
                IsExportToExchange = false;
            }
            objOutLookView = p_ObjOutlook;
            m_hshSelectedMailboxes = p_hshFolderList;
            p_objFrmMain.ExportClicked += new Frmain.ExportClickedEventHandler(ExportClickedMethod);
            objExportOptions = new ExportOptions();

            objExportOptions.ExportMailboxesClicked += new ExportOptions.ExportMailboxesEventHandler(ExportMailboxes);
            objExportOptions.ExportMailboxesToExchangeClicked += new ExportOptions.ExportMailboxesToExchangeEventHandler(ExportMailboxesToExchange);

            if (IsExportToExchange && objExportToExchange == null)
            {
                objExportToExchange = new ExportToExchange(p_hshFolderList);
                objExportToExchange.ExportMailboxesClicked += new ExportToExchange.ExportMailboxesEventHandler(objExportToExchange_ExportMailboxesClicked);
            }
            if (IsExportToExchange)
            {
                objExportToExchange.InitializeView();
                AddExportExchangeUserControl();
            }
        }

        /// <summary>
        /// Unlike the other constructors, this one neither calls InitializeComponent nor subscribes
        /// to a main form; it only creates the options control and wires its events.
        /// </summary>
        public ExportView()
        {
            objExportOptions = new ExportOptions();

            objExportOptions.ExportMailboxesClicked += new ExportOptions.ExportMailboxesEventHandler(ExportMailboxes);
            objExportOptions.ExportMailboxesToExchangeClicked += new ExportOptions.ExportMailboxesToExchangeEventHandler(ExportMailboxesToExchange);
            
        }

     

        #endregion

        #region PRIVATE METHODS

        /// <summary>
        /// Clears every hosted control first so that only the options control remains, docked to
        /// fill the form.
        /// </summary>
        private void AddExportOptionsUserControl()
        {
            this.Controls.Clear();

            this.Controls.Add(objExportOptions);
            objExportOptions.Dock = DockStyle.Fill;
        }

        private void AddExportProgressUserControl()
        {   
            this.Controls.Add(objExportProgress);
            objExportProgress.Dock = DockStyle.Fill;
        }

        private void AddExportExchangeUserControl()
        {
            this.Controls.Add(objExportToExchange);
            objExportToExchange.Dock = DockStyle.Fill;
        }
        private void dataGridViewForSelecting_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }

        private void tableLayoutPanel1_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// Handles a confirmed selection from the options or Exchange control. A non-null server
        /// list in the event arguments marks the export as going to Exchange, which gets an empty
        /// destination path. A folder export writes into a new timestamped subfolder of the
        /// destination chosen in the options control. The grid is filled before the progress
        /// control is added and StartExport is called, so every selected mailbox already has a row
        /// when the export starts.
        /// </summary>
        private void ExportMailboxes(object sender, ExportClickedEventArgs ce)
        {            
            m_hshSelectedMailboxes = ce.m_hshMailboxes;
            IsExportToExchange = ce.m_arlMailboxesServer != null;
            objExportOptions.Visible = false;
            objExportToExchange.Visible = false;

            if (!IsExportToExchange)
            {
                //Creating random directory names for multiple mailbox conversion
                string strRandomExportDirName;
                DateTime dtDate = DateTime.Now;
                
                // The directory name is the configured base name followed by day, month, year,
                // hour, minute and second, each joined by an underscore and without zero padding.
                // Two exports started in the same second get the same name, and CreateDirectory
                // does not fail when the folder already exists.
                strRandomExportDirName = ConfigurationManager.ExportDirectoryName + "_" + dtDate.Day.ToString() + "_" + dtDate.Month.ToString() + "_" + dtDate.Year + "_" + dtDate.Hour + "_" + dtDate.Minute + "_" + dtDate.Second;

                System.IO.Directory.CreateDirectory(System.IO.Path.Combine(objExportOptions.m_strDestination, strRandomExportDirName));
                objExportProgress = Company_Name.ToUpper() == "PRINOVEX" ? new ExportProgress(System.IO.Path.Combine(objExportOptions.m_strDestination, strRandomExportDirName), IsPublicStore)
                    : objExportData = new ExportingData(System.IO.Path.Combine(objExportOptions.m_strDestination, strRandomExportDirName), IsPublicStore);
            }
            else
            {
                objExportProgress = Company_Name.ToUpper() == "PRINOVEX" ? new ExportProgress("", IsPublicStore) : objExportData = new ExportingData("", IsPublicStore);
            }
            AddSelectedMailboxesToExportGrid();

            this.Controls.Add(objExportProgress);
            objExportProgress.Dock = DockStyle.Fill;
            objExportProgress.StartExport(m_hshSelectedMailboxes,ce.m_arlMailboxesServer);
            

        }

        /// <summary>
        /// Matches the parameterless ExportMailboxes so it can be passed to Invoke and BeginInvoke.
        /// </summary>
        delegate void ExportMailboxesDel();

        /// <summary>
        /// Starts an export for the mailboxes and destination given to the constructor. When called
        /// off the UI thread it re-invokes itself through Invoke, so the control changes below
        /// always run on the thread that owns the form. Any exception is only written to the debug
        /// log, which leaves the form open without an export control.
        /// </summary>
        private void ExportMailboxes()
        {
            try
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new ExportMailboxesDel(ExportMailboxes));
                }
                else
                {
                    objExportOptions.Visible = false;
                    if (IsExportToExchange)
                    {
                        objExportToExchange.Visible = false;
                    }

                    // For a folder export, m_strDestinationPath itself is created and used; no
                    // timestamped subfolder is added, unlike the event-driven overload.
                    if (!IsExportToExchange)
                    {
                        OutlookView.m_objLogFile.Debug("Before creating directory...");
                        System.IO.Directory.CreateDirectory(m_strDestinationPath);
                        OutlookView.m_objLogFile.Debug("After creating directory...");
                        if (Company_Name.ToUpper() == "PRINOVEX")
                        {
                            objExportProgress = new ExportProgress(m_strDestinationPath, IsPublicStore);
                        }
                        else
                        {
                            objExportData = new ExportingData(m_strDestinationPath, IsPublicStore);
                        }
                    }
                    else
                    {
                        // An Exchange export always builds ExportProgress with an empty path,
                        // whatever the brand; which control is then docked and started still
                        // depends on the brand test below.
                        objExportProgress = new ExportProgress("", IsPublicStore);
                    }
                    AddSelectedMailboxesToExportGrid();
                    if (Company_Name.ToUpper() == "PRINOVEX")
                    {
                        this.Controls.Add(objExportProgress);
                        objExportProgress.Dock = DockStyle.Fill;
                        objExportProgress.StartExport(m_hshSelectedMailboxes, objOutLookView);
                    }
                    else
                    {
                        this.Controls.Add(objExportData);
                        objExportData.Dock = DockStyle.Fill;
                        objExportData.StartExport(m_hshSelectedMailboxes, objOutLookView);
                    }
                }
            }
            catch (Exception ex)
            {
                OutlookView.m_objLogFile.Debug(ex.Message);
                OutlookView.m_objLogFile.Debug(ex.StackTrace);
            }
        }

        /// <summary>
        /// Swaps the options control for the Exchange control. It forwards the chosen mailboxes and
        /// hooks the control's export and Back events, so confirming leads to ExportMailboxes and
        /// Back leads to objExportToExchange_ExportMailboxesClickedBack.
        /// </summary>
        private void ExportMailboxesToExchange(object sender, ExportClickedEventArgs ce)
        {
            objExportOptions.Visible = false;
            objExportToExchange.ExportMailboxesClicked += new ExportToExchange.ExportMailboxesEventHandler(objExportToExchange_ExportMailboxesClicked);
            objExportToExchange.ExportMailboxesToExchangeBack += new ExportToExchange.ExportMailboxesToExchangeBackEventHandler(objExportToExchange_ExportMailboxesClickedBack);
            objExportToExchange.m_hshMailboxes = ce.m_hshMailboxes;
            objExportToExchange.Dock = DockStyle.Fill;
            // InitializeView runs after m_hshMailboxes is set, so the view is built from the
            // mailboxes just chosen.
            objExportToExchange.InitializeView();
            this.Controls.Add(objExportToExchange);
        }

        void objExportToExchange_ExportMailboxesClicked(object sender, ExportClickedEventArgs cee)
        {
            ExportMailboxes(sender, cee);
        }

        /// <summary>
        /// Replaces the options and Exchange controls with new instances and rewires the options
        /// events. Any grid rows or handlers on the old instances stay with those instances.
        /// </summary>
        private void ExportToExchangeOptions()
        {
            objExportOptions = new ExportOptions();

            objExportOptions.ExportMailboxesClicked += new ExportOptions.ExportMailboxesEventHandler(ExportMailboxes);
            objExportOptions.ExportMailboxesToExchangeClicked += new ExportOptions.ExportMailboxesToExchangeEventHandler(ExportMailboxesToExchange);
            objExportToExchange = new ExportToExchange();
        }

        /// <summary>
        /// Goes back from the Exchange control to a fresh options screen. The new controls must
        /// exist before ExportClickedMethod fills the grid, and AddExportOptionsUserControl then
        /// clears the old controls off the form and docks the new options control.
        /// </summary>
        void objExportToExchange_ExportMailboxesClickedBack(object sender, ExportClickedEventArgs cee)
        {
            ExportToExchangeOptions();
            ExportClickedMethod(sender, cee);
            AddExportOptionsUserControl();
        }

        /// <summary>
        /// Shows the completion alert only when called from a thread other than the UI thread; the
        /// strMsg argument is not used in the alert.
        /// </summary>
        private void ShowExportCompleteAlert(string strMsg)
        {
            if (InvokeRequired)
            {
                Gadgets.Util.ShowAlert(this.Company_Name, Message.PRODUCT_NAME, Message.EXPORT_MSG, Gadgets.Choice.OK, Gadgets.IconType.INFORMATION);
            }
        }



        #endregion

        #region EVENTS RAISED FROM OTHER USER CONTROLS OF THE VIEW
        /// <summary>
        /// Rebuilds the progress grid of whichever export control the brand selects, one row per
        /// selected mailbox. The keys are copied into a list first so they can be reached by
        /// position; their order is the Hashtable's enumeration order. Cell 0 gets the mailbox
        /// name, cell 1 is left empty and cells 2 to 7 start at "0". Errors, such as a null mailbox
        /// table or a grid with fewer than eight columns, are logged and leave the rows added so
        /// far.
        /// </summary>
        private void AddSelectedMailboxesToExportGrid()
        {
            try
            {
                if (Company_Name.ToUpper() == "PRINOVEX")
                {
                    int iNoOfRecords = m_hshSelectedMailboxes.Count;
                    objExportProgress.dataGridViewExport.Rows.Clear();

                    ArrayList arlKeys = new ArrayList();
                    foreach (string Key in m_hshSelectedMailboxes.Keys)
                    {
                        arlKeys.Add(Key);
                    }
                    for (int i = 0; i < iNoOfRecords; i++)
                    {
                        int currentRows = objExportProgress.dataGridViewExport.Rows.Add();
                        DataGridViewRow row = objExportProgress.dataGridViewExport.Rows[currentRows];

                        row.Cells[0].Value = arlKeys[i];
                        row.Cells[2].Value = row.Cells[3].Value = row.Cells[4].Value = row.Cells[5].Value = row.Cells[6].Value = row.Cells[7].Value = "0";
                    }
                }
                else
                {
                    int iNoOfRecords = m_hshSelectedMailboxes.Count;
                    objExportData.dataGridViewExport.Rows.Clear();

                    ArrayList arlKeys = new ArrayList();
                    foreach (string Key in m_hshSelectedMailboxes.Keys)
                    {
                        arlKeys.Add(Key);
                    }
                    for (int i = 0; i < iNoOfRecords; i++)
                    {
                        int currentRows = objExportData.dataGridViewExport.Rows.Add();
                        DataGridViewRow row = objExportData.dataGridViewExport.Rows[currentRows];
                        row.Cells[0].Value = arlKeys[i];
                        row.Cells[2].Value = row.Cells[3].Value = row.Cells[4].Value = row.Cells[5].Value = row.Cells[6].Value = row.Cells[7].Value = "0";
                    }
                }
                
            }
            catch (Exception ex)
            {
                OutlookView.m_objLogFile.Error(ex.Message);
                OutlookView.m_objLogFile.Error(ex.StackTrace);
            }
        }

        private void f_buttoncolumn_Click(object sender, EventArgs e)
        {
        }


        public delegate void ShowAlertEventHandler(object sender, CloseClickedEventArgs ce);
        
        /// <summary>
        /// Fills the options grid when the main form raises ExportClicked. For a public store it
        /// adds one "Public Folder" row. Otherwise it adds one row per entry in the shared
        /// EdbMailbox.hshMailbox table, each tagged with the mailbox id so later steps can tell
        /// apart rows with the same name. The Outlook view from the event is handed to the Exchange
        /// or options control for later use.
        /// </summary>
        private void ExportClickedMethod(object sender, ExportClickedEventArgs ce)
        {

            try
            {
                #region IF CONDITIONS
                if (IsPublicStore)
                {
                    // In the public store path, any exception from this block is swallowed without
                    // logging.
                    try
                    {
                        if (objExportToExchange != null)
                        {
                            objExportToExchange.m_objOutLookView = ce.m_objOutLookViewInstance;
                        }
                        objExportOptions.m_objOutLookView = ce.m_objOutLookViewInstance;
                        EdbFolder objFolder = new EdbFolder();
                        objFolder.strFolderName = "Public Folder";
                        objFolder.strFolderID = "0000000000000000";

                        int currentRow = objExportOptions.dataGridViewBeforeSelect.Rows.Add(objFolder.strFolderName);
                        DataGridViewRow dvr = objExportOptions.dataGridViewBeforeSelect.Rows[currentRow];
                        dvr.Tag = objFolder.strFolderID = "0000000000000000";
                        objExportOptions.dataGridViewBeforeSelect.AllowUserToAddRows = false;
                        objExportOptions.dataGridViewBeforeSelect.AllowUserToAddRows = false;
                        objExportOptions.m_objOutLookView = ce.m_objOutLookViewInstance;
                        objExportOptions.dataGridViewBeforeSelect.Sort(objExportOptions.dataGridViewBeforeSelect.Columns["List Of All Folders"], ListSortDirection.Ascending);

                    }
                    catch (Exception)
                    {

                    }
                }

                else
                {
                    if (IsExportToExchange)
                    {
                        objExportToExchange.m_objOutLookView = ce.m_objOutLookViewInstance;
                    }
                    else
                    {
                        objExportOptions.m_objOutLookView = ce.m_objOutLookViewInstance;
                    }
                    foreach (string strKey in EdbMailbox.hshMailbox.Keys)
                    {

                        EdbMailbox objMailbox = (EdbMailbox)(EdbMailbox.hshMailbox[strKey]);
                        // The grid is reset to a single column named "List Of All Mailboxes" on
                        // every iteration, so the sort after the loop finds that column by name.
                        objExportOptions.dataGridViewBeforeSelect.ColumnCount = 1;
                        objExportOptions.dataGridViewBeforeSelect.Columns[0].Name = "List Of All Mailboxes";

                        string name;
                        // Names holding a null character lose only their last character, and they
                        // are not trimmed. For example, "Mailbox - Sales\0" becomes "Mailbox -
                        // Sales", and the replace below leaves " Sales" with its leading space.
                        // Other names are trimmed first.
                        if (objMailbox.strMailBoxName.Contains("\0"))
                        {
                            name = objMailbox.strMailBoxName.Remove(objMailbox.strMailBoxName.Length - 1);
                        }
                        else
                        {
                            name = objMailbox.strMailBoxName.Trim();
                        }
                        name = name.Replace("Mailbox -", "");
                        // Any name containing "/o" is left out of the grid; this also covers every
                        // name that contains "/ou".
                        if (!name.Contains("/o") && !name.Contains("/ou"))
                        {

                            objTag.folderID = objMailbox.strMailBoxId;
                            objTag.MailboxName = name;
                            int currentRow = objExportOptions.dataGridViewBeforeSelect.Rows.Add(objTag.MailboxName);
                            DataGridViewRow dvr = objExportOptions.dataGridViewBeforeSelect.Rows[currentRow];
                            dvr.Tag = objMailbox.strMailBoxId;
                            objExportOptions.dataGridViewBeforeSelect.AllowUserToAddRows = false;
                            objExportOptions.dataGridViewBeforeSelect.AllowUserToAddRows = false;
                        }
                    }
                }
                // Runs in both branches, sorting ascending by the mailbox-name column. In the
                // public store path that column exists only if an earlier mailbox fill named it;
                // otherwise the error is logged by the catch below.
                objExportOptions.dataGridViewBeforeSelect.Sort(objExportOptions.dataGridViewBeforeSelect.Columns["List Of All Mailboxes"], ListSortDirection.Ascending);

                #endregion
            }
            catch (Exception ex)
            {
                OutlookView.m_objLogFile.Error(ex.Message);
                OutlookView.m_objLogFile.Error(ex.StackTrace);
            }
        }
        /// <summary>
        /// Fills the options grid the same way as ExportClickedMethod, except that the Outlook view
        /// is assigned to both the Exchange and the options control whatever the export target.
        /// </summary>
        private void ExportToExchangeBackClickedMethod(object sender, ExportClickedEventArgs ce)
        {

            try
            {
                #region IF CONDITIONS
                if (IsPublicStore)
                {
                    try
                    {
                        objExportToExchange.m_objOutLookView = ce.m_objOutLookViewInstance;
                        objExportOptions.m_objOutLookView = ce.m_objOutLookViewInstance;
                        EdbFolder objFolder = new EdbFolder();
                        objFolder.strFolderName = "Public Folder";
                        objFolder.strFolderID = "0000000000000000";

                        int currentRow = objExportOptions.dataGridViewBeforeSelect.Rows.Add(objFolder.strFolderName);
                        DataGridViewRow dvr = objExportOptions.dataGridViewBeforeSelect.Rows[currentRow];
                        dvr.Tag = objFolder.strFolderID = "0000000000000000";
                        objExportOptions.dataGridViewBeforeSelect.AllowUserToAddRows = false;
                        objExportOptions.dataGridViewBeforeSelect.AllowUserToAddRows = false;
                        objExportOptions.m_objOutLookView = ce.m_objOutLookViewInstance;
                        objExportOptions.dataGridViewBeforeSelect.Sort(objExportOptions.dataGridViewBeforeSelect.Columns["List Of All Folders"], ListSortDirection.Ascending);

                    }
                    catch (Exception)
                    {

                    }
                }

                else
                {
                    objExportToExchange.m_objOutLookView = ce.m_objOutLookViewInstance;
                    objExportOptions.m_objOutLookView = ce.m_objOutLookViewInstance;
                    foreach (string strKey in EdbMailbox.hshMailbox.Keys)
                    {

                        EdbMailbox objMailbox = (EdbMailbox)(EdbMailbox.hshMailbox[strKey]);
                        objExportOptions.dataGridViewBeforeSelect.ColumnCount = 1;
                        objExportOptions.dataGridViewBeforeSelect.Columns[0].Name = "List Of All Mailboxes";

                        string name;
                        if (objMailbox.strMailBoxName.Contains("\0"))
                        {
                            name = objMailbox.strMailBoxName.Remove(objMailbox.strMailBoxName.Length - 1);
                        }
                        else
                        {
                            name = objMailbox.strMailBoxName.Trim();
                        }
                        name = name.Replace("Mailbox -", "");
                        if (!name.Contains("/o") && !name.Contains("/ou"))
                        {

                            objTag.folderID = objMailbox.strMailBoxId;
                            objTag.MailboxName = name;
                            int currentRow = objExportOptions.dataGridViewBeforeSelect.Rows.Add(objTag.MailboxName);
                            DataGridViewRow dvr = objExportOptions.dataGridViewBeforeSelect.Rows[currentRow];
                            dvr.Tag = objMailbox.strMailBoxId;
                            objExportOptions.dataGridViewBeforeSelect.AllowUserToAddRows = false;
                            objExportOptions.dataGridViewBeforeSelect.AllowUserToAddRows = false;
                        }
                    }
                }
                objExportOptions.dataGridViewBeforeSelect.Sort(objExportOptions.dataGridViewBeforeSelect.Columns["List Of All Mailboxes"], ListSortDirection.Ascending);

                #endregion
            }
            catch (Exception ex)
            {
                OutlookView.m_objLogFile.Error(ex.Message);
                OutlookView.m_objLogFile.Error(ex.StackTrace);
            }
        }
        private void buttonExport_Click(object sender, EventArgs e)
        {

        }

        private void dataGridViewForSelected_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }

        private void tableLayoutPanel2_Paint(object sender, PaintEventArgs e)
        {

        }

        private void panel2_Paint(object sender, PaintEventArgs e)
        {

        }

        private void panel1_Paint(object sender, PaintEventArgs e)
        {

        }

        private void panel3_Paint(object sender, PaintEventArgs e)
        {

        }

        private void panel5_Paint(object sender, PaintEventArgs e)
        {

        }

        private void labelMailbox_Click(object sender, EventArgs e)
        {

        }

        private void panel4_Paint(object sender, PaintEventArgs e)
        {

        }

        private void dataGridViewForSelecting_CellContentClick_1(object sender, DataGridViewCellEventArgs e)
        {

        }

        private void panel6_Paint(object sender, PaintEventArgs e)
        {

        }
        private void label1_Click(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// If either export control's background worker is still running, the user must confirm
        /// before the form closes. Answering No cancels the close; Yes stops the export control
        /// that the brand selects. When no worker is busy the form closes without asking.
        /// </summary>
        private void ExportView_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {

                #region IF CONDITIONS
                // Both controls are checked because the one in use depends on the brand and on
                // whether the export targets Exchange.
                if ((objExportProgress != null && objExportProgress.backgroundWorkerForExport.IsBusy) || (objExportData != null && objExportData.backgroundWorkerForExport.IsBusy))
                {
                    DialogResult result = Gadgets.Util.ShowAlert(Company_Name, Message.PRODUCT_NAME, Message.CLOSE_EXPORT_CONFIRMATION, Gadgets.Choice.YESNO, Gadgets.IconType.QUESTION);

                    if (result == DialogResult.No)
                    {
                        e.Cancel = true;
                    }

                    else
                    {
                        if (Company_Name.ToUpper() == "PRINOVEX")
                        {
                            objExportProgress.StopExport();
                        }
                        else
                        {
                            objExportData.StopExport();
                        }

                    }
                 }

                #endregion
            }
            catch (System.Exception ex)
            {
                OutlookView.m_objLogFile.Error(ex.Message);
                OutlookView.m_objLogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Starts a preselected folder export. BeginInvoke queues ExportMailboxes on the form's
        /// message loop, so it runs after Load returns and the form is ready to host the export
        /// control. An empty path means Exchange, which the constructor has already set up.
        /// </summary>
        private void ExportView_Load(object sender, EventArgs e)
        {
            try
            {
                #region IF CONDITIONS
                if ((m_strDestinationPath != null) && (m_strDestinationPath != ""))
                {

                    this.BeginInvoke(new ExportMailboxesDel(ExportMailboxes));
                }  
                #endregion
            }
            catch (System.Exception ex)
            {
                OutlookView.m_objLogFile.Error(ex.Message);
                OutlookView.m_objLogFile.Error(ex.StackTrace);
            }
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only during an explicit Dispose call; when called from a
            // finalizer just the base cleanup runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
