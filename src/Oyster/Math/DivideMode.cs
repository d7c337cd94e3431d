/*
 * Public enum of division modes: AutoNewton is 0 and Classic is 1.
 */
namespace Oyster.Math
{
	public enum DivideMode
	{
		AutoNewton,
		Classic
	}
}
