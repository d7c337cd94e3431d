namespace FarsiLibrary.Win
{
	/// <summary>
	/// TabStripItemClosing event handler
	/// </summary>
	public delegate void TabStripItemClosingHandler(TabStripItemClosingEventArgs e);

	/// <summary>
	/// Data of the TabStripItemClosing event
	/// </summary>
	public class TabStripItemClosingEventArgs : System.EventArgs
	{
		private FATabStripItem item;
		/// <summary>
		/// Starts false; only a handler that sets it changes what is read back after the event.
		/// </summary>
		private bool cancel = false;

		public TabStripItemClosingEventArgs(FATabStripItem item)
		{
			this.item = item;
		}

		public FATabStripItem Item
		{
			get { return item; }
		}

		public bool Cancel
		{
			get { return cancel; }
			set { cancel = value; }
		}
	}
}
