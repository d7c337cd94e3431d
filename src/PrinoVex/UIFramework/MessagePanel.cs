/*
 * A user control that docks a bold, 24-pixel header label along its top; HeaderText reads and
 * writes that label's text.
 */
using System.Drawing;
using System.Windows.Forms;

namespace PrinoVex.UIFramework
{
    public class MessagePanel : UserControl
    {
        private Label headerLabel;

        public MessagePanel()
        {
            headerLabel = new Label();
            headerLabel.Dock = DockStyle.Top;
            headerLabel.Height = 24;
            // Bold copy of the control's font at construction; because it is set explicitly, the
            // label no longer follows later font changes on the control.
            headerLabel.Font = new Font(Font, FontStyle.Bold);
            headerLabel.TextAlign = ContentAlignment.MiddleLeft;
            Controls.Add(headerLabel);
        }

        public string HeaderText
        {
            get { return headerLabel.Text; }
            set { headerLabel.Text = value; }
        }
    }
}
