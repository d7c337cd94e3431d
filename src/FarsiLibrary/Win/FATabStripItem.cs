using System.Drawing;
using System.Windows.Forms;

namespace FarsiLibrary.Win
{
	/// <summary>
	/// A page of the FATabStrip: a panel shown below its tab while selected
	/// </summary>
	public class FATabStripItem : Panel
	{
		private string title = string.Empty;
		private Image image;

		public FATabStripItem()
		{
		}

		/// <summary>
		/// The caption is stored without a repaint because the item has no parent yet. A null
		/// displayControl adds nothing.
		/// </summary>
		public FATabStripItem(string caption, Control displayControl)
		{
			title = caption;
			if (displayControl != null)
				Controls.Add(displayControl);
		}

		/// <summary>
		/// Text of the tab
		/// </summary>
		public string Title
		{
			get { return title; }
			set
			{
				title = value;
				// The tab text is drawn by the parent strip, so the parent must repaint; with no
				// parent only the value is stored.
				if (Parent != null)
					Parent.Invalidate();
			}
		}

		/// <summary>
		/// Image drawn before the title on the tab
		/// </summary>
		public Image Image
		{
			get { return image; }
			set
			{
				image = value;
				if (Parent != null)
					Parent.Invalidate();
			}
		}
	}
}
