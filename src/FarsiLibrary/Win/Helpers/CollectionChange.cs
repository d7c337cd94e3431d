using System.ComponentModel.Design.Serialization;
using System.ComponentModel.Design;
using System.Drawing.Design;

namespace FarsiLibrary.Win.Helpers
{
	/// <summary>
	/// Collection changed event Handler
	/// </summary>
	/// <param name="index">Changed element index</param>
	/// <param name="value">Changed element value</param>
	public delegate void CollectionChange(int index, object value);

	/// <summary>
	/// Collection clear event handler
	/// </summary>
	public delegate void CollectionClear();
}
