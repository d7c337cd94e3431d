namespace FarsiLibrary.Win
{
	/// <summary>
	/// Tab strip item changed type
	/// </summary>
	public enum FATabStripItemChangeTypes
	{
		/// <summary>
		/// Tab strip item is added
		/// </summary>
		Added,

		/// <summary>
		/// Tab strip item is removed
		/// </summary>
		Removed,

		/// <summary>
		/// Tab strip item is changed
		/// </summary>
		Changed,

		/// <summary>
		/// Tab strip selected item is changed
		/// </summary>
		SelectionChanged
	}

	/// <summary>
	/// TabStripItemChanged event handler
	/// </summary>
	public delegate void TabStripItemChangedHandler(TabStripItemChangedEventArgs e);

	/// <summary>
	/// Data of the TabStripItemChanged event
	/// </summary>
	public class TabStripItemChangedEventArgs : System.EventArgs
	{
		/// <summary>
		/// Item and change type are set only by the constructor; handlers can read but not change
		/// them.
		/// </summary>
		private FATabStripItem itm;
		private FATabStripItemChangeTypes changeType;

		/// <summary>
		/// Handlers receive only these arguments, with no sender.
		/// </summary>
		public TabStripItemChangedEventArgs(FATabStripItem item, FATabStripItemChangeTypes type)
		{
			itm = item;
			changeType = type;
		}

		public FATabStripItemChangeTypes ChangeType
		{
			get { return changeType; }
		}

		public FATabStripItem Item
		{
			get { return itm; }
		}
	}
}
