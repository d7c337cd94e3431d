/*
 * Wraps a System.Numerics.BigInteger in an immutable reference type that can be parsed from text
 * in bases 2 to 16, built from an int, compared, and printed in decimal. Every comparison
 * operator, both CompareTo overloads and Equals go through the one static Compare. So null is
 * handled the same way everywhere: two nulls are equal, and null is less than any number.
 */
namespace Oyster.Math
{
	using System;
	using System.Numerics;

	/// <summary>
	/// Arbitrary-precision integer (the members of the IntX library the reader uses),
	/// kept over System.Numerics.BigInteger.
	/// </summary>
	public sealed class IntX : IComparable, IComparable<IntX>, IEquatable<IntX>
	{
		readonly BigInteger _value;

		IntX(BigInteger value)
		{
			_value = value;
		}

		/// <summary>
		/// Parses the string representation of a number in the given base (2 to 16);
		/// an optional sign leads, an empty string is zero.
		/// </summary>
		public static IntX Parse(string value, uint numberBase)
		{
			if (value == null) throw new ArgumentNullException("value");
			if (numberBase < 2 || numberBase > 16) throw new ArgumentException("Base must be between 2 and 16.", "numberBase");
			value = value.Trim();
			int start = 0;
			bool negative = false;
			if (value.Length > 0 && (value[0] == '-' || value[0] == '+'))
			{
				negative = value[0] == '-';
				start = 1;
			}
			BigInteger result = BigInteger.Zero;
			for (int i = start; i < value.Length; i++)
			{
				// A digit's value is its index in the table after upper-casing, so lower-case
				// letters work; a character not in the table gives -1 and is rejected, like a
				// digit too large for the base.
				int digit = "0123456789ABCDEF".IndexOf(char.ToUpperInvariant(value[i]));
				if (digit < 0 || digit >= numberBase) throw new FormatException("Invalid digit '" + value[i] + "' for base " + numberBase + ".");
				// Horner accumulation: "-1A" in base 16 gives 1, then 1*16+10 = 26, and the sign
				// makes it -26; an empty string or a lone sign leaves zero.
				result = result * numberBase + digit;
			}
			return new IntX(negative ? -result : result);
		}

		public static implicit operator IntX(int value)
		{
			return new IntX(value);
		}

		public static bool operator ==(IntX int1, IntX int2)
		{
			return Compare(int1, int2) == 0;
		}

		public static bool operator !=(IntX int1, IntX int2)
		{
			return Compare(int1, int2) != 0;
		}

		public static bool operator >(IntX int1, IntX int2)
		{
			return Compare(int1, int2) > 0;
		}

		public static bool operator >=(IntX int1, IntX int2)
		{
			return Compare(int1, int2) >= 0;
		}

		public static bool operator <(IntX int1, IntX int2)
		{
			return Compare(int1, int2) < 0;
		}

		public static bool operator <=(IntX int1, IntX int2)
		{
			return Compare(int1, int2) <= 0;
		}

		// null sorts before every number
		static int Compare(IntX int1, IntX int2)
		{
			if (ReferenceEquals(int1, int2)) return 0;
			if (ReferenceEquals(int1, null)) return -1;
			if (ReferenceEquals(int2, null)) return 1;
			return int1._value.CompareTo(int2._value);
		}

		public int CompareTo(IntX other)
		{
			return Compare(this, other);
		}

		public int CompareTo(object obj)
		{
			// A null argument passes this check and compares as less than this instance, giving 1;
			// any other non-IntX throws.
			if (obj != null && !(obj is IntX)) throw new ArgumentException("Object is not an IntX.", "obj");
			return Compare(this, (IntX)obj);
		}

		public bool Equals(IntX other)
		{
			return Compare(this, other) == 0;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as IntX);
		}

		public override int GetHashCode()
		{
			return _value.GetHashCode();
		}

		public override string ToString()
		{
			return _value.ToString();
		}
	}
}
