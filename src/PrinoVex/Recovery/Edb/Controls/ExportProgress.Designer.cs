namespace PrinoVex.Recovery.EDB.Controls
{
    partial class ExportProgress
    {
        private System.ComponentModel.IContainer components = null;
        public System.Windows.Forms.DataGridView dataGridViewExport;
        private System.Windows.Forms.DataGridViewTextBoxColumn colMailbox;
        private System.Windows.Forms.DataGridViewTextBoxColumn colStatus;
        private System.Windows.Forms.DataGridViewTextBoxColumn colMails;
        private System.Windows.Forms.DataGridViewTextBoxColumn colContacts;
        private System.Windows.Forms.DataGridViewTextBoxColumn colAppointments;
        private System.Windows.Forms.DataGridViewTextBoxColumn colNotes;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTasks;
        private System.Windows.Forms.DataGridViewTextBoxColumn colJournals;
        public System.ComponentModel.BackgroundWorker backgroundWorkerForExport;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.dataGridViewExport = new System.Windows.Forms.DataGridView();
            this.colMailbox = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colStatus = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colMails = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colContacts = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colAppointments = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colNotes = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colTasks = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colJournals = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.backgroundWorkerForExport = new System.ComponentModel.BackgroundWorker();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewExport)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridViewExport
            // 
            this.dataGridViewExport.AllowUserToAddRows = false;
            this.dataGridViewExport.AllowUserToDeleteRows = false;
            this.dataGridViewExport.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridViewExport.BackgroundColor = System.Drawing.Color.White;
            this.dataGridViewExport.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colMailbox,
            this.colStatus,
            this.colMails,
            this.colContacts,
            this.colAppointments,
            this.colNotes,
            this.colTasks,
            this.colJournals});
            this.dataGridViewExport.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewExport.Location = new System.Drawing.Point(0, 0);
            this.dataGridViewExport.Name = "dataGridViewExport";
            this.dataGridViewExport.ReadOnly = true;
            this.dataGridViewExport.RowHeadersVisible = false;
            this.dataGridViewExport.Size = new System.Drawing.Size(877, 468);
            this.dataGridViewExport.TabIndex = 0;
            // 
            // colMailbox .. colJournals
            // 
            this.colMailbox.FillWeight = 200F;
            this.colMailbox.HeaderText = "Mailbox";
            this.colMailbox.Name = "colMailbox";
            this.colStatus.HeaderText = "Status";
            this.colStatus.Name = "colStatus";
            this.colMails.HeaderText = "Mails";
            this.colMails.Name = "colMails";
            this.colContacts.HeaderText = "Contacts";
            this.colContacts.Name = "colContacts";
            this.colAppointments.HeaderText = "Appointments";
            this.colAppointments.Name = "colAppointments";
            this.colNotes.HeaderText = "Notes";
            this.colNotes.Name = "colNotes";
            this.colTasks.HeaderText = "Tasks";
            this.colTasks.Name = "colTasks";
            this.colJournals.HeaderText = "Journals";
            this.colJournals.Name = "colJournals";
            // 
            // backgroundWorkerForExport
            // 
            this.backgroundWorkerForExport.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerForExport_DoWork);
            this.backgroundWorkerForExport.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerForExport_RunWorkerCompleted);
            // 
            // ExportProgress
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataGridViewExport);
            this.Name = "ExportProgress";
            this.Size = new System.Drawing.Size(877, 468);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewExport)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
