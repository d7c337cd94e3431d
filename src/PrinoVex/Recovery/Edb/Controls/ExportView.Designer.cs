namespace PrinoVex.Recovery.EDB.Controls
{
    partial class ExportView
    {
        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ExportView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(877, 468);
            this.MinimizeBox = false;
            this.Name = "ExportView";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Export";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ExportView_FormClosing);
            this.Load += new System.EventHandler(this.ExportView_Load);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
