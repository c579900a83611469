/*
 * Implements 32-bit and 64-bit integer values for an evaluation stack, each held in a StackValue
 * subclass that can convert itself to other primitive types. Static operators such as Add, Divide
 * and ShiftRight read both operands through the StackValue conversion methods (ToInt32, ToUInt32,
 * ToInt642, ToUInt64). They compute in the width of their class and return a new value object
 * rather than changing an operand. An isUnsigned flag reads the same bits as unsigned, and
 * checkOverflow selects checked arithmetic that throws OverflowException. CreateObject turns a
 * stored value into a boxed instance of a requested CLR type.
 */
using System;

public partial class ValueAccessors
{
	private abstract partial class StackValue
	{
		/// <summary>
		/// Default path: the boxed value from __ne7b696b5836be1cabbe513b2 goes through
		/// Convert.ToByte, which throws OverflowException outside 0..255; the integer classes below
		/// override this with a truncating cast.
		/// </summary>
		public virtual byte ToByte()
		{
			return Convert.ToByte(__ne7b696b5836be1cabbe513b2());
		}
	}

	/// <summary>
	/// Reports TypeCode.Empty unless a subclass overrides GetTypeCode, and answers GetBinder with
	/// itself.
	/// </summary>
	private abstract class AccessorBase : StackValue
	{
		public override TypeCode GetTypeCode()
		{
			return TypeCode.Empty;
		}

		public override AccessorBase GetBinder()
		{
			return this;
		}
	}

	private sealed class Int32Value : AccessorBase
	{
		/// <summary>
		/// The only storage; every unsigned view reinterprets these same bits instead of keeping a
		/// second field.
		/// </summary>
		private int intValue;

		public static StackValue BitwiseOr(StackValue left, StackValue right)
		{
			int leftValue = left.ToInt32();
			int rightValue = right.ToInt32();
			return new Int32Value(leftValue | rightValue);
		}

		/// <summary>
		/// The count keeps only its low five bits, so a count of 33 shifts by 1. The unsigned
		/// branch shifts in zeros (0x80000000 &gt;&gt; 4 gives 0x08000000), while the signed branch
		/// copies the sign bit (giving 0xF8000000).
		/// </summary>
		public static StackValue ShiftRight(StackValue left, StackValue right, bool isUnsigned)
		{
			if (isUnsigned)
			{
				uint value = left.ToUInt32();
				int shift = right.ToInt32() & 31;
				return new Int32Value((int)(value >> shift));
			}
			int signedValue = left.ToInt32();
			int signedShift = right.ToInt32() & 31;
			return new Int32Value(signedValue >> signedShift);
		}

		public override StackValue ToUnsigned()
		{
			// Keeps the bits unchanged, so -1 becomes 4294967295.
			return new UInt32Value((uint)intValue);
		}

		public override void SetValue(object value)
		{
			// Convert.ToInt32 returns 0 for null, rounds 2.5 to 2 (to even) and throws
			// OverflowException for values outside the int range.
			intValue = Convert.ToInt32(value);
		}

		public override char ToChar()
		{
			return (char)intValue;
		}

		public override ulong ToUInt64()
		{
			// Zero-extends rather than sign-extends: -1 yields 4294967295, not ulong.MaxValue.
			return (uint)intValue;
		}

		public override long ToInt642()
		{
			return intValue;
		}

		/// <summary>
		/// Both branches store their result as int bits. With checkOverflow the unsigned branch
		/// throws for 65536 * 65536, while the unchecked form yields 0.
		/// </summary>
		public static StackValue Multiply(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
		{
			if (isUnsigned)
			{
				uint leftValue = left.ToUInt32();
				uint rightValue = right.ToUInt32();
				uint product = checkOverflow ? checked(leftValue * rightValue) : unchecked(leftValue * rightValue);
				return new Int32Value((int)product);
			}
			int signedLeft = left.ToInt32();
			int signedRight = right.ToInt32();
			int result = checkOverflow ? checked(signedLeft * signedRight) : unchecked(signedLeft * signedRight);
			return new Int32Value(result);
		}

		public override uint ToUInt32()
		{
			return (uint)intValue;
		}

		public static StackValue Negate(StackValue value)
		{
			return new Int32Value(-value.ToInt32());
		}

		/// <summary>
		/// A zero divisor throws DivideByZeroException in both branches. The flag changes the
		/// answer: -2 / 2 read unsigned is 4294967294 / 2 = 2147483647, but signed it is -1.
		/// </summary>
		public static StackValue Divide(StackValue left, StackValue right, bool isUnsigned)
		{
			if (isUnsigned)
			{
				uint leftValue = left.ToUInt32();
				uint rightValue = right.ToUInt32();
				return new Int32Value((int)(leftValue / rightValue));
			}
			int signedLeft = left.ToInt32();
			int signedRight = right.ToInt32();
			return new Int32Value(signedLeft / signedRight);
		}

		/// <summary>
		/// Unsigned checked subtraction throws whenever right exceeds left, e.g. 1 - 2; unchecked
		/// it gives 0xFFFFFFFF, stored as -1.
		/// </summary>
		public static StackValue Subtract(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
		{
			if (isUnsigned)
			{
				uint leftValue = left.ToUInt32();
				uint rightValue = right.ToUInt32();
				uint difference = checkOverflow ? checked(leftValue - rightValue) : unchecked(leftValue - rightValue);
				return new Int32Value((int)difference);
			}
			int signedLeft = left.ToInt32();
			int signedRight = right.ToInt32();
			int result = checkOverflow ? checked(signedLeft - signedRight) : unchecked(signedLeft - signedRight);
			return new Int32Value(result);
		}

		/// <summary>
		/// Returns a separate object holding the same value, so a later SetValue on the result does
		/// not reach this instance.
		/// </summary>
		public override StackValue GetAddress()
		{
			return new Int32Value(intValue);
		}

		public override TypeCode GetTypeCode()
		{
			return TypeCode.Int32;
		}

		public override bool ToBoolean()
		{
			return intValue != 0;
		}

		public override IntPtr ToIntPtr()
		{
			return new IntPtr(intValue);
		}

		/// <summary>
		/// Yields a code rather than a boolean: 64 when equal, 2 when left is lower, 16 when
		/// higher. For left -1 and right 1, the signed branch yields 2, but read unsigned left is
		/// 4294967295, so the result is 16.
		/// </summary>
		public static StackValue CompareEqual(StackValue left, StackValue right, bool isUnsigned)
		{
			int result;
			if (isUnsigned)
			{
				uint leftValue = left.ToUInt32();
				uint rightValue = right.ToUInt32();
				result = leftValue == rightValue ? 64 : (leftValue <= rightValue ? 2 : 16);
			}
			else
			{
				int signedLeft = left.ToInt32();
				int signedRight = right.ToInt32();
				result = signedLeft == signedRight ? 64 : (signedLeft <= signedRight ? 2 : 16);
			}
			return new Int32Value(result);
		}

		public static StackValue BitwiseXor(StackValue left, StackValue right)
		{
			int leftValue = left.ToInt32();
			int rightValue = right.ToInt32();
			return new Int32Value(leftValue ^ rightValue);
		}

		/// <summary>
		/// Masks the count like ShiftRight, so 1 &lt;&lt; 32 yields 1 because the count becomes 0.
		/// </summary>
		public static StackValue ShiftLeft(StackValue left, StackValue right)
		{
			int value = left.ToInt32();
			int shift = right.ToInt32();
			return new Int32Value(value << (shift & 31));
		}

		public override double ToDouble()
		{
			return intValue;
		}

		public static StackValue BitwiseAnd(StackValue left, StackValue right)
		{
			int leftValue = left.ToInt32();
			int rightValue = right.ToInt32();
			return new Int32Value(leftValue & rightValue);
		}

		public static StackValue Add(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
		{
			if (isUnsigned)
			{
				uint leftValue = left.ToUInt32();
				uint rightValue = right.ToUInt32();
				uint sum = checkOverflow ? checked(leftValue + rightValue) : unchecked(leftValue + rightValue);
				return new Int32Value((int)sum);
			}
			int signedLeft = left.ToInt32();
			int signedRight = right.ToInt32();
			int result = checkOverflow ? checked(signedLeft + signedRight) : unchecked(signedLeft + signedRight);
			return new Int32Value(result);
		}

		/// <summary>
		/// With isUnsigned the bits are first read as uint, and each checked cast throws
		/// OverflowException when the value does not fit the target. For -1 and Byte the signed
		/// path throws, and the unsigned path reads 4294967295 and throws too. Types not listed,
		/// such as Single, reach the ArgumentException.
		/// </summary>
		public override object CreateObject(Type type, bool isUnsigned)
		{
			if (type == typeof(IntPtr))
			{
				// In a 32-bit process IntPtr holds only an int, so an unsigned value above
				// int.MaxValue throws. In a 64-bit process the value is widened to long and always
				// fits.
				if (IntPtr.Size == 4)
				{
					if (isUnsigned)
					{
						return new IntPtr(checked((int)(uint)intValue));
					}
					return new IntPtr(intValue);
				}
				long value = isUnsigned ? (long)(uint)intValue : (long)intValue;
				return new IntPtr(value);
			}
			if (type == typeof(UIntPtr))
			{
				// A negative value throws here only on the signed path; the unsigned path keeps
				// the bits.
				uint value = isUnsigned ? (uint)intValue : checked((uint)intValue);
				return new UIntPtr(value);
			}
			switch (Type.GetTypeCode(type))
			{
			case TypeCode.SByte:
				if (isUnsigned)
				{
					return checked((sbyte)(uint)intValue);
				}
				return checked((sbyte)intValue);
			case TypeCode.Byte:
				if (isUnsigned)
				{
					return checked((byte)(uint)intValue);
				}
				return checked((byte)intValue);
			case TypeCode.Int16:
				if (isUnsigned)
				{
					return checked((short)(uint)intValue);
				}
				return checked((short)intValue);
			case TypeCode.UInt16:
				if (isUnsigned)
				{
					return checked((ushort)(uint)intValue);
				}
				return checked((ushort)intValue);
			case TypeCode.Int32:
				if (isUnsigned)
				{
					return checked((int)(uint)intValue);
				}
				return intValue;
			case TypeCode.UInt32:
				if (isUnsigned)
				{
					return (uint)intValue;
				}
				return checked((uint)intValue);
			case TypeCode.Int64:
				if (isUnsigned)
				{
					return (long)(uint)intValue;
				}
				return (long)intValue;
			case TypeCode.UInt64:
				if (isUnsigned)
				{
					// Zero-extends the stored bits into a ulong.
					return (ulong)(uint)intValue;
				}
				// A negative value throws OverflowException instead of wrapping to a large ulong.
				return checked((ulong)intValue);
			case TypeCode.Double:
				if (isUnsigned)
				{
					return (double)(uint)intValue;
				}
				return (double)intValue;
			}
			throw new ArgumentException();
		}

		public override byte ToByte()
		{
			return (byte)intValue;
		}

		public override sbyte ToSByte()
		{
			return (sbyte)intValue;
		}

		/// <summary>
		/// The signed result takes the sign of the dividend, so -7 % 3 is -1; a zero divisor throws
		/// DivideByZeroException.
		/// </summary>
		public static StackValue Remainder(StackValue left, StackValue right, bool isUnsigned)
		{
			if (isUnsigned)
			{
				uint leftValue = left.ToUInt32();
				uint rightValue = right.ToUInt32();
				return new Int32Value((int)(leftValue % rightValue));
			}
			int signedLeft = left.ToInt32();
			int signedRight = right.ToInt32();
			return new Int32Value(signedLeft % signedRight);
		}

		public override UIntPtr ToUIntPtr()
		{
			return new UIntPtr((uint)intValue);
		}

		public override short ToInt16()
		{
			return (short)intValue;
		}

		public static StackValue OnesComplement(StackValue value)
		{
			return new Int32Value(~value.ToInt32());
		}

		public override float ToSingle()
		{
			return intValue;
		}

		public override object __ne7b696b5836be1cabbe513b2()
		{
			return intValue;
		}

		public override ushort ToUInt16()
		{
			return (ushort)intValue;
		}

		public override int ToInt32()
		{
			return intValue;
		}

		public Int32Value(int value)
		{
			intValue = value;
		}
	}

	private sealed partial class Int64Value : AccessorBase
	{
		/// <summary>
		/// Single 64-bit storage; ToUInt64 and the unsigned operators reinterpret these bits.
		/// </summary>
		private long longValue;

		public override byte ToByte()
		{
			return (byte)longValue;
		}

		public static StackValue BitwiseAnd(StackValue left, StackValue right)
		{
			long leftValue = left.ToInt642();
			long rightValue = right.ToInt642();
			return new Int64Value(leftValue & rightValue);
		}

		public override float ToSingle()
		{
			return longValue;
		}

		/// <summary>
		/// The count keeps six bits here, so a count of 64 shifts by 0 and 65 by 1.
		/// </summary>
		public static StackValue ShiftRight(StackValue left, StackValue right, bool isUnsigned)
		{
			if (isUnsigned)
			{
				ulong value = left.ToUInt64();
				int shift = right.ToInt32() & 63;
				return new Int64Value((long)(value >> shift));
			}
			long signedValue = left.ToInt642();
			int signedShift = right.ToInt32() & 63;
			return new Int64Value(signedValue >> signedShift);
		}

		public override void SetValue(object value)
		{
			longValue = Convert.ToInt64(value);
		}

		public override StackValue GetAddress()
		{
			return new Int64Value(longValue);
		}

		public override ushort ToUInt16()
		{
			return (ushort)longValue;
		}

		/// <summary>
		/// Goes through ToIntPtr, so in a 32-bit process the upper half is dropped before the
		/// pointer is made.
		/// </summary>
		public override unsafe void* ToPointer2()
		{
			IntPtr pointer = ToIntPtr();
			return pointer.ToPointer();
		}

		public override char ToChar()
		{
			return (char)longValue;
		}

		public static StackValue OnesComplement(StackValue value)
		{
			return new Int64Value(~value.ToInt642());
		}

		public override object __ne7b696b5836be1cabbe513b2()
		{
			return longValue;
		}

		public static StackValue BitwiseXor(StackValue left, StackValue right)
		{
			long leftValue = left.ToInt642();
			long rightValue = right.ToInt642();
			return new Int64Value(leftValue ^ rightValue);
		}

		public override sbyte ToSByte()
		{
			return (sbyte)longValue;
		}

		public override StackValue ToUnsigned()
		{
			return new UInt64Value((ulong)longValue);
		}

		public override uint ToUInt32()
		{
			return (uint)longValue;
		}

		/// <summary>
		/// In a 32-bit process only the low 32 bits survive: 0x100000005 becomes 5.
		/// </summary>
		public override IntPtr ToIntPtr()
		{
			long value;
			if (IntPtr.Size != 4)
			{
				value = longValue;
			}
			else
			{
				value = (int)longValue;
			}
			return new IntPtr(value);
		}

		/// <summary>
		/// Same rules as the 32-bit Remainder, computed on 64 bits: zero throws, and the signed
		/// result follows the dividend's sign.
		/// </summary>
		public static StackValue Remainder(StackValue left, StackValue right, bool isUnsigned)
		{
			if (isUnsigned)
			{
				ulong leftValue = left.ToUInt64();
				ulong rightValue = right.ToUInt64();
				return new Int64Value((long)(leftValue % rightValue));
			}
			long signedLeft = left.ToInt642();
			long signedRight = right.ToInt642();
			return new Int64Value(signedLeft % signedRight);
		}
	}
}
