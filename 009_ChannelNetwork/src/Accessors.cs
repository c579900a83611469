/*
 * Typed holder classes each wrap one primitive or string value and convert it to other primitive
 * types by plain casts. The static operations read their operands through the holder's own
 * conversion, first passing each one through AsValue when the unsigned flag is set, and then
 * compute in float or double. They return a fresh holder and leave the operands unchanged. Compare
 * encodes its result as an Int32Value flag. ConvertToType is the checked path: it throws where the
 * plain To methods truncate or wrap.
 */
using System;

public partial class Accessors
{
	private sealed partial class LongValue : AccessorBase
	{
		public static StackValue ShiftLeft(StackValue value, StackValue count)
		{
			long number = value.ToInt642();
			// Masking keeps the shift in 0..63, so a count of 65 shifts by 1. This matches how C#
			// already treats long shifts.
			int shift = count.ToInt322() & 63;
			// For example, a value of 1 with a count of 63 gives long.MinValue, because the bit
			// lands in the sign position.
			return new LongValue(number << shift);
		}

		public override byte ToByte()
		{
			// In an unchecked context only the low 8 bits survive, so 0x1FF becomes 0xFF.
			return (byte)longValue;
		}

		public static StackValue BitwiseNot(StackValue value)
		{
			// This is a two's complement inversion, so 0 becomes -1 and 5 becomes -6.
			return new LongValue(~value.ToInt642());
		}
	}

	private sealed partial class FloatValue : AccessorBase
	{
		private float floatValue;

		public override char ToChar()
		{
			// The value passes through ushort first, so the fraction is dropped before the
			// character is formed. For example, 65.7f becomes 65, which is 'A'.
			return (char)(ushort)floatValue;
		}

		public override bool ToBoolean()
		{
			// Any nonzero value gives true, including NaN, because NaN compares unequal to zero.
			return Convert.ToBoolean(floatValue);
		}

		public override long ToInt642()
		{
			// The cast truncates toward zero, so -2.9f gives -2.
			return (long)floatValue;
		}

		public override double ToDouble()
		{
			return floatValue;
		}

		public override ulong ToUInt64()
		{
			return (ulong)floatValue;
		}

		public override uint ToUInt32()
		{
			return (uint)floatValue;
		}

		public static StackValue Subtract(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
		{
			// With isUnsigned set, each operand is first replaced by its AsValue form and only
			// then read as a float.
			float first = (isUnsigned ? left.AsValue() : left).ToSingle();
			float second = (isUnsigned ? right.AsValue() : right).ToSingle();
			return new FloatValue(first - second);
		}

		public static StackValue Negate(StackValue value)
		{
			return new FloatValue(-value.ToSingle());
		}

		public override ushort ToUInt16()
		{
			return (ushort)floatValue;
		}

		public static StackValue Add(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
		{
			float first = (isUnsigned ? left.AsValue() : left).ToSingle();
			float second = (isUnsigned ? right.AsValue() : right).ToSingle();
			return new FloatValue(first + second);
		}

		public override object GetRawValue()
		{
			return floatValue;
		}

		public static StackValue Multiply(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
		{
			float first = (isUnsigned ? left.AsValue() : left).ToSingle();
			float second = (isUnsigned ? right.AsValue() : right).ToSingle();
			return new FloatValue(first * second);
		}

		public override IntPtr ToIntPtr()
		{
			// In a 32-bit process the value goes through int, so the result has pointer width.
			long value = IntPtr.Size == 4 ? (int)floatValue : (long)floatValue;
			return new IntPtr(value);
		}

		public static StackValue Compare(StackValue left, StackValue right, bool isUnsigned)
		{
			// The results are 32 for equal, 1 for greater and 64 otherwise. Any comparison with
			// NaN is false, so a NaN operand yields 64. For example, 3 against 2 gives 1.
			float first = (isUnsigned ? left.AsValue() : left).ToSingle();
			float second = (isUnsigned ? right.AsValue() : right).ToSingle();
			int flags;
			if (first == second) {
				flags = 32;
			}
			else if (first > second) {
				flags = 1;
			}
			else {
				flags = 64;
			}
			return new Int32Value(flags);
		}

		public override float ToSingle()
		{
			return floatValue;
		}

		public override UIntPtr ToUIntPtr()
		{
			ulong value = IntPtr.Size == 4 ? (uint)floatValue : (ulong)floatValue;
			return new UIntPtr(value);
		}

		public override int ToInt322()
		{
			return (int)floatValue;
		}

		public override object ConvertToType(Type type, bool unsignedSource)
		{
			if (type == typeof(IntPtr)) {
				// Unlike ToIntPtr, these checked casts throw OverflowException when the value is
				// out of range or NaN.
				return new IntPtr(checked((long)floatValue));
			}
			if (type == typeof(UIntPtr)) {
				return new UIntPtr(checked((ulong)floatValue));
			}
			switch (Type.GetTypeCode(type)) {
			case TypeCode.SByte:
				// With an unsigned source the value must fit uint before it is narrowed to sbyte.
				// So any negative float throws here, and so does 200f.
				return unsignedSource ? checked((sbyte)(uint)floatValue) : checked((sbyte)floatValue);
			case TypeCode.Byte:
				return checked((byte)floatValue);
			case TypeCode.Int16:
				return unsignedSource ? checked((short)(uint)floatValue) : checked((short)floatValue);
			case TypeCode.UInt16:
				return checked((ushort)floatValue);
			case TypeCode.Int32:
				return checked((int)floatValue);
			case TypeCode.UInt32:
				return checked((uint)floatValue);
			case TypeCode.Int64:
				return checked((long)floatValue);
			case TypeCode.UInt64:
				return checked((ulong)floatValue);
			// Any type code not listed, including Single and Double, throws
			// ArgumentException.
			default:
				throw new ArgumentException();
			}
		}

		public override void SetRawValue(object value)
		{
			// Convert.ToSingle accepts other numeric types and numeric strings, and it turns null
			// into 0.
			floatValue = Convert.ToSingle(value);
		}

		public override byte ToByte()
		{
			return (byte)floatValue;
		}

		public override short ToInt16()
		{
			return (short)floatValue;
		}

		public override StackValue Clone()
		{
			return new FloatValue(floatValue);
		}

		public override sbyte ToSByte()
		{
			return (sbyte)floatValue;
		}

		public override TypeCode GetTypeCode()
		{
			return TypeCode.Single;
		}

		public static StackValue Divide(StackValue left, StackValue right, bool isUnsigned)
		{
			float first = (isUnsigned ? left.AsValue() : left).ToSingle();
			float second = (isUnsigned ? right.AsValue() : right).ToSingle();
			// Float division never throws. Dividing by zero gives an infinity, or NaN for 0/0.
			return new FloatValue(first / second);
		}
	}

	private sealed partial class DoubleValue : AccessorBase
	{
		private double doubleValue;

		public static StackValue Negate(StackValue value)
		{
			return new DoubleValue(-value.ToDouble());
		}

		public static StackValue Add(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
		{
			double first = (isUnsigned ? left.AsValue() : left).ToDouble();
			double second = (isUnsigned ? right.AsValue() : right).ToDouble();
			return new DoubleValue(first + second);
		}

		public override void SetRawValue(object value)
		{
			// This is a direct unbox, so only a boxed double is accepted. A boxed float or int
			// throws InvalidCastException, and null throws NullReferenceException.
			doubleValue = (double)value;
		}

		public override object GetRawValue()
		{
			return doubleValue;
		}

		public override uint ToUInt32()
		{
			return (uint)doubleValue;
		}

		public override byte ToByte()
		{
			return (byte)doubleValue;
		}

		public override bool ToBoolean()
		{
			// Any nonzero value, including NaN, gives true.
			return Convert.ToBoolean(doubleValue);
		}

		public override ushort ToUInt16()
		{
			return (ushort)doubleValue;
		}

		public override ulong ToUInt64()
		{
			return (ulong)doubleValue;
		}

		public static StackValue Divide(StackValue left, StackValue right, bool isUnsigned)
		{
			double first = (isUnsigned ? left.AsValue() : left).ToDouble();
			double second = (isUnsigned ? right.AsValue() : right).ToDouble();
			// As with floats, division by zero gives an infinity or NaN rather than an exception.
			return new DoubleValue(first / second);
		}

		public override StackValue Clone()
		{
			// The copy is independent, so changing its raw value leaves this holder untouched.
			return new DoubleValue(doubleValue);
		}

		public override IntPtr ToIntPtr()
		{
			long value = IntPtr.Size == 4 ? (int)doubleValue : (long)doubleValue;
			return new IntPtr(value);
		}

		public override double ToDouble()
		{
			return doubleValue;
		}

		public static StackValue Multiply(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
		{
			double first = (isUnsigned ? left.AsValue() : left).ToDouble();
			double second = (isUnsigned ? right.AsValue() : right).ToDouble();
			return new DoubleValue(first * second);
		}

		public static StackValue Subtract(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
		{
			double first = (isUnsigned ? left.AsValue() : left).ToDouble();
			double second = (isUnsigned ? right.AsValue() : right).ToDouble();
			return new DoubleValue(first - second);
		}

		public override float ToSingle()
		{
			// Narrowing rounds to the nearest float. Values beyond the float range become
			// infinity.
			return (float)doubleValue;
		}

		public override long ToInt642()
		{
			return (long)doubleValue;
		}

		public override char ToChar()
		{
			return (char)(ushort)doubleValue;
		}

		public override int ToInt322()
		{
			return (int)doubleValue;
		}

		public override sbyte ToSByte()
		{
			return (sbyte)doubleValue;
		}

		public override TypeCode GetTypeCode()
		{
			return TypeCode.Double;
		}

		public override UIntPtr ToUIntPtr()
		{
			ulong value = IntPtr.Size == 4 ? (uint)doubleValue : (ulong)doubleValue;
			return new UIntPtr(value);
		}

		public override short ToInt16()
		{
			return (short)doubleValue;
		}

		public static StackValue Compare(StackValue left, StackValue right, bool isUnsigned)
		{
			// This follows the same flag scheme as the float version: 32 for equal, 1 for greater,
			// and 64 for less or NaN.
			double first = (isUnsigned ? left.AsValue() : left).ToDouble();
			double second = (isUnsigned ? right.AsValue() : right).ToDouble();
			int flags;
			if (first == second) {
				flags = 32;
			}
			else if (first > second) {
				flags = 1;
			}
			else {
				flags = 64;
			}
			return new Int32Value(flags);
		}
	}

	private sealed partial class StringValue : AccessorBase
	{
		private string stringValue;

		public override void SetRawValue(object value)
		{
			// Null is kept as null. Any other value goes through Convert.ToString, so 5 becomes
			// "5".
			stringValue = value != null ? Convert.ToString(value) : null;
		}

		public override TypeCode GetTypeCode()
		{
			// A string reports TypeCode.Object rather than TypeCode.String.
			return TypeCode.Object;
		}

		public override bool ToBoolean()
		{
			// Any non-null string counts as true, whatever its content.
			return stringValue != null;
		}

		public override string ToString()
		{
			// This returns null when no string is held, unlike the usual ToString contract.
			return stringValue;
		}

		public override StackValue Clone()
		{
			return new StringValue(stringValue);
		}

		public override object GetRawValue()
		{
			return stringValue;
		}
	}

	private sealed partial class ShortValue : StackValue
	{
		private short shortValue;

		public override StackValue Clone()
		{
			return new ShortValue(shortValue);
		}

		public override object GetRawValue()
		{
			return shortValue;
		}

		public override sbyte ToSByte()
		{
			// Only the low 8 bits are kept, so 300 (0x12C) becomes 44.
			return (sbyte)shortValue;
		}

		public override byte ToByte()
		{
			return (byte)shortValue;
		}

		public override ushort ToUInt16()
		{
			// The bit pattern is reinterpreted, so -1 becomes 65535.
			return (ushort)shortValue;
		}

		public override uint ToUInt32()
		{
			// The value is sign-extended first, so -1 becomes 4294967295.
			return (uint)shortValue;
		}

		public override int ToInt322()
		{
			return shortValue;
		}

		public override AccessorBase AsTypedValue()
		{
			// A short is widened to a 32-bit holder, because this class derives from StackValue
			// and not from AccessorBase.
			return new Int32Value(ToInt322());
		}

		public override short ToInt16()
		{
			return shortValue;
		}

		public override void SetRawValue(object value)
		{
			// Convert.ToInt16 throws OverflowException for values outside the short range, such as
			// 40000.
			shortValue = Convert.ToInt16(value);
		}
	}

	private sealed partial class UShortValue : StackValue
	{
		private ushort ushortValue;

		public override short ToInt16()
		{
			// The bit pattern is reinterpreted, so 65535 becomes -1.
			return (short)ushortValue;
		}

		public override StackValue Clone()
		{
			return new UShortValue(ushortValue);
		}
	}
}
