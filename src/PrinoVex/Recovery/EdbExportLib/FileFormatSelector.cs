/*
 * Windows Forms dialog that makes the user choose a 32-bit or 64-bit file format before it may
 * close. Each radio button handler stores its format in m_FileFormat and sets m_AllowClose. The
 * FormClosing handler checks that flag and cancels every close attempt until a choice exists.
 * Callers read the result through the internal FileFormat property.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace PrinoVex.Recovery.EdbExportLib
{
    public partial class FileFormatSelector : Form
    {
        private System.ComponentModel.IContainer components = null;
        private TableLayoutPanel mainTableLayout;
        private Panel panel1;
        private Button OKButton;

        private Panel panel2;
        private Label label1;
        private RadioButton rad64BitFormat;
        private RadioButton rad32BitFormat;
        /// <summary>
        /// Stays false until either radio button raises CheckedChanged; FormClosing reads it to
        /// decide whether to veto closing.
        /// </summary>
        private bool m_AllowClose = false;
        /// <summary>
        /// Holds the enum's default value until a radio button is checked, so reading FileFormat
        /// before that returns the default.
        /// </summary>
        private FileFormat m_FileFormat = default(FileFormat);

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on an explicit Dispose call, not from a
            // finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        internal FileFormat FileFormat
        {
            get { return m_FileFormat; }
            set { m_FileFormat = value; }
        }

        public FileFormatSelector()
            : base()
        {
            InitializeComponent();
        }

        #endregion

        #region UI Event Handlers

        private void rad32BitFormat_CheckedChanged(object sender, EventArgs e)
        {
            m_FileFormat = FileFormat._32BitFormat;
            m_AllowClose = true;
        }

        private void rad64BitFormat_CheckedChanged(object sender, EventArgs e)
        {
            m_FileFormat = FileFormat._64BitFormat;
            m_AllowClose = true;
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            if (!m_AllowClose)
            {
                MessageBox.Show("Please select file format first");
            }
            // Runs even without a selection; FormClosing then cancels the close, so the message
            // box is the only visible effect.
            Close();
        }

        private void FileFormatSelector_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!m_AllowClose)
            {
                // Blocks every close, including one from the title-bar close button, while no
                // format has been chosen.
                e.Cancel = true;
            }
        }

        private void panel2_Paint(object sender, PaintEventArgs e)
        {

        }
        #endregion
    }
}
