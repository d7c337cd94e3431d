/*
 * Turns an IntX into base-N text, or turns a digit array into output digits.
 */
namespace Oyster.Math
{
	using System;

    internal interface IStringConverter
    {
        string ToString(IntX intX, uint numberBase, char[] alphabet);
        uint[] ToString(uint[] digits, uint length, uint numberBase, ref uint outputLength);
    }
}
