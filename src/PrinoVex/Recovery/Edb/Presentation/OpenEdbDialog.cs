/*
 * A modal form built in code with two file rows, each with a Browse button, and two radio groups.
 * The caller reads the choices through the public fields after ShowDialog returns OK. OK closes
 * the form only when the EDB path names an existing file. Cancel closes it through its
 * DialogResult.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace PrinoVex.Recovery.EDB.Presentation
{
    /// <summary>
    /// Asks for the EDB file, its optional STM file, the scan type and the store type.
    /// </summary>
    public class OpenEdbDialog : Form
    {
        /// <summary>
        /// These fields are public so the caller can read the chosen paths and options directly.
        /// </summary>
        public TextBox txtEdbPath = new TextBox();
        public TextBox txtStmPath = new TextBox();
        public RadioButton radNormalScan = new RadioButton();
        public RadioButton radAdvanceScan = new RadioButton();
        public RadioButton radPrivateStore = new RadioButton();
        public RadioButton radPublicStore = new RadioButton();
        private Button btnOk = new Button();

        public OpenEdbDialog()
        {
            Text = "Open EDB File";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new System.Drawing.Size(470, 220);
            // The top offsets 12 and 44 stack the two file rows 32 pixels apart.
            AddFileRow("EDB file:", txtEdbPath, "Exchange database (*.edb)|*.edb|All files (*.*)|*.*", 12);
            AddFileRow("STM file (optional):", txtStmPath, "Exchange streaming file (*.stm)|*.stm|All files (*.*)|*.*", 44);
            AddChoice(new GroupBox(), "Scan", radNormalScan, "Normal scan", radAdvanceScan, "Advance scan", 12);
            // A left edge of 240 puts the store group beside the scan group, which ends at 230.
            AddChoice(new GroupBox(), "Store", radPrivateStore, "Private store (mailboxes)", radPublicStore, "Public folders", 240);
            btnOk.Text = "OK";
            btnOk.SetBounds(290, 182, 80, 26);
            btnOk.Click += new EventHandler(btnOk_Click);
            Button btnCancel = new Button();
            btnCancel.Text = "Cancel";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.SetBounds(378, 182, 80, 26);
            Controls.Add(btnOk);
            Controls.Add(btnCancel);
            // Enter goes through the validating OK handler, and Esc cancels.
            AcceptButton = btnOk;
            CancelButton = btnCancel;
        }

        private void AddFileRow(string label, TextBox box, string filter, int top)
        {
            Label lbl = new Label();
            lbl.Text = label;
            lbl.SetBounds(12, top + 3, 120, 20);
            box.SetBounds(135, top, 240, 22);
            Button browse = new Button();
            browse.Text = "Browse...";
            browse.SetBounds(380, top - 1, 78, 24);
            // The handler captures this row's box and filter, so each Browse button fills only its
            // own text box.
            browse.Click += delegate
            {
                using (OpenFileDialog dlg = new OpenFileDialog())
                {
                    dlg.Filter = filter;
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                        box.Text = dlg.FileName;
                }
            };
            Controls.AddRange(new Control[] { lbl, box, browse });
        }

        private void AddChoice(GroupBox group, string title, RadioButton first, string firstText, RadioButton second, string secondText, int left)
        {
            group.Text = title;
            group.SetBounds(left, 80, 218, 90);
            first.Text = firstText;
            // The first option in each group starts checked, so a normal scan of a private store
            // is the default. Each group box keeps its own pair exclusive.
            first.Checked = true;
            first.SetBounds(10, 22, 200, 24);
            second.Text = secondText;
            second.SetBounds(10, 52, 200, 24);
            group.Controls.Add(first);
            group.Controls.Add(second);
            Controls.Add(group);
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Only the EDB path is checked, so the STM path may be empty.
            if (!File.Exists(txtEdbPath.Text))
            {
                MessageBox.Show(this, "Select an existing EDB file.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Setting DialogResult on a modal form closes it.
            DialogResult = DialogResult.OK;
        }
    }
}
