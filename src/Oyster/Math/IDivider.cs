namespace Oyster.Math
{
	using System;

    internal interface IDivider
    {
        //DivMod is used for both Divide and Modulo. 
        //The resultFlags argument indicates what to return - the divide result or the modulo result or both
        IntX DivMod(IntX int1, IntX int2, out IntX modRes, DivModResultFlags resultFlags);
        /// <summary>
        /// The array overload returns a uint, and length1 is passed by ref so the callee can update
        /// it.
        /// </summary>
        uint DivMod(uint[] digits1, uint[] digitsBuffer1, ref uint length1, uint[] digits2, uint[] digitsBuffer2, uint length2, uint[] digitsRes, DivModResultFlags resultFlags, int cmpResult);
        unsafe uint DivMod(uint* digitsPtr1, uint* digitsBufferPtr1, ref uint length1, uint* digitsPtr2, uint* digitsBufferPtr2, uint length2, uint* digitsResPtr, DivModResultFlags resultFlags, int cmpResult);
    }
	
	/// <summary>
	/// This is a flags enum, so Div | Mod (0x03) asks for both results in one call.
	/// </summary>
	[Flags]
	internal enum DivModResultFlags
	{
		Div = 0x01,
		Mod = 0x02
	}
}
