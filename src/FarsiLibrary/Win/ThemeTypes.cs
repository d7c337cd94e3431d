using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace FarsiLibrary.Win
{
	/// <summary>
	/// Supported themes
	/// </summary>
	public enum ThemeTypes
	{
		/// <summary>
		/// Windows XP theme
		/// </summary>
		WindowsXP,
			
		/// <summary>
		/// Office 2000 theme
		/// </summary>
		Office2000,

		/// <summary>
		/// Office 2003 theme
		/// </summary>
		Office2003
	}
}
