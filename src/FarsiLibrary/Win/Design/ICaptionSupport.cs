/*
 * Contract for any type that exposes a read-only Caption string.
 */
namespace FarsiLibrary.Win.Design
{
	public interface ICaptionSupport
	{
		string Caption { get;}
	}
}
