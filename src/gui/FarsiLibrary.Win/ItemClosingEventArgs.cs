namespace FarsiLibrary.Win
{
	/// <summary>
	/// TabStripItemClosing event handler
	/// </summary>
	public delegate void TabStripItemClosingHandler(TabStripItemClosingEventArgs e);
}
