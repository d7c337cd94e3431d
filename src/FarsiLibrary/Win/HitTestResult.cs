namespace FarsiLibrary.Win
{
	/// <summary>
	/// Hit rectangle values
	/// </summary>
	public enum HitTestResult
	{
		/// <summary>
		/// Succeed in close button hit rectangle
		/// </summary>
		CloseButton,

		/// <summary>
		/// Succeed in menu glyph hit rectangle
		/// </summary>
		MenuGlyph,

		/// <summary>
		/// Succeed in title bounding rectangle of tab
		/// (and on no one of menu glyph and close button)
		/// </summary>
		TabItem,

		/// <summary>
		/// Fail
		/// </summary>
		None
	}
}
