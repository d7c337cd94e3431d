/*
 * Internal parsing contract that turns a string into an IntX, or an index range of a string into a
 * uint digit array, using a given base and char-to-digit map.
 */
namespace Oyster.Math
{
	using System;
	using System.Collections.Generic;

	internal interface IParser
	{
		IntX Parse(string value, uint numberBase, IDictionary<char, uint> charToDigits, bool checkFormat);
		uint Parse(string value, int startIndex, int endIndex, uint numberBase, IDictionary<char, uint> charToDigits, uint[] digitsRes);
	}
}
