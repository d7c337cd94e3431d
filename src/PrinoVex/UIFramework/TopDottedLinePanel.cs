/*
 * Panel that paints a single dashed line along its top edge in BorderColor, which is black until
 * set, with a one-pixel pen.
 */
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Drawing2D;

namespace PrinoVex.UIFramework
{
    class TopDottedLinePanel : Panel
    {
        [Browsable(true)]
        public Color BorderColor
        {
            get
            {
                return _borderColor;
            }

            set
            {
                _borderColor = value;
                // Each color change builds a new pen of the fixed width and repaints the panel.
                pen = new Pen(_borderColor, penWidth);
                this.Invalidate();
            }
        }
        public TopDottedLinePanel()
        {
            // Field initializers run before this body, so the pen starts black and one pixel wide,
            // and Edge starts at 50.
            pen = new Pen(_borderColor, penWidth);
            _edge = INT_Edge;
        }


        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            DrawSingleBorder(e.Graphics);
        }
        private Color _borderColor = Color.Black;
        private Pen pen;
        private static readonly float penWidth = 1;
        private const int INT_Edge = 50;
        private int _edge;

        [Browsable(true)]
        public int Edge
        {
            get
            {
                return _edge;
            }

            set
            {
                _edge = value;
                this.Invalidate();
            }
        }
        private void DrawSingleBorder(Graphics graphics)
        {
            // The dash settings are applied again on every paint, so they still hold after
            // BorderColor swaps in a new pen.
            pen.DashOffset = 3;
            pen.DashStyle = DashStyle.Dash;
            graphics.DrawLine(pen, 0, 0, this.Width, 0);
        }
    }
}
