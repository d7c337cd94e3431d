/*
 * Internal multiplication contract in three forms: on IntX values, on uint digit arrays with
 * explicit lengths, and on unsafe digit pointers.
 */
namespace Oyster.Math
{
	using System;

    internal interface IMultiplier
    {
        IntX Multiply(IntX int1, IntX int2);
        uint Multiply(uint[] digits1, uint length1, uint[] digits2, uint length2, uint[] digitsRes);
        unsafe uint Multiply(uint* digitsPtr1, uint length1, uint* digitsPtr2, uint length2, uint* digitsResPtr);
    }
}
