using System;

public partial class ILInterpreter
{
	private sealed partial class Int32Value : ILInterpreter.ValueAccessorBase
	{
		/// <summary>
		/// Unsigned division reads both operands as uint and casts the quotient back to int, so the
		/// bits are kept. For example, -1 / 2 gives 0 when signed, but 2147483647 when unsigned
		/// (4294967295 / 2). A zero divisor throws DivideByZeroException on either path.
		/// </summary>
		public static ILInterpreter.StackValue Divide(ILInterpreter.StackValue a, ILInterpreter.StackValue b, bool isUnsigned)
		{
			int result;
			if (isUnsigned)
			{
				uint dividend = a.ToUInt32();
				uint divisor = b.ToUInt32();
				result = (int)(dividend / divisor);
			}
			else
			{
				int dividend = a.ToInt322();
				int divisor = b.ToInt322();
				result = dividend / divisor;
			}
			return new ILInterpreter.Int32Value(result);
		}
		public override char ToChar()
		{
			// The cast keeps only the low 16 bits of za, so 65601 becomes 'A' (65).
			return (char)this.za;
		}
		public override float ToSingle()
		{
			return (float)this.za;
		}
		public override byte ToByte()
		{
			return (byte)this.za;
		}
		public override ulong ToUInt64()
		{
			// The value is zero-extended through uint rather than sign-extended, so -1 becomes
			// 4294967295, not 18446744073709551615.
			return (uint)this.za;
		}
		/// <summary>
		/// Like Divide, the unsigned path reads the bits as uint and stores the remainder back as
		/// int. A zero divisor throws DivideByZeroException.
		/// </summary>
		public static ILInterpreter.StackValue Remainder(ILInterpreter.StackValue a, ILInterpreter.StackValue b, bool isUnsigned)
		{
			if (isUnsigned)
			{
				uint dividend = a.ToUInt32();
				uint divisor = b.ToUInt32();
				return new ILInterpreter.Int32Value((int)(dividend % divisor));
			}
			int signedDividend = a.ToInt322();
			int signedDivisor = b.ToInt322();
			return new ILInterpreter.Int32Value(signedDividend % signedDivisor);
		}
		public override IntPtr ToIntPtr()
		{
			return new IntPtr(this.za);
		}
		/// <summary>
		/// A new instance is returned so that a later SetRawValue on either copy leaves the other
		/// unchanged.
		/// </summary>
		public override ILInterpreter.StackValue Copy()
		{
			return new ILInterpreter.Int32Value(this.za);
		}
		public override UIntPtr ToUIntPtr()
		{
			// Going through uint means -1 becomes 0xFFFFFFFF instead of a sign-extended
			// pointer-sized value.
			return new UIntPtr((uint)this.za);
		}
		/// <summary>
		/// Reinterprets the same 32 bits as a UInt32Value, so -1 resolves to 4294967295.
		/// SingleValue.Multiply uses this to get the unsigned reading of an operand.
		/// </summary>
		public override ILInterpreter.StackValue Resolve()
		{
			return new ILInterpreter.UInt32Value((uint)this.za);
		}
		/// <summary>
		/// When checkOverflow is set, an overflow throws OverflowException. Otherwise the sum
		/// wraps. For example, unsigned 4294967295 + 1 throws when checked and gives 0 when
		/// unchecked. Unsigned results are stored as int with the same bits.
		/// </summary>
		public static ILInterpreter.StackValue AddValues(ILInterpreter.StackValue a, ILInterpreter.StackValue b, bool checkOverflow, bool isUnsigned)
		{
			int result;
			if (isUnsigned)
			{
				uint left = a.ToUInt32();
				uint right = b.ToUInt32();
				uint sum = checkOverflow ? checked(left + right) : left + right;
				result = (int)sum;
			}
			else
			{
				int left = a.ToInt322();
				int right = b.ToInt322();
				result = checkOverflow ? checked(left + right) : left + right;
			}
			return new ILInterpreter.Int32Value(result);
		}
		public static ILInterpreter.StackValue ShiftLeft(ILInterpreter.StackValue a, ILInterpreter.StackValue b)
		{
			int value = a.ToInt322();
			int shift = b.ToInt322();
			// Masking with 31 keeps the shift count in 0..31, so a count of 33 shifts by 1.
			return new ILInterpreter.Int32Value(value << (shift & 31));
		}
		public override Type GetValueType()
		{
			return typeof(int);
		}
		/// <summary>
		/// Follows the same pattern as AddValues. For example, unsigned 65536 * 65536 throws when
		/// checked and gives 0 when unchecked.
		/// </summary>
		public static ILInterpreter.StackValue Multiply(ILInterpreter.StackValue a, ILInterpreter.StackValue b, bool checkOverflow, bool isUnsigned)
		{
			int result;
			if (isUnsigned)
			{
				uint left = a.ToUInt32();
				uint right = b.ToUInt32();
				uint product = checkOverflow ? checked(left * right) : left * right;
				result = (int)product;
			}
			else
			{
				int left = a.ToInt322();
				int right = b.ToInt322();
				result = checkOverflow ? checked(left * right) : left * right;
			}
			return new ILInterpreter.Int32Value(result);
		}
		public static ILInterpreter.StackValue Xor(ILInterpreter.StackValue a, ILInterpreter.StackValue b)
		{
			int left = a.ToInt322();
			int right = b.ToInt322();
			return new ILInterpreter.Int32Value(left ^ right);
		}
		public static ILInterpreter.StackValue OnesComplement(ILInterpreter.StackValue a)
		{
			return new ILInterpreter.Int32Value(~a.ToInt322());
		}
		public override ushort ToUInt16()
		{
			return (ushort)this.za;
		}
		public Int32Value(int a)
		{
			this.za = a;
		}
	}
	private sealed class Int64Value : ILInterpreter.ValueAccessorBase
	{
		private long longValue;
		public override double ToDouble()
		{
			return (double)this.longValue;
		}
		public override TypeCode GetTypeCode()
		{
			return TypeCode.Int64;
		}
		/// <summary>
		/// Unsigned subtraction reads both operands as ulong. For example, 0 - 1 throws
		/// OverflowException when checked, and otherwise wraps to ulong.MaxValue, which is stored
		/// as -1.
		/// </summary>
		public static ILInterpreter.StackValue Subtract(ILInterpreter.StackValue a, ILInterpreter.StackValue b, bool checkOverflow, bool isUnsigned)
		{
			long result;
			if (isUnsigned)
			{
				ulong left = a.ToUInt64();
				ulong right = b.ToUInt64();
				ulong difference = checkOverflow ? checked(left - right) : left - right;
				result = (long)difference;
			}
			else
			{
				long left = a.ToInt642();
				long right = b.ToInt642();
				result = checkOverflow ? checked(left - right) : left - right;
			}
			return new ILInterpreter.Int64Value(result);
		}
		public override short ToInt16()
		{
			return (short)this.longValue;
		}
		public static ILInterpreter.StackValue Xor(ILInterpreter.StackValue a, ILInterpreter.StackValue b)
		{
			long left = a.ToInt642();
			long right = b.ToInt642();
			return new ILInterpreter.Int64Value(left ^ right);
		}
		/// <summary>
		/// The unsigned path shifts in zeros, while the signed path copies the sign bit. For
		/// example, -8 &gt;&gt; 1 gives -4 signed, but 0x7FFFFFFFFFFFFFFC unsigned. Only the low 6
		/// bits of the count are used, so 65 shifts by 1.
		/// </summary>
		public static ILInterpreter.StackValue ShiftRight(ILInterpreter.StackValue a, ILInterpreter.StackValue b, bool isUnsigned)
		{
			if (isUnsigned)
			{
				ulong unsignedValue = a.ToUInt64();
				int unsignedShift = b.ToInt322();
				return new ILInterpreter.Int64Value((long)(unsignedValue >> (unsignedShift & 63)));
			}
			long value = a.ToInt642();
			int shift = b.ToInt322();
			return new ILInterpreter.Int64Value(value >> (shift & 63));
		}
		public static ILInterpreter.StackValue Remainder(ILInterpreter.StackValue a, ILInterpreter.StackValue b, bool isUnsigned)
		{
			if (isUnsigned)
			{
				ulong dividend = a.ToUInt64();
				ulong divisor = b.ToUInt64();
				return new ILInterpreter.Int64Value((long)(dividend % divisor));
			}
			long signedDividend = a.ToInt642();
			long signedDivisor = b.ToInt642();
			return new ILInterpreter.Int64Value(signedDividend % signedDivisor);
		}
		/// <summary>
		/// Yields an Int32Value of 16 when the operands are equal, 4 when left is smaller, and 64
		/// when left is larger. Signedness changes the outcome. For example, -1 against 1 gives 4
		/// signed, but 64 unsigned, because -1 reads as ulong.MaxValue.
		/// </summary>
		public static ILInterpreter.StackValue Compare(ILInterpreter.StackValue a, ILInterpreter.StackValue b, bool isUnsigned)
		{
			int result;
			if (isUnsigned)
			{
				ulong left = a.ToUInt64();
				ulong right = b.ToUInt64();
				if (left == right)
				{
					result = 16;
				}
				else if (left <= right)
				{
					result = 4;
				}
				else
				{
					result = 64;
				}
			}
			else
			{
				long left = a.ToInt642();
				long right = b.ToInt642();
				if (left == right)
				{
					result = 16;
				}
				else if (left <= right)
				{
					result = 4;
				}
				else
				{
					result = 64;
				}
			}
			return new ILInterpreter.Int32Value(result);
		}
		public static ILInterpreter.StackValue OnesComplement(ILInterpreter.StackValue a)
		{
			return new ILInterpreter.Int64Value(~a.ToInt642());
		}
		/// <summary>
		/// The long is boxed, so callers receive an object and not the field itself.
		/// </summary>
		public override object GetRawValue()
		{
			return this.longValue;
		}
		public override float ToSingle()
		{
			return (float)this.longValue;
		}
		public override long ToInt642()
		{
			return this.longValue;
		}
		public override byte ToByte()
		{
			return (byte)this.longValue;
		}
		public static ILInterpreter.StackValue BitwiseOr(ILInterpreter.StackValue a, ILInterpreter.StackValue b)
		{
			long left = a.ToInt642();
			long right = b.ToInt642();
			return new ILInterpreter.Int64Value(left | right);
		}
		/// <summary>
		/// Reinterprets the bits, so -1 becomes 18446744073709551615.
		/// </summary>
		public override ulong ToUInt64()
		{
			return (ulong)this.longValue;
		}
		public static ILInterpreter.StackValue Negate(ILInterpreter.StackValue a)
		{
			return new ILInterpreter.Int64Value(-a.ToInt642());
		}
		public static ILInterpreter.StackValue ShiftLeft(ILInterpreter.StackValue a, ILInterpreter.StackValue b)
		{
			long value = a.ToInt642();
			int shift = b.ToInt322();
			return new ILInterpreter.Int64Value(value << (shift & 63));
		}
		/// <summary>
		/// Mirrors Add. A checked overflow throws OverflowException, and an unchecked one keeps the
		/// low 64 bits. Unsigned products are stored as long with the same bits.
		/// </summary>
		public static ILInterpreter.StackValue Multiply(ILInterpreter.StackValue a, ILInterpreter.StackValue b, bool checkOverflow, bool isUnsigned)
		{
			long result;
			if (isUnsigned)
			{
				ulong left = a.ToUInt64();
				ulong right = b.ToUInt64();
				ulong product = checkOverflow ? checked(left * right) : left * right;
				result = (long)product;
			}
			else
			{
				long left = a.ToInt642();
				long right = b.ToInt642();
				result = checkOverflow ? checked(left * right) : left * right;
			}
			return new ILInterpreter.Int64Value(result);
		}
		public static ILInterpreter.StackValue BitwiseAnd(ILInterpreter.StackValue a, ILInterpreter.StackValue b)
		{
			long left = a.ToInt642();
			long right = b.ToInt642();
			return new ILInterpreter.Int64Value(left & right);
		}
		/// <summary>
		/// Keeps only the low 32 bits, so 4294967297 becomes 1.
		/// </summary>
		public override int ToInt322()
		{
			return (int)this.longValue;
		}
		public override ILInterpreter.StackValue Copy()
		{
			return new ILInterpreter.Int64Value(this.longValue);
		}
		public override char ToChar()
		{
			return (char)this.longValue;
		}
		public override sbyte ToSByte()
		{
			return (sbyte)this.longValue;
		}
		/// <summary>
		/// In unsigned mode both operands are read as ulong. For example, ulong.MaxValue + 1 throws
		/// when checked, and gives 0 when unchecked.
		/// </summary>
		public static ILInterpreter.StackValue Add(ILInterpreter.StackValue a, ILInterpreter.StackValue b, bool checkOverflow, bool isUnsigned)
		{
			long result;
			if (isUnsigned)
			{
				ulong left = a.ToUInt64();
				ulong right = b.ToUInt64();
				ulong sum = checkOverflow ? checked(left + right) : left + right;
				result = (long)sum;
			}
			else
			{
				long left = a.ToInt642();
				long right = b.ToInt642();
				result = checkOverflow ? checked(left + right) : left + right;
			}
			return new ILInterpreter.Int64Value(result);
		}
		/// <summary>
		/// On a 4-byte platform the value is first cut to its low 32 bits. This is needed because
		/// UIntPtr rejects a ulong that does not fit in 32 bits with OverflowException.
		/// </summary>
		public override UIntPtr ToUIntPtr()
		{
			long pointerValue;
			if (UIntPtr.Size != 4)
			{
				pointerValue = this.longValue;
			}
			else
			{
				pointerValue = (uint)this.longValue;
			}
			return new UIntPtr((ulong)pointerValue);
		}
		/// <summary>
		/// A zero divisor throws DivideByZeroException. In unsigned mode -2 / 2 reads as
		/// 18446744073709551614 / 2, which gives 9223372036854775807 instead of -1.
		/// </summary>
		public static ILInterpreter.StackValue Divide(ILInterpreter.StackValue a, ILInterpreter.StackValue b, bool isUnsigned)
		{
			long result;
			if (isUnsigned)
			{
				ulong dividend = a.ToUInt64();
				ulong divisor = b.ToUInt64();
				result = (long)(dividend / divisor);
			}
			else
			{
				long dividend = a.ToInt642();
				long divisor = b.ToInt642();
				result = dividend / divisor;
			}
			return new ILInterpreter.Int64Value(result);
		}
		/// <summary>
		/// On a 4-byte platform the long is truncated to int first, because the IntPtr(long)
		/// constructor throws OverflowException there for values outside the int range.
		/// </summary>
		public override IntPtr ToIntPtr()
		{
			long pointerValue;
			if (IntPtr.Size == 4)
			{
				pointerValue = (int)this.longValue;
			}
			else
			{
				pointerValue = this.longValue;
			}
			return new IntPtr(pointerValue);
		}
		public override bool ToBoolean()
		{
			return this.longValue != 0L;
		}
		public override uint ToUInt32()
		{
			return (uint)this.longValue;
		}
		/// <summary>
		/// Convert.ToInt64 returns 0 for null and throws for objects it cannot convert. It rounds
		/// fractional numbers to the nearest even integer, so 2.5 is stored as 2 and 3.5 as 4.
		/// </summary>
		public override void SetRawValue(object a)
		{
			this.longValue = Convert.ToInt64(a);
		}
		/// <summary>
		/// Goes through ToIntPtr, so on a 4-byte platform the pointer comes from the low 32 bits
		/// only.
		/// </summary>
		public override unsafe void* ToPointer2()
		{
			IntPtr pointer = this.ToIntPtr();
			return pointer.ToPointer();
		}
		public override ushort ToUInt16()
		{
			return (ushort)this.longValue;
		}
		/// <summary>
		/// Reinterprets the same 64 bits as a UInt64Value, so -1 resolves to ulong.MaxValue.
		/// </summary>
		public override ILInterpreter.StackValue Resolve()
		{
			return new ILInterpreter.UInt64Value((ulong)this.longValue);
		}
		public Int64Value(long a)
		{
			this.longValue = a;
		}
	}
	private sealed partial class SingleValue : ILInterpreter.ValueAccessorBase
	{
		private float singleValue;
		public override object GetRawValue()
		{
			return this.singleValue;
		}
		/// <summary>
		/// checkOverflow is not read here. When isUnsigned is set, each operand is first passed
		/// through Resolve, so the float comes from its unsigned reading, and an Int32Value holding
		/// -1 takes part as its UInt32Value form.
		/// </summary>
		public static ILInterpreter.StackValue Multiply(ILInterpreter.StackValue a, ILInterpreter.StackValue b, bool checkOverflow, bool isUnsigned)
		{
			ILInterpreter.StackValue leftSource = isUnsigned ? a.Resolve() : a;
			float left = leftSource.ToSingle();
			ILInterpreter.StackValue rightSource = isUnsigned ? b.Resolve() : b;
			float right = rightSource.ToSingle();
			return new ILInterpreter.SingleValue(left * right);
		}
		public override sbyte ToSByte()
		{
			return (sbyte)this.singleValue;
		}
		public override byte ToByte()
		{
			return (byte)this.singleValue;
		}
		/// <summary>
		/// Convert.ToSingle returns 0 for null and throws for an object it cannot convert.
		/// </summary>
		public override void SetRawValue(object a)
		{
			this.singleValue = Convert.ToSingle(a);
		}
		public override char ToChar()
		{
			// The float goes through ushort before char, so 65.7f becomes 'A'.
			return (char)(ushort)this.singleValue;
		}
		public override ILInterpreter.StackValue Copy()
		{
			return new ILInterpreter.SingleValue(this.singleValue);
		}
		public override bool ToBoolean()
		{
			// Convert.ToBoolean on a float is true for any nonzero value, so 0.0f gives false and
			// 0.5f gives true.
			return Convert.ToBoolean(this.singleValue);
		}
	}
}
