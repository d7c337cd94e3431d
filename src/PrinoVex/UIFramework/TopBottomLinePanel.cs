/*
 * Panel that paints dashed lines one pixel below its top edge and along its bottom edge, in a gray
 * pen that BorderColor recolors.
 */
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing;

namespace PrinoVex.UIFramework
{
    class TopBottomLinePanel : Panel
    {
        public Color BorderColor
        {
            get
            {
                return borderColor;
            }

            set
            {
                borderColor = value;
                // The pen is reused across paints, so recoloring it and invalidating makes the
                // next paint use the new color.
                pen.Color = borderColor;
                this.Invalidate();
            }
        }

        private Pen pen;
        private Color borderColor;

        public TopBottomLinePanel()
        {
            pen = new Pen(Color.Gray);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The lines are skipped only when both scroll bars are shown.
            if (!(this.VScroll && this.HScroll))
            {
                pen.DashOffset = 3;
                pen.DashStyle = DashStyle.Dash;
                e.Graphics.DrawLine(pen, 0, 1, Width - 1, 1);
                e.Graphics.DrawLine(pen, 0, Height - 1, Width - 1, Height - 1);
            }
        }
    }
}
