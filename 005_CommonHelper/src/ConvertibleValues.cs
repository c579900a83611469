/*
 * Wraps single primitive numbers in value objects derived from ArithmeticValue and gives them
 * conversions and arithmetic on StackValue operands. Each conversion method casts the stored
 * number to the requested type, so integer narrowing keeps only the low bits and unsigned views
 * reinterpret the bit pattern. The static helpers read both operands through ToInt322, ToUInt32,
 * ToInt642, ToUInt64 or ToSingle, compute the result and return a new value object rather than
 * changing either operand. The isUnsigned flag selects the unsigned reading of the operands, and
 * checkOverflow switches to checked arithmetic that throws OverflowException. The comparison
 * helpers return 64 for equal, 4 for left greater and 2 for left smaller.
 */
using System;

public partial class ConvertibleValues
{
	private sealed partial class Int32Value : ArithmeticValue
	{
		public override sbyte ToSByte()
		{
			// Keeps only the low 8 bits, so 200 becomes -56 and 256 becomes 0.
			return (sbyte)intValue;
		}

		public override IntPtr ToIntPtr()
		{
			return new IntPtr(intValue);
		}

		public override double ToDouble()
		{
			return intValue;
		}

		/// <summary>
		/// The reading of the operands changes the result: -1 and 2 give 1 when isUnsigned
		/// (4294967295 % 2) but -1 when signed. A zero divisor throws DivideByZeroException.
		/// </summary>
		public static StackValue ModuloUnsigned(StackValue left, StackValue right, bool isUnsigned)
		{
			if (isUnsigned)
			{
				uint dividend = left.ToUInt32();
				uint divisor = right.ToUInt32();
				return new Int32Value((int)(dividend % divisor));
			}
			int signedDividend = left.ToInt322();
			int signedDivisor = right.ToInt322();
			return new Int32Value(signedDividend % signedDivisor);
		}

		public static StackValue BitwiseAndInt32(StackValue left, StackValue right)
		{
			return new Int32Value(left.ToInt322() & right.ToInt322());
		}

		public override uint ToUInt32()
		{
			return (uint)intValue;
		}

		public override float ToSingle()
		{
			return intValue;
		}

		public static StackValue SubtractInt32(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
		{
			int result;
			if (isUnsigned)
			{
				uint first = left.ToUInt32();
				uint second = right.ToUInt32();
				// Unchecked, 1 - 2 wraps to 4294967295, which is stored as -1. With checkOverflow
				// the same inputs throw OverflowException instead.
				uint difference = checkOverflow ? checked(first - second) : first - second;
				result = (int)difference;
			}
			else
			{
				int first = left.ToInt322();
				int second = right.ToInt322();
				result = checkOverflow ? checked(first - second) : first - second;
			}
			return new Int32Value(result);
		}

		/// <summary>
		/// Compares rather than subtracts: equal gives 64, left greater gives 4, otherwise 2. The
		/// unsigned reading reorders negatives, so -1 against 1 yields 2 when signed but 4 when
		/// unsigned, since -1 reads as 4294967295.
		/// </summary>
		public static StackValue DeltaInt32(StackValue left, StackValue right, bool isUnsigned)
		{
			int flags;
			if (isUnsigned)
			{
				uint first = left.ToUInt32();
				uint second = right.ToUInt32();
				if (first == second)
				{
					flags = 64;
				}
				else
				{
					flags = first > second ? 4 : 2;
				}
			}
			else
			{
				int first = left.ToInt322();
				int second = right.ToInt322();
				if (first == second)
				{
					flags = 64;
				}
				else
				{
					flags = first > second ? 4 : 2;
				}
			}
			return new Int32Value(flags);
		}

		public override object GetValue()
		{
			return intValue;
		}

		public static StackValue BitwiseXorInt32(StackValue left, StackValue right)
		{
			return new Int32Value(left.ToInt322() ^ right.ToInt322());
		}

		public override ulong ToUInt64()
		{
			// Zero-extends through uint, so -1 becomes 4294967295 and not ulong.MaxValue, while
			// ToInt642 below sign-extends.
			return (uint)intValue;
		}

		public override long ToInt642()
		{
			return intValue;
		}
	}

	private sealed partial class Int64Value : ArithmeticValue
	{
		private long longValue;

		public override long ToInt642()
		{
			return longValue;
		}

		public override IntPtr ToIntPtr()
		{
			// On a 32-bit process the value is first cut to its low 32 bits, so 0x100000005
			// becomes 5. Without this, the IntPtr constructor would throw OverflowException for a
			// long outside the int range.
			long value = IntPtr.Size == 4 ? (int)longValue : longValue;
			return new IntPtr(value);
		}

		public static StackValue BitwiseXorInt64(StackValue left, StackValue right)
		{
			return new Int64Value(left.ToInt642() ^ right.ToInt642());
		}

		public static StackValue MultiplyInt64(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
		{
			long result;
			if (isUnsigned)
			{
				ulong first = left.ToUInt64();
				ulong second = right.ToUInt64();
				// Checked unsigned multiplication throws when the product passes ulong.MaxValue,
				// as for 2^32 times 2^32.
				ulong product = checkOverflow ? checked(first * second) : first * second;
				result = (long)product;
			}
			else
			{
				long first = left.ToInt642();
				long second = right.ToInt642();
				result = checkOverflow ? checked(first * second) : first * second;
			}
			return new Int64Value(result);
		}

		public override UIntPtr ToUIntPtr()
		{
			// Applies the same truncation for the unsigned pointer: on 32 bits -1 becomes
			// 4294967295 before widening, so the UIntPtr constructor gets a value that fits.
			long value = UIntPtr.Size == 4 ? (uint)longValue : longValue;
			return new UIntPtr((ulong)value);
		}

		public static StackValue ModuloInt64(StackValue left, StackValue right, bool isUnsigned)
		{
			if (isUnsigned)
			{
				ulong dividend = left.ToUInt64();
				ulong divisor = right.ToUInt64();
				return new Int64Value((long)(dividend % divisor));
			}
			long signedDividend = left.ToInt642();
			long signedDivisor = right.ToInt642();
			return new Int64Value(signedDividend % signedDivisor);
		}

		/// <summary>
		/// Compares the operands as 64-bit values, using the same 64/4/2 codes as DeltaInt32, and
		/// returns the code as an Int32Value.
		/// </summary>
		public static StackValue SubtractToInt32(StackValue left, StackValue right, bool isUnsigned)
		{
			int flags;
			if (isUnsigned)
			{
				ulong first = left.ToUInt64();
				ulong second = right.ToUInt64();
				if (first == second)
				{
					flags = 64;
				}
				else
				{
					flags = first > second ? 4 : 2;
				}
			}
			else
			{
				long first = left.ToInt642();
				long second = right.ToInt642();
				if (first == second)
				{
					flags = 64;
				}
				else
				{
					flags = first > second ? 4 : 2;
				}
			}
			return new Int32Value(flags);
		}

		public override unsafe void* ToPointer2()
		{
			IntPtr pointer = ToIntPtr();
			return pointer.ToPointer();
		}

		public override sbyte ToSByte()
		{
			return (sbyte)longValue;
		}

		public override TypeCode GetTypeCode()
		{
			return TypeCode.Int64;
		}

		/// <summary>
		/// Integer division truncates toward zero, so -7 / 2 gives -3. A zero divisor throws
		/// DivideByZeroException.
		/// </summary>
		public static StackValue DivideInt64(StackValue left, StackValue right, bool isUnsigned)
		{
			if (isUnsigned)
			{
				ulong dividend = left.ToUInt64();
				ulong divisor = right.ToUInt64();
				return new Int64Value((long)(dividend / divisor));
			}
			long signedDividend = left.ToInt642();
			long signedDivisor = right.ToInt642();
			return new Int64Value(signedDividend / signedDivisor);
		}

		public override object GetValue()
		{
			return longValue;
		}

		public static StackValue BitwiseAndInt64(StackValue left, StackValue right)
		{
			return new Int64Value(left.ToInt642() & right.ToInt642());
		}

		public static StackValue ShiftRightInt64(StackValue value, StackValue count, bool isUnsigned)
		{
			// Only the low six bits of the count are used, so a count of 65 shifts by 1.
			int shift = count.ToInt322() & 63;
			// An unsigned shift fills with zeros and a signed one copies the sign bit. For
			// example, -8 shifted by 1 gives -4 signed but 0x7FFFFFFFFFFFFFFC unsigned.
			if (isUnsigned)
			{
				ulong unsignedValue = value.ToUInt64();
				return new Int64Value((long)(unsignedValue >> shift));
			}
			return new Int64Value(value.ToInt642() >> shift);
		}

		public static StackValue ShiftLeftInt64(StackValue value, StackValue count)
		{
			int shift = count.ToInt322() & 63;
			return new Int64Value(value.ToInt642() << shift);
		}

		public override double ToDouble()
		{
			return longValue;
		}

		public static StackValue BitwiseNotInt64(StackValue value)
		{
			return new Int64Value(~value.ToInt642());
		}

		public static StackValue NegateInt64(StackValue value)
		{
			return new Int64Value(-value.ToInt642());
		}

		public override ushort ToUInt16()
		{
			return (ushort)longValue;
		}

		public override ulong ToUInt64()
		{
			return (ulong)longValue;
		}

		public override int ToInt322()
		{
			return (int)longValue;
		}

		public override short ToInt16()
		{
			return (short)longValue;
		}

		public override bool ToBoolean()
		{
			return longValue != 0;
		}

		public override void SetValue(object value)
		{
			// Convert.ToInt64 returns 0 for null and rounds floating-point input to the nearest
			// even integer, so 2.5 becomes 2. Values it cannot convert throw.
			longValue = Convert.ToInt64(value);
		}

		public override char ToChar()
		{
			return (char)longValue;
		}

		public override StackValue ToUnsigned()
		{
			// Reinterprets the same bits, so -1 becomes 18446744073709551615.
			return new UInt64Value((ulong)longValue);
		}

		public static StackValue AddInt64(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
		{
			long result;
			if (isUnsigned)
			{
				ulong first = left.ToUInt64();
				ulong second = right.ToUInt64();
				ulong sum = checkOverflow ? checked(first + second) : first + second;
				result = (long)sum;
			}
			else
			{
				long first = left.ToInt642();
				long second = right.ToInt642();
				result = checkOverflow ? checked(first + second) : first + second;
			}
			return new Int64Value(result);
		}

		/// <summary>
		/// Returns a separate object, so a later SetValue on either copy leaves the other
		/// unchanged.
		/// </summary>
		public override StackValue Clone()
		{
			return new Int64Value(longValue);
		}

		public static StackValue BitwiseOrInt64(StackValue left, StackValue right)
		{
			return new Int64Value(left.ToInt642() | right.ToInt642());
		}

		public override byte ToByte()
		{
			return (byte)longValue;
		}

		public override Type GetSystemType()
		{
			return typeof(long);
		}

		public override float ToSingle()
		{
			return longValue;
		}

		public static StackValue DifferenceInt64(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
		{
			long result;
			if (isUnsigned)
			{
				ulong first = left.ToUInt64();
				ulong second = right.ToUInt64();
				ulong difference = checkOverflow ? checked(first - second) : first - second;
				result = (long)difference;
			}
			else
			{
				long first = left.ToInt642();
				long second = right.ToInt642();
				result = checkOverflow ? checked(first - second) : first - second;
			}
			return new Int64Value(result);
		}

		public override uint ToUInt32()
		{
			return (uint)longValue;
		}
	}

	private sealed partial class SingleValue : ArithmeticValue
	{
		private float floatValue;

		public override char ToChar()
		{
			// Goes through ushort so the result is a UTF-16 code unit, with the fraction dropped:
			// 65.9 gives 'A'.
			return (char)(ushort)floatValue;
		}

		public override object GetValue()
		{
			return floatValue;
		}

		public static StackValue NegateSingle(StackValue value)
		{
			return new SingleValue(-value.ToSingle());
		}

		public override IntPtr ToIntPtr()
		{
			long value;
			// Uses the same pointer-size split as Int64Value.ToIntPtr, truncating the float toward
			// zero first.
			if (IntPtr.Size != 4)
			{
				value = (long)floatValue;
			}
			else
			{
				value = (int)floatValue;
			}
			return new IntPtr(value);
		}

		public override bool ToBoolean()
		{
			// Returns true for any nonzero value, negatives included.
			return Convert.ToBoolean(floatValue);
		}

		public override uint ToUInt32()
		{
			return (uint)floatValue;
		}

		public override double ToDouble()
		{
			return floatValue;
		}

		public static StackValue SubtractSingle(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
		{
			// With isUnsigned, each operand is first converted through its own ToUnsigned and only
			// then read as a float.
			StackValue first = isUnsigned ? left.ToUnsigned() : left;
			StackValue second = isUnsigned ? right.ToUnsigned() : right;
			float difference = first.ToSingle() - second.ToSingle();
			return new SingleValue(difference);
		}
	}
}
