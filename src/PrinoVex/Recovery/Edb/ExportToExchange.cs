/*
 * Shows the selected recovered mailboxes in a two-column grid, lets the user type an Exchange
 * mailbox name for each, checks each name against Active Directory, and raises an event to start
 * the export once every row holds a verified name. The host passes the selection hashtable to the
 * constructor and calls InitializeView, which adds one grid row and one null slot in
 * m_arlListMailboxesServer per key, so row index and list index stay aligned. Editing a cell runs
 * a directory lookup on a worker thread that the UI thread joins at once. A name that matches an
 * account with a home server is stored at its row's index and underlined; a name the lookup
 * rejects is struck out. The Export button raises ExportMailboxesClicked only when no cell is
 * empty or a placeholder and no slot is still null.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.DirectoryServices;
using PrinoVex.Recovery.EDB.Controls;
using System.Collections;

using PrinoVex.Gadgets;
using PrinoVex.UIFramework;

namespace PrinoVex.Recovery.EDB
{
    public class ExportToExchange : UserControl
    {
        //The first order of business is to create a delegate for
        //your event.  This delegate is needed for your event.
        //This delegate provides for the behind-the-scenes code that
        //.NET provides to normally "handle" the event.
        public delegate void ExportMailboxesEventHandler
                            (object sender, ExportClickedEventArgs cee);
        /// <summary>
        /// Raised by the Back button; its args carry only the flag and the view instance, not the
        /// mailbox data.
        /// </summary>
        public delegate void ExportMailboxesToExchangeBackEventHandler
                            (object sender, ExportClickedEventArgs cee);

        private System.ComponentModel.IContainer components = null;
        private TableLayoutPanel tableLayoutPanel1;
        private DataGridView dgViewForPSTColl;
        private DataGridViewTextBoxColumn colRecoveredMailbox;
        private DataGridViewTextBoxColumn colMailBoxToExport;
        private Panel pnlImportToExchSteps;
        private Button btn_Cancel;
        public Button btnExport;

        string Company_Name;
        /// <summary>
        /// Subscribers receive the selection hashtable and the verified names list, index-aligned
        /// by grid row.
        /// </summary>
        public event ExportMailboxesEventHandler
                          ExportMailboxesClicked;
        public event ExportMailboxesToExchangeBackEventHandler
                          ExportMailboxesToExchangeBack;

        //a hashtable for storing the mailboxes which needs to exported
        public Hashtable m_hshMailboxes;
        /// <summary>
        /// Not assigned here; the host sets it, and both events forward it in their args.
        /// </summary>
        public OutlookView m_objOutLookView;

        /// <summary>
        /// This constructor leaves m_hshMailboxes null, so the host must assign it before calling
        /// InitializeView or clicking Export, or those methods will log an exception instead of
        /// working.
        /// </summary>
        public ExportToExchange()
        {
            // Runs before any control is created, so it comes ahead of InitializeComponent in both
            // constructors.
            AuthenticateProduct.CheckValidation();

            Company_Name = Settings.GetSettingValue("BrandName");
            //Designer support
            InitializeComponent();
            m_arlListMailboxesServer  = new ArrayList();
        }

        /// <summary>
        /// Usual entry point: the keys of p_hshSelectedMailboxes become the grid rows, and the same
        /// table is handed on unchanged when Export is raised.
        /// </summary>
        public ExportToExchange(Hashtable p_hshSelectedMailboxes)
        {
            AuthenticateProduct.CheckValidation();

            Company_Name = Settings.GetSettingValue("BrandName");
            //Designer support
            InitializeComponent();
            m_hshMailboxes = p_hshSelectedMailboxes;
            m_arlListMailboxesServer = new ArrayList();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the grid in the top row of a two-row table (about 91% of the height) with the
        /// button panel below. AllowUserToAddRows is false and the first column is read-only, so
        /// the only rows are the ones InitializeView adds, and the second column is the only one
        /// the user can edit.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportToExchange));
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.pnlImportToExchSteps = new Panel();
            this.btn_Cancel = new Button();
            this.btnExport = new Button();
            this.dgViewForPSTColl = new DataGridView();
            this.colRecoveredMailbox = new DataGridViewTextBoxColumn();
            this.colMailBoxToExport = new DataGridViewTextBoxColumn();
            this.tableLayoutPanel1.SuspendLayout();
            this.pnlImportToExchSteps.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgViewForPSTColl)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.pnlImportToExchSteps, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.dgViewForPSTColl, 0, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 90.81197F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 9.188034F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(877, 468);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // pnlImportToExchSteps
            // 
            this.pnlImportToExchSteps.BackColor = System.Drawing.Color.LightGray;
            this.pnlImportToExchSteps.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pnlImportToExchSteps.BackgroundImage")));
            this.pnlImportToExchSteps.BackgroundImageLayout = ImageLayout.Stretch;
            this.pnlImportToExchSteps.Controls.Add(this.btn_Cancel);
            this.pnlImportToExchSteps.Controls.Add(this.btnExport);
            this.pnlImportToExchSteps.Dock = DockStyle.Bottom;
            this.pnlImportToExchSteps.Location = new System.Drawing.Point(0, 425);
            this.pnlImportToExchSteps.Margin = new Padding(0);
            this.pnlImportToExchSteps.Name = "pnlImportToExchSteps";
            this.pnlImportToExchSteps.Size = new System.Drawing.Size(877, 43);
            this.pnlImportToExchSteps.TabIndex = 35;
            // 
            // btn_Cancel
            // 
            this.btn_Cancel.BackColor = System.Drawing.Color.White;
            this.btn_Cancel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btn_Cancel.ForeColor = System.Drawing.Color.MidnightBlue;
            this.btn_Cancel.Location = new System.Drawing.Point(468, 5);
            this.btn_Cancel.Name = "btn_Cancel";
            this.btn_Cancel.Size = new System.Drawing.Size(125, 31);
            this.btn_Cancel.TabIndex = 18;
            this.btn_Cancel.Text = "<< Back";
            this.btn_Cancel.UseVisualStyleBackColor = false;
            this.btn_Cancel.Visible = false;
            this.btn_Cancel.Click += new EventHandler(this.btn_Cancel_Click);
            // 
            // btnExport
            // 
            this.btnExport.BackColor = System.Drawing.Color.White;
            this.btnExport.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnExport.ForeColor = System.Drawing.Color.MidnightBlue;
            this.btnExport.Location = new System.Drawing.Point(599, 5);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(125, 31);
            this.btnExport.TabIndex = 17;
            this.btnExport.Text = "Export >>";
            this.btnExport.UseVisualStyleBackColor = false;
            this.btnExport.Click += new EventHandler(this.btnExport_Click);
            // 
            // dgViewForPSTColl
            // 
            this.dgViewForPSTColl.AllowDrop = true;
            this.dgViewForPSTColl.AllowUserToAddRows = false;
            this.dgViewForPSTColl.AllowUserToOrderColumns = true;
            this.dgViewForPSTColl.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.dgViewForPSTColl.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dgViewForPSTColl.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dgViewForPSTColl.BackgroundColor = System.Drawing.Color.White;
            this.dgViewForPSTColl.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgViewForPSTColl.Columns.AddRange(new DataGridViewColumn[] {
            this.colRecoveredMailbox,
            this.colMailBoxToExport});
            this.dgViewForPSTColl.Dock = DockStyle.Fill;
            this.dgViewForPSTColl.Location = new System.Drawing.Point(0, 0);
            this.dgViewForPSTColl.Margin = new Padding(0);
            this.dgViewForPSTColl.MultiSelect = false;
            this.dgViewForPSTColl.Name = "dgViewForPSTColl";
            this.dgViewForPSTColl.RowHeadersVisible = false;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dgViewForPSTColl.RowsDefaultCellStyle = dataGridViewCellStyle2;
            this.dgViewForPSTColl.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgViewForPSTColl.Size = new System.Drawing.Size(877, 425);
            this.dgViewForPSTColl.TabIndex = 34;
            this.dgViewForPSTColl.CellBeginEdit += new DataGridViewCellCancelEventHandler(this.dgViewForPSTColl_CellBeginEdit);
            this.dgViewForPSTColl.CellEndEdit += new DataGridViewCellEventHandler(this.dgViewForPSTColl_CellEndEdit);
            // 
            // colRecoveredMailbox
            // 
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.colRecoveredMailbox.DefaultCellStyle = dataGridViewCellStyle3;
            this.colRecoveredMailbox.HeaderText = "Selected Mailbox";
            this.colRecoveredMailbox.Name = "colRecoveredMailbox";
            this.colRecoveredMailbox.ReadOnly = true;
            // 
            // colMailBoxToExport
            // 
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.colMailBoxToExport.DefaultCellStyle = dataGridViewCellStyle4;
            this.colMailBoxToExport.HeaderText = "Mailbox to export";
            this.colMailBoxToExport.Name = "colMailBoxToExport";
            // 
            // ExportToExchange
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ExportToExchange";
            this.Size = new System.Drawing.Size(877, 468);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.pnlImportToExchSteps.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgViewForPSTColl)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Expects an empty grid and an empty names list; row i is addressed by the loop counter,
        /// so grid row i, key i and list slot i refer to the same mailbox.
        /// </summary>
        public void InitializeView()
        {
            try
            {
                ArrayList arlMailboxNames = new ArrayList();
                // Keys are copied out first so they can be indexed by position; the order is
                // whatever the hashtable enumerates.
                foreach (string strKey in m_hshMailboxes.Keys)
                {
                    arlMailboxNames.Add(strKey);
                }

                for (int iCounter = 0; iCounter < arlMailboxNames.Count; iCounter++)
                {
                    try
                    {
                        dgViewForPSTColl.Rows.Add();

                        //write into main grid control
                        dgViewForPSTColl.Rows[iCounter].Cells[0].Value = arlMailboxNames[iCounter].ToString();
                        // Placeholder text starts with "<<", which both the export check and
                        // CellEndEdit treat as no entry.
                        dgViewForPSTColl.Rows[iCounter].Cells[1].Value = "<<Enter exchange mailbox name>>";
                        // A null slot marks the row as not yet verified; CellEndEdit replaces it
                        // with the typed name only after the directory check passes.
                        m_arlListMailboxesServer.Add(null);
                    }
                    catch (Exception ex)
                    {
                        // A failing row is logged and skipped, and the remaining rows are still
                        // added.
                        OutlookView.m_objLogFile.Error(ex.Message);
                        OutlookView.m_objLogFile.Error(ex.StackTrace);
                    }
                }
            }
            catch (Exception ex)
            {
                OutlookView.m_objLogFile.Error(ex.Message);
                OutlookView.m_objLogFile.Error(ex.StackTrace);
            }
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            try
            {
                bool isMailboxBlank = false;
                int iCount = m_hshMailboxes.Count;
                // First check: every row's second cell must hold real text. Null, "", or anything
                // starting with "<<" stops the loop at the first such row.
                for (int i = 0; i < m_hshMailboxes.Count; i++)
                {
                    try
                    {
                        if (colMailBoxToExport.DataGridView.Rows[i].Cells[1].Value != null)
                        {
                            if (colMailBoxToExport.DataGridView.Rows[i].Cells[1].Value.ToString().Equals("") || colMailBoxToExport.DataGridView.Rows[i].Cells[1].Value.ToString().StartsWith("<<").Equals(true))
                            {
                                isMailboxBlank = true;
                                break;
                            }
                        }
                        else
                        {
                            isMailboxBlank = true;
                            break;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                if (isMailboxBlank)
                {
                    // Exits without raising the event, so nothing is exported while any row lacks
                    // an entry.
                    Util.ShowAlert(Company_Name, Message.PRODUCT_NAME,Message.VALIDATE_MESSAGE_EXPORTEXCHANGE,
                           Choice.OK, IconType.INFORMATION);
                    return;
                }
                else if (m_hshMailboxes.Count != m_arlListMailboxesServer.Count || m_arlListMailboxesServer.Contains(null))
                {
                    // Second check, which catches text that was typed but failed verification.
                    // Example: three mailboxes where row 1 was struck out leave the list as [a,
                    // null, c]; Contains(null) is true, so this alert appears even though every
                    // cell holds text.
                    Util.ShowAlert(Company_Name, Message.PRODUCT_NAME,Message.EXPORT_EXCH_VALIDATE,
                           Choice.OK, IconType.INFORMATION);
                    return;
                }
                if (ExportMailboxesClicked != null)
                {
                    ExportClickedEventArgs cee = new ExportClickedEventArgs();
                    cee.m_boolExportClicked = true;
                    cee.m_objOutLookViewInstance = m_objOutLookView;
                    cee.m_hshMailboxes = m_hshMailboxes;
                    cee.m_arlMailboxesServer = m_arlListMailboxesServer;
                    // The sender is a new object, not this control, so handlers must take
                    // everything they need from cee.
                    ExportMailboxesClicked(new object(), cee);
                    
                }
            }
            catch (Exception ex)
            {
                OutlookView.m_objLogFile.Error(ex.Message);
                OutlookView.m_objLogFile.Error(ex.StackTrace);
            }


        }
        /// <summary>
        /// The Back button is created hidden in InitializeComponent, so this handler runs only if
        /// the host makes it visible.
        /// </summary>
        private void btn_Cancel_Click(object sender, EventArgs e)
        {

            if (ExportMailboxesToExchangeBack != null)
            {
                ExportClickedEventArgs cee = new ExportClickedEventArgs();
                cee.m_boolExportClicked = true;
                cee.m_objOutLookViewInstance = m_objOutLookView;

                ExportMailboxesToExchangeBack(new object(), cee);
            }
        }
        /// <summary>
        /// Set by getUserEntry on the worker thread and read by CellEndEdit after Join, so the
        /// worker's writes are finished before they are checked.
        /// </summary>
        bool m_isUserDirectoryEntryNotFound;
        /// <summary>
        /// Cleared at the start of each edit so a result from an earlier lookup cannot be mistaken
        /// for this one.
        /// </summary>
        DirectoryEntry m_result = null;
        /// <summary>
        /// One slot per grid row: null until that row's typed name is verified, then the typed name
        /// itself.
        /// </summary>
        ArrayList m_arlListMailboxesServer;

        private void dgViewForPSTColl_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            bool isValidMailboxName = false;
            m_result = null;
            try
            {
                // Invalidates the row before anything else, so changing a verified name to a bad
                // one cannot leave the old verified value in place.
                m_arlListMailboxesServer[dgViewForPSTColl.CurrentCell.RowIndex] = null;
                if (dgViewForPSTColl.CurrentCell.Value == null)
                    return;
                else if (dgViewForPSTColl.CurrentCell.Value.ToString() == "" || dgViewForPSTColl.CurrentCell.Value.ToString() == "<<Enter exchange mailbox name>>")
                    return;
                // Lets pending UI messages run before the UI thread blocks in Join during the
                // directory query.
                Application.DoEvents();
                if (!String.IsNullOrEmpty(dgViewForPSTColl.CurrentCell.Value.ToString()))
                {
                    // The lookup runs on its own thread, but Join blocks straight away, so the
                    // grid stays unresponsive until the query returns.
                    System.Threading.Thread objThread = new System.Threading.Thread(getUserEntry);
                    objThread.Start(dgViewForPSTColl.CurrentCell.Value.ToString());
                    objThread.Join();
                    // A lookup that threw shows an alert and returns before the strikeout branch,
                    // so the row keeps the regular font set in CellBeginEdit.
                    if (m_isUserDirectoryEntryNotFound)
                    {
                        Util.ShowAlert(Company_Name, Message.PRODUCT_NAME, Message.MAILBOX_VALIDATE,
                               Choice.OK, IconType.INFORMATION);
                        return;
                    }
                    // m_result stays null when no account matched and nothing threw; the code then
                    // falls through to the strikeout style with no alert.
                    if (m_result != null)
                    {
                        string UserName = null;
                        string MailboxServerName = null;
                        string mailboxName = dgViewForPSTColl.CurrentCell.Value.ToString();

                        if (m_result.Properties["sAMAccountName"].Value != null)
                        {
                            UserName = m_result.Properties["sAMAccountName"].Value.ToString();
                        }
                        if (m_result.Properties["msexchhomeservername"].Value != null)
                        {
                            MailboxServerName = m_result.Properties["msexchhomeservername"].Value.ToString();

                        }
                        // The typed text must equal the account's sAMAccountName, ignoring case.
                        // Example: typing "jdoe" for an account "JDoe" that has a home server
                        // underlines the row and stores "jdoe".
                        if (!String.IsNullOrEmpty(UserName) && mailboxName.ToUpper() == UserName.ToUpper())
                        {
                            if (!String.IsNullOrEmpty(MailboxServerName))
                            {
                                // this username is valid and has a mailbox
                                isValidMailboxName = true;
                            }
                            else
                            {
                                Util.ShowAlert(Company_Name, Message.PRODUCT_NAME, 
                                                  "User " + UserName + " does not have mailbox.", Choice.OK, IconType.INFORMATION);
                            }
                        }

                    }
                }
                if (isValidMailboxName)
                {
                    DataGridViewCellStyle objStyle = new DataGridViewCellStyle();
                    objStyle.Font = new System.Drawing.Font(this.dgViewForPSTColl.Font, System.Drawing.FontStyle.Underline);
                    dgViewForPSTColl.Rows[dgViewForPSTColl.CurrentCell.RowIndex].DefaultCellStyle = objStyle;

                    // Stores the text as typed, not the account name or the server, and this fills
                    // the slot the export check requires.
                    m_arlListMailboxesServer[dgViewForPSTColl.CurrentCell.RowIndex] = dgViewForPSTColl.CurrentCell.Value.ToString();

                }
                else
                {
                    // Any failed check, including a name-case mismatch or an account without a
                    // mailbox server, strikes out the row, and its list slot stays null.
                    DataGridViewCellStyle objStyle = new DataGridViewCellStyle();
                    objStyle.Font = new System.Drawing.Font(this.dgViewForPSTColl.Font, System.Drawing.FontStyle.Strikeout);
                    this.dgViewForPSTColl.Rows[this.dgViewForPSTColl.CurrentCell.RowIndex].DefaultCellStyle = objStyle;
                }
            }
            catch (Exception ex)
            {
                OutlookView.m_objLogFile.Error("ImportToMailBoxUsrCntrl class dgViewForPSTColl_CellEndEdit() : " + ex.Message);
                OutlookView.m_objLogFile.Error("Stack Strace ::" + ex.StackTrace);
            }
        }
        /// <summary>
        /// This method uses the threading to retreive the directory entry of the user using the given AD login name
        /// </summary>
        /// <param name="uName">Active Directory login name</param>
        private void getUserEntry(object uName)
        {
            
            try
            {
                string strUName = (string)uName;
                m_isUserDirectoryEntryNotFound = false;
                // the default naming context, read from the rootDSE (Mono: of the server in mainsoft.directoryservices/settings)
                DirectoryEntry objDomain = new DirectoryEntry();
                DirectorySearcher searcher = new DirectorySearcher(objDomain);
                // The typed name is escaped so that characters such as * or ( are matched
                // literally rather than changing the filter.
                searcher.Filter = "(&(objectClass=USER)(sAMAccountName=" + EscapeLdapFilterValue(strUName) + "))";
                // FindOne is called twice, so a match costs two directory queries; if nothing
                // matches, m_result stays null and the not-found flag stays false.
                if (searcher != null && searcher.FindOne() != null)
                {
                    m_result = searcher.FindOne().GetDirectoryEntry();
                }
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                OutlookView.m_objLogFile.Error("ImportToMailBoxUsrCntrl class getUserEntry() : " + ex.Message);
                OutlookView.m_objLogFile.Error("Stack Strace ::" + ex.StackTrace);
                // Any failure to reach or search the directory is reported to CellEndEdit the same
                // way as a missing user.
                m_isUserDirectoryEntryNotFound = true;
            }
            catch (Exception ex)
            {
                OutlookView.m_objLogFile.Error("ImportToMailBoxUsrCntrl class getUserEntry() :Search AD if user exist" + ex.Message);
                OutlookView.m_objLogFile.Error("Stack Strace ::" + ex.StackTrace);
                m_isUserDirectoryEntryNotFound = true;
            }
        }

        /// <summary>
        /// Escapes the characters that have a special meaning in an LDAP search filter.
        /// </summary>
        private static string EscapeLdapFilterValue(string value)
        {
            // Null passes through unchanged; an empty string returns an empty string.
            if (value == null)
                return value;
            StringBuilder sbEscaped = new StringBuilder();
            foreach (char ch in value)
            {
                switch (ch)
                {
                    // Each special character becomes a backslash and its two-digit hex code.
                    // Example: "a*b(c)" becomes "a\2ab\28c\29".
                    case '\\': sbEscaped.Append("\\5c"); break;
                    case '*': sbEscaped.Append("\\2a"); break;
                    case '(': sbEscaped.Append("\\28"); break;
                    case ')': sbEscaped.Append("\\29"); break;
                    case '\0': sbEscaped.Append("\\00"); break;
                    default: sbEscaped.Append(ch); break;
                }
            }
            return sbEscaped.ToString();
        }

        /// <summary>
        /// Resets the row to a regular font when editing starts, clearing the underline or
        /// strikeout left by the previous check until CellEndEdit sets a new one.
        /// </summary>
        private void dgViewForPSTColl_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            try
            {
                DataGridViewCellStyle objStyle = new DataGridViewCellStyle();
                objStyle.Font = new System.Drawing.Font(this.dgViewForPSTColl.Font, System.Drawing.FontStyle.Regular);
                dgViewForPSTColl.Rows[dgViewForPSTColl.CurrentCell.RowIndex].DefaultCellStyle = objStyle;
            }
            catch (Exception ex)
            {
                OutlookView.m_objLogFile.Error(ex.Message);
                OutlookView.m_objLogFile.Error(ex.StackTrace);
            }
        }
    }
}
