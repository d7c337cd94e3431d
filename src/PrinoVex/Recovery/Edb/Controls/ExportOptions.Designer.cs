namespace PrinoVex.Recovery.EDB.Controls
{
    partial class ExportOptions
    {
        private System.ComponentModel.IContainer components = null;
        public System.Windows.Forms.DataGridView dataGridViewBeforeSelect;
        private System.Windows.Forms.DataGridViewTextBoxColumn colMailboxes;
        private System.Windows.Forms.DataGridViewTextBoxColumn colFolders;
        private System.Windows.Forms.Panel panelDestination;
        private System.Windows.Forms.Label labelDestination;
        private System.Windows.Forms.TextBox textBoxDestination;
        private System.Windows.Forms.Button buttonBrowse;
        private System.Windows.Forms.Button buttonExport;
        private System.Windows.Forms.Button buttonExportToExchange;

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
            this.dataGridViewBeforeSelect = new System.Windows.Forms.DataGridView();
            this.colMailboxes = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colFolders = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panelDestination = new System.Windows.Forms.Panel();
            this.labelDestination = new System.Windows.Forms.Label();
            this.textBoxDestination = new System.Windows.Forms.TextBox();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.buttonExport = new System.Windows.Forms.Button();
            this.buttonExportToExchange = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewBeforeSelect)).BeginInit();
            this.panelDestination.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGridViewBeforeSelect
            // 
            this.dataGridViewBeforeSelect.AllowUserToAddRows = false;
            this.dataGridViewBeforeSelect.AllowUserToDeleteRows = false;
            this.dataGridViewBeforeSelect.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridViewBeforeSelect.BackgroundColor = System.Drawing.Color.White;
            this.dataGridViewBeforeSelect.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colMailboxes,
            this.colFolders});
            this.dataGridViewBeforeSelect.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewBeforeSelect.Location = new System.Drawing.Point(0, 0);
            this.dataGridViewBeforeSelect.Name = "dataGridViewBeforeSelect";
            this.dataGridViewBeforeSelect.ReadOnly = true;
            this.dataGridViewBeforeSelect.RowHeadersVisible = false;
            this.dataGridViewBeforeSelect.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewBeforeSelect.Size = new System.Drawing.Size(877, 425);
            this.dataGridViewBeforeSelect.TabIndex = 0;
            // 
            // colMailboxes
            // 
            this.colMailboxes.HeaderText = "List Of All Mailboxes";
            this.colMailboxes.Name = "List Of All Mailboxes";
            // 
            // colFolders
            // 
            this.colFolders.HeaderText = "List Of All Folders";
            this.colFolders.Name = "List Of All Folders";
            this.colFolders.Visible = false;
            // 
            // panelDestination
            // 
            this.panelDestination.BackColor = System.Drawing.Color.LightGray;
            this.panelDestination.Controls.Add(this.labelDestination);
            this.panelDestination.Controls.Add(this.textBoxDestination);
            this.panelDestination.Controls.Add(this.buttonBrowse);
            this.panelDestination.Controls.Add(this.buttonExport);
            this.panelDestination.Controls.Add(this.buttonExportToExchange);
            this.panelDestination.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelDestination.Location = new System.Drawing.Point(0, 425);
            this.panelDestination.Name = "panelDestination";
            this.panelDestination.Size = new System.Drawing.Size(877, 43);
            this.panelDestination.TabIndex = 1;
            // 
            // labelDestination
            // 
            this.labelDestination.AutoSize = true;
            this.labelDestination.Location = new System.Drawing.Point(8, 14);
            this.labelDestination.Name = "labelDestination";
            this.labelDestination.Text = "Destination:";
            // 
            // textBoxDestination
            // 
            this.textBoxDestination.Location = new System.Drawing.Point(80, 11);
            this.textBoxDestination.Name = "textBoxDestination";
            this.textBoxDestination.ReadOnly = true;
            this.textBoxDestination.Size = new System.Drawing.Size(250, 20);
            this.textBoxDestination.TabIndex = 2;
            // 
            // buttonBrowse
            // 
            this.buttonBrowse.Location = new System.Drawing.Point(336, 9);
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.Size = new System.Drawing.Size(75, 25);
            this.buttonBrowse.TabIndex = 3;
            this.buttonBrowse.Text = "Browse...";
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // buttonExport
            // 
            this.buttonExport.Enabled = false;
            this.buttonExport.Location = new System.Drawing.Point(418, 5);
            this.buttonExport.Name = "buttonExport";
            this.buttonExport.Size = new System.Drawing.Size(125, 31);
            this.buttonExport.TabIndex = 4;
            this.buttonExport.Text = "Export >>";
            this.buttonExport.Click += new System.EventHandler(this.buttonExport_Click);
            // 
            // buttonExportToExchange
            // 
            this.buttonExportToExchange.Location = new System.Drawing.Point(549, 5);
            this.buttonExportToExchange.Name = "buttonExportToExchange";
            this.buttonExportToExchange.Size = new System.Drawing.Size(160, 31);
            this.buttonExportToExchange.TabIndex = 5;
            this.buttonExportToExchange.Text = "Export to Exchange >>";
            this.buttonExportToExchange.Click += new System.EventHandler(this.buttonExportToExchange_Click);
            // 
            // ExportOptions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataGridViewBeforeSelect);
            this.Controls.Add(this.panelDestination);
            this.Name = "ExportOptions";
            this.Size = new System.Drawing.Size(877, 468);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewBeforeSelect)).EndInit();
            this.panelDestination.ResumeLayout(false);
            this.panelDestination.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
