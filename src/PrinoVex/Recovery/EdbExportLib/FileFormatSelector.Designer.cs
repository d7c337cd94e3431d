namespace PrinoVex.Recovery.EdbExportLib
{
    partial class FileFormatSelector
    {
        private void InitializeComponent()
        {
            this.mainTableLayout = new System.Windows.Forms.TableLayoutPanel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.rad32BitFormat = new System.Windows.Forms.RadioButton();
            this.rad64BitFormat = new System.Windows.Forms.RadioButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.OKButton = new System.Windows.Forms.Button();
            this.mainTableLayout.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainTableLayout
            // 
            this.mainTableLayout.ColumnCount = 1;
            this.mainTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.mainTableLayout.Controls.Add(this.panel2, 0, 0);
            this.mainTableLayout.Controls.Add(this.panel1, 0, 1);
            this.mainTableLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainTableLayout.Name = "mainTableLayout";
            this.mainTableLayout.RowCount = 2;
            this.mainTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.mainTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.mainTableLayout.TabIndex = 0;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.label1);
            this.panel2.Controls.Add(this.rad32BitFormat);
            this.panel2.Controls.Add(this.rad64BitFormat);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Name = "panel2";
            this.panel2.TabIndex = 0;
            this.panel2.Paint += new System.Windows.Forms.PaintEventHandler(this.panel2_Paint);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 12);
            this.label1.Name = "label1";
            this.label1.Text = "Select the format of the PST files to create:";
            // 
            // rad32BitFormat
            // 
            this.rad32BitFormat.AutoSize = true;
            this.rad32BitFormat.Location = new System.Drawing.Point(24, 40);
            this.rad32BitFormat.Name = "rad32BitFormat";
            this.rad32BitFormat.TabIndex = 1;
            this.rad32BitFormat.Text = "Outlook 97-2002 (ANSI, 32-bit)";
            this.rad32BitFormat.CheckedChanged += new System.EventHandler(this.rad32BitFormat_CheckedChanged);
            // 
            // rad64BitFormat
            // 
            this.rad64BitFormat.AutoSize = true;
            this.rad64BitFormat.Location = new System.Drawing.Point(24, 66);
            this.rad64BitFormat.Name = "rad64BitFormat";
            this.rad64BitFormat.TabIndex = 2;
            this.rad64BitFormat.Text = "Outlook 2003 and later (Unicode, 64-bit)";
            this.rad64BitFormat.CheckedChanged += new System.EventHandler(this.rad64BitFormat_CheckedChanged);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.OKButton);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(344, 34);
            this.panel1.TabIndex = 1;
            // 
            // OKButton
            // 
            this.OKButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.OKButton.Location = new System.Drawing.Point(262, 6);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(75, 23);
            this.OKButton.TabIndex = 0;
            this.OKButton.Text = "OK";
            this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // FileFormatSelector
            // 
            this.AcceptButton = this.OKButton;
            this.ClientSize = new System.Drawing.Size(350, 140);
            this.Controls.Add(this.mainTableLayout);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FileFormatSelector";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "PST File Format";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FileFormatSelector_FormClosing);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.mainTableLayout.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
