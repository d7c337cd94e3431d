using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FarsiLibrary.Win
{
	/// <summary>
	/// Tab strip: a row of tabs on top, the selected FATabStripItem below them.
	/// Its Controls hold only the items.
	/// </summary>
	public class FATabStrip : Control, ISupportInitialize
	{
		/// <summary>
		/// Height of the tab row in pixels. Tabs are drawn TabHeight - 2 tall from y = 2, and the
		/// page border and DisplayRectangle start at this height.
		/// </summary>
		private const int TabHeight = 22;
		private const int TabPadding = 8;

		private FATabStripItem selectedItem;
		private Color backGroundColor = SystemColors.Control;

		public FATabStrip()
		{
			// UserPaint with AllPaintingInWmPaint means OnPaint draws the whole strip, background
			// included. ResizeRedraw repaints on every resize because the border follows Width and
			// Height.
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
		}

		/// <summary>
		/// Colour of the strip behind the tabs
		/// </summary>
		public Color BackGroundColor
		{
			get { return backGroundColor; }
			set
			{
				backGroundColor = value;
				Invalidate();
			}
		}

		/// <summary>
		/// The item shown below the tabs
		/// </summary>
		public FATabStripItem SelectedItem
		{
			get { return selectedItem; }
			set
			{
				selectedItem = value;
				// Only the selected item stays visible; setting null hides every item.
				foreach (Control item in Controls)
					item.Visible = item == selectedItem;
				Invalidate();
			}
		}

		/// <summary>
		/// Items are laid out below the row of tabs
		/// </summary>
		public override Rectangle DisplayRectangle
		{
			// Example: a 200 x 100 strip gives items the area (1, 22, 198, 77), inside the border
			// drawn by OnPaint.
			get { return new Rectangle(1, TabHeight, Width - 2, Height - TabHeight - 1); }
		}

		public void AddTab(FATabStripItem tabItem, bool autoSelect)
		{
			Controls.Add(tabItem);
			// The first item added is always selected, even when autoSelect is false.
			if (autoSelect || selectedItem == null)
				SelectedItem = tabItem;
			else
				tabItem.Visible = false;
		}

		/// <summary>
		/// Bounds of the items' tabs, placed left to right
		/// </summary>
		private Rectangle[] GetTabBounds(Graphics g)
		{
			// Entry i is the tab of Controls[i]; OnPaint and OnMouseDown depend on that order. The
			// cast throws if Controls holds anything but FATabStripItem.
			Rectangle[] bounds = new Rectangle[Controls.Count];
			int left = 2;
			for (int i = 0; i < bounds.Length; i++)
			{
				FATabStripItem item = (FATabStripItem)Controls[i];
				// Example: a title 40 px wide with a 16 px image gives 40 + 2*8 + 16 + 2 = 74 px.
				int width = TextRenderer.MeasureText(g, item.Title, Font).Width + 2 * TabPadding;
				if (item.Image != null)
					width += item.Image.Width + 2;
				bounds[i] = new Rectangle(left, 2, width, TabHeight - 2);
				left += width;
			}
			return bounds;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			g.Clear(backGroundColor);
			// Frame around the page area below the row of tabs.
			g.DrawRectangle(SystemPens.ControlDark, 0, TabHeight - 1, Width - 1, Height - TabHeight);

			Rectangle[] tabs = GetTabBounds(g);
			for (int i = 0; i < tabs.Length; i++)
			{
				FATabStripItem item = (FATabStripItem)Controls[i];
				Rectangle bounds = tabs[i];
				bool selected = item == selectedItem;
				g.FillRectangle(selected ? SystemBrushes.Window : SystemBrushes.Control, bounds);
				g.DrawRectangle(SystemPens.ControlDark, bounds);
				if (selected)
					g.DrawLine(SystemPens.Window, bounds.Left + 1, bounds.Bottom, bounds.Right - 1, bounds.Bottom);

				int textLeft = bounds.Left + TabPadding;
				if (item.Image != null)
				{
					g.DrawImage(item.Image, textLeft, bounds.Top + (bounds.Height - item.Image.Height) / 2);
					textLeft += item.Image.Width + 2;
				}
				// EndEllipsis trims a title that does not fit the tab's rectangle.
				TextRenderer.DrawText(g, item.Title, Font, new Rectangle(textLeft, bounds.Top, bounds.Right - textLeft, bounds.Height),
					SystemColors.ControlText, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
			}
		}

		/// <summary>
		/// A click on a tab shows its item
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// Bounds are measured again the same way as in OnPaint, so hit-testing matches the
			// drawn tabs; the first tab containing the point wins.
			using (Graphics g = CreateGraphics())
			{
				Rectangle[] tabs = GetTabBounds(g);
				for (int i = 0; i < tabs.Length; i++)
				{
					if (tabs[i].Contains(e.Location))
					{
						SelectedItem = (FATabStripItem)Controls[i];
						break;
					}
				}
			}
		}

		/// <summary>
		/// ISupportInitialize members, called around designer initialization; they take no action
		/// here.
		/// </summary>
		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}
	}
}
