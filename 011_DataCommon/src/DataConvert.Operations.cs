/*
 * Implements arithmetic, bitwise and comparison operations and numeric conversions for stack
 * values that hold a 64-bit integer, a float or a double. Each static operator reads its operands
 * through the StackValue Read accessors, so an operand of any value kind can be used. It computes
 * in the target representation and wraps the result in a new value object. The isUnsigned flag
 * reads the integer operands as ulong; in the float and double operators it converts each operand
 * through ToUnsigned first. The instance overrides convert the stored field to narrower integers,
 * pointers or a boxed object.
 */
using System;

public partial class ValueTypes
{
	private sealed partial class Int64Value : AccessorBase
	{
		public static StackValue Multiply(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
		{
			long result;
			if (isUnsigned)
			{
				ulong leftValue = left.ReadUInt64();
				ulong rightValue = right.ReadUInt64();
				// A checked product beyond ulong range throws OverflowException, e.g. 2^32 * 2^32;
				// the unchecked product wraps to 0. The ulong result is then stored bit for bit in
				// a long.
				result = checkOverflow ? (long)checked(leftValue * rightValue) : (long)unchecked(leftValue * rightValue);
			}
			else
			{
				long leftValue = left.ReadInt64();
				long rightValue = right.ReadInt64();
				// The checked path throws on signed overflow, e.g. long.MaxValue * 2, while the
				// unchecked path wraps that case to -2.
				result = checkOverflow ? checked(leftValue * rightValue) : unchecked(leftValue * rightValue);
			}
			return new Int64Value(result);
		}

		public static StackValue BitwiseNot(StackValue value)
		{
			// Complements all 64 bits, so 0 becomes -1 and 5 becomes -6.
			return new Int64Value(~value.ReadInt64());
		}

		/// <summary>
		/// Builds a new instance holding the same number, so changing the returned value leaves
		/// this one unchanged.
		/// </summary>
		public override StackValue Dereference()
		{
			return new Int64Value(longValue);
		}

		public override int ReadInt32()
		{
			// Keeps only the low 32 bits, e.g. 0x1_0000_0005 reads as 5.
			return (int)longValue;
		}

		public override byte ReadByte()
		{
			return (byte)longValue;
		}

		public static StackValue Subtract(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
		{
			long result;
			if (isUnsigned)
			{
				ulong leftValue = left.ReadUInt64();
				ulong rightValue = right.ReadUInt64();
				// Unsigned checked subtraction throws when right exceeds left, e.g. 1 - 2; the
				// unchecked path gives ulong.MaxValue, which is stored as -1.
				result = checkOverflow ? (long)checked(leftValue - rightValue) : (long)unchecked(leftValue - rightValue);
			}
			else
			{
				long leftValue = left.ReadInt64();
				long rightValue = right.ReadInt64();
				result = checkOverflow ? checked(leftValue - rightValue) : unchecked(leftValue - rightValue);
			}
			return new Int64Value(result);
		}

		public static StackValue BitwiseAnd(StackValue left, StackValue right)
		{
			long leftValue = left.ReadInt64();
			long rightValue = right.ReadInt64();
			return new Int64Value(leftValue & rightValue);
		}

		public override Type GetNativeType()
		{
			return typeof(long);
		}

		public override void SetValue(object value)
		{
			// Convert.ToInt64 throws for input it cannot convert and rounds floating input to the
			// nearest even integer, so 2.5 becomes 2.
			longValue = Convert.ToInt64(value);
		}

		public override short ReadInt16()
		{
			return (short)longValue;
		}

		public override UIntPtr ToUIntPtr()
		{
			// On a 4-byte platform the value is cut to its low 32 bits and zero-extended, so the
			// UIntPtr constructor does not overflow; -1 becomes 0xFFFFFFFF.
			long value = UIntPtr.Size == 4 ? (uint)longValue : longValue;
			return new UIntPtr((ulong)value);
		}

		public override char ReadChar()
		{
			return (char)longValue;
		}

		public override StackValue ToUnsigned()
		{
			// Reinterprets the bits, so -1 becomes ulong.MaxValue.
			return new UInt64Value((ulong)longValue);
		}

		public override long ReadInt64()
		{
			return longValue;
		}

		public static StackValue Negate(StackValue value)
		{
			// In an unchecked context, negating long.MinValue gives long.MinValue again.
			return new Int64Value(-value.ReadInt64());
		}

		public override ulong ReadUInt64()
		{
			return (ulong)longValue;
		}

		public override ushort ReadUInt16()
		{
			return (ushort)longValue;
		}

		public override float ReadSingle()
		{
			// Implicit conversion rounds beyond 24 bits of precision, e.g. 16777217 reads as
			// 16777216.
			return longValue;
		}

		/// <summary>
		/// Has no overflow flag: a zero divisor throws DivideByZeroException, and signed
		/// long.MinValue / -1 throws OverflowException. Unsigned ulong.MaxValue / 2 is stored as
		/// long.MaxValue.
		/// </summary>
		public static StackValue Divide(StackValue left, StackValue right, bool isUnsigned)
		{
			long result;
			if (isUnsigned)
			{
				ulong leftValue = left.ReadUInt64();
				ulong rightValue = right.ReadUInt64();
				result = (long)(leftValue / rightValue);
			}
			else
			{
				long leftValue = left.ReadInt64();
				long rightValue = right.ReadInt64();
				result = leftValue / rightValue;
			}
			return new Int64Value(result);
		}

		public override object GetValue()
		{
			return longValue;
		}

		public override uint ReadUInt32()
		{
			return (uint)longValue;
		}

		public override unsafe void* AsPointer()
		{
			return ToIntPtr().ToPointer();
		}

		public override IntPtr ToIntPtr()
		{
			// On a 4-byte platform the value is cut to int and sign-extended, so the IntPtr
			// constructor does not overflow.
			long value = IntPtr.Size == 4 ? (int)longValue : longValue;
			return new IntPtr(value);
		}

		public Int64Value(long value)
		{
			longValue = value;
		}
	}

	private sealed partial class SingleValue : AccessorBase
	{
		/// <summary>
		/// Holds the value that every read, conversion and GetValue works from.
		/// </summary>
		private float floatValue;

		public static StackValue Multiply(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
		{
			// With isUnsigned, an Int64Value of -1 is read as about 1.8e19 rather than -1. Float
			// overflow gives infinity instead of an exception.
			float leftValue = (isUnsigned ? left.ToUnsigned() : left).ReadSingle();
			float rightValue = (isUnsigned ? right.ToUnsigned() : right).ReadSingle();
			return new SingleValue(leftValue * rightValue);
		}

		public static StackValue Add(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
		{
			float leftValue = (isUnsigned ? left.ToUnsigned() : left).ReadSingle();
			float rightValue = (isUnsigned ? right.ToUnsigned() : right).ReadSingle();
			return new SingleValue(leftValue + rightValue);
		}

		public override void SetValue(object value)
		{
			floatValue = Convert.ToSingle(value);
		}

		public static StackValue Divide(StackValue left, StackValue right, bool isUnsigned)
		{
			float leftValue = (isUnsigned ? left.ToUnsigned() : left).ReadSingle();
			float rightValue = (isUnsigned ? right.ToUnsigned() : right).ReadSingle();
			// Division by zero gives infinity, or NaN for 0/0, rather than throwing.
			return new SingleValue(leftValue / rightValue);
		}

		public override UIntPtr ToUIntPtr()
		{
			// A 4-byte platform goes through uint, so the value fits the UIntPtr constructor
			// there.
			ulong value = IntPtr.Size != 4 ? (ulong)floatValue : (uint)floatValue;
			return new UIntPtr(value);
		}

		public override Type GetNativeType()
		{
			return typeof(float);
		}

		public static StackValue Subtract(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
		{
			float leftValue = (isUnsigned ? left.ToUnsigned() : left).ReadSingle();
			float rightValue = (isUnsigned ? right.ToUnsigned() : right).ReadSingle();
			return new SingleValue(leftValue - rightValue);
		}

		public override char ReadChar()
		{
			// Converts through ushort, so the char gets the same code as ReadUInt16.
			return (char)(ushort)floatValue;
		}

		public override sbyte ReadSByte()
		{
			return (sbyte)floatValue;
		}

		public override IntPtr ToIntPtr()
		{
			long value = IntPtr.Size != 4 ? (long)floatValue : (int)floatValue;
			return new IntPtr(value);
		}

		public override float ReadSingle()
		{
			return floatValue;
		}

		public static StackValue CompareTo(StackValue left, StackValue right, bool isUnsigned)
		{
			float leftValue = (isUnsigned ? left.ToUnsigned() : left).ReadSingle();
			float rightValue = (isUnsigned ? right.ToUnsigned() : right).ReadSingle();
			int result;
			// If either operand is NaN, both comparisons are false and the result is 1. Otherwise
			// equal values give 2 and a greater left operand gives 8.
			if (leftValue == rightValue)
			{
				result = 2;
			}
			else if (leftValue > rightValue)
			{
				result = 8;
			}
			else
			{
				result = 1;
			}
			return new Int32Value(result);
		}

		public override short ReadInt16()
		{
			return (short)floatValue;
		}

		public static StackValue Negate(StackValue value)
		{
			return new SingleValue(-value.ReadSingle());
		}

		public override uint ReadUInt32()
		{
			return (uint)floatValue;
		}

		public override double ReadDouble()
		{
			return floatValue;
		}

		public override TypeCode ReadTypeCode()
		{
			return TypeCode.Single;
		}

		public override bool ReadBoolean()
		{
			// Any nonzero value, NaN included, gives true.
			return Convert.ToBoolean(floatValue);
		}

		public override ushort ReadUInt16()
		{
			return (ushort)floatValue;
		}

		public override int ReadInt32()
		{
			return (int)floatValue;
		}

		public override object GetValue()
		{
			return floatValue;
		}

		public override byte ReadByte()
		{
			return (byte)floatValue;
		}

		public override ulong ReadUInt64()
		{
			return (ulong)floatValue;
		}

		public override StackValue Dereference()
		{
			return new SingleValue(floatValue);
		}

		public override long ReadInt64()
		{
			return (long)floatValue;
		}
	}

	private sealed partial class DoubleValue : AccessorBase
	{
		private double doubleValue;

		public override Type GetNativeType()
		{
			return typeof(double);
		}

		public static StackValue Subtract(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
		{
			double leftValue = (isUnsigned ? left.ToUnsigned() : left).ReadDouble();
			double rightValue = (isUnsigned ? right.ToUnsigned() : right).ReadDouble();
			return new DoubleValue(leftValue - rightValue);
		}

		public override uint ReadUInt32()
		{
			return (uint)doubleValue;
		}

		public override char ReadChar()
		{
			return (char)(ushort)doubleValue;
		}

		/// <summary>
		/// Every integer conversion here is checked, so NaN or an out-of-range value throws
		/// OverflowException instead of wrapping. With asUnsigned, SByte and Int16 go through a
		/// checked uint conversion first, so -1.0 throws, while without it -1.0 returns -1.
		/// </summary>
		public override object ReadAs(Type type, bool asUnsigned)
		{
			if (type == typeof(IntPtr))
			{
				return new IntPtr(checked((long)doubleValue));
			}
			if (type == typeof(UIntPtr))
			{
				return new UIntPtr(checked((ulong)doubleValue));
			}
			switch (Type.GetTypeCode(type))
			{
				case TypeCode.SByte:
					return asUnsigned ? checked((sbyte)(uint)doubleValue) : checked((sbyte)doubleValue);
				case TypeCode.Byte:
					return checked((byte)doubleValue);
				case TypeCode.Int16:
					return asUnsigned ? checked((short)(uint)doubleValue) : checked((short)doubleValue);
				case TypeCode.UInt16:
					return checked((ushort)doubleValue);
				case TypeCode.Int32:
					return checked((int)doubleValue);
				case TypeCode.UInt32:
					return checked((uint)doubleValue);
				case TypeCode.Int64:
					return checked((long)doubleValue);
				case TypeCode.UInt64:
					return checked((ulong)doubleValue);
				case TypeCode.Double:
					return doubleValue;
			}
			// Any type not listed above, float included, ends here.
			throw new ArgumentException();
		}

		public static StackValue CompareTo(StackValue left, StackValue right, bool isUnsigned)
		{
			// As in the float version, NaN operands fall through to result 1.
			double leftValue = (isUnsigned ? left.ToUnsigned() : left).ReadDouble();
			double rightValue = (isUnsigned ? right.ToUnsigned() : right).ReadDouble();
			int result;
			if (leftValue == rightValue)
			{
				result = 2;
			}
			else if (leftValue > rightValue)
			{
				result = 8;
			}
			else
			{
				result = 1;
			}
			return new Int32Value(result);
		}

		public override int ReadInt32()
		{
			return (int)doubleValue;
		}

		public override ulong ReadUInt64()
		{
			return (ulong)doubleValue;
		}

		public override ushort ReadUInt16()
		{
			return (ushort)doubleValue;
		}

		public override short ReadInt16()
		{
			return (short)doubleValue;
		}

		public static StackValue Multiply(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
		{
			double leftValue = (isUnsigned ? left.ToUnsigned() : left).ReadDouble();
			double rightValue = (isUnsigned ? right.ToUnsigned() : right).ReadDouble();
			return new DoubleValue(leftValue * rightValue);
		}

		public override float ReadSingle()
		{
			// A double beyond float range becomes infinity, and other values are rounded to float
			// precision.
			return (float)doubleValue;
		}

		public static StackValue Negate(StackValue value)
		{
			// Reads the operand through ReadDouble, so an integer operand is negated as a double,
			// e.g. an Int64Value of 3 becomes -3.0.
			return new DoubleValue(-value.ReadDouble());
		}

		public override long ReadInt64()
		{
			return (long)doubleValue;
		}

		public override bool ReadBoolean()
		{
			// Any nonzero value, NaN included, gives true.
			return Convert.ToBoolean(doubleValue);
		}

		public override object GetValue()
		{
			return doubleValue;
		}
	}
}
