/*
 * Holds one primitive per nested value class and converts it to other primitive types. The float
 * and double classes also supply static arithmetic and comparison helpers that return fresh value
 * objects. Each holder returns its field boxed from GetRawValue, clones itself through Copy and,
 * where SetRawValue is defined, replaces the field from an arbitrary object. The narrow integer,
 * char and boolean holders widen to Int32Value through ToEmpty, and UInt64Value widens to
 * Int64Value. Under the default unchecked context the integer narrowing casts keep only the low
 * bits instead of throwing.
 */
using System;

public partial class ConvertibleValues
{
	private sealed partial class FloatValue : EmptyValue
	{
		/// <summary>
		/// When isUnsigned is set, each operand passes through ToUnsigned before being read as
		/// float. Float division never throws on a zero divisor: 1f / 0f gives positive infinity
		/// and 0f / 0f gives NaN.
		/// </summary>
		public static ValueBase Divide(ValueBase left, ValueBase right, bool isUnsigned)
		{
			ValueBase first = isUnsigned ? left.ToUnsigned() : left;
			ValueBase second = isUnsigned ? right.ToUnsigned() : right;
			return new FloatValue(first.ToSingle() / second.ToSingle());
		}

		public static ValueBase Negate(ValueBase value)
		{
			return new FloatValue(-value.ToSingle());
		}

		/// <summary>
		/// checkOverflow is not consulted, so a product too large for float becomes infinity rather
		/// than raising an error.
		/// </summary>
		public static ValueBase Multiply(ValueBase left, ValueBase right, bool checkOverflow, bool isUnsigned)
		{
			ValueBase first = isUnsigned ? left.ToUnsigned() : left;
			ValueBase second = isUnsigned ? right.ToUnsigned() : right;
			return new FloatValue(first.ToSingle() * second.ToSingle());
		}

		public override short ToInt16()
		{
			return (short)floatValue;
		}

		/// <summary>
		/// Returns an Int32Value code: 16 when equal, 32 when left is greater, 4 otherwise. For
		/// example, 2.5 against 1.0 gives 32. If either operand is NaN, both the equality and the
		/// greater-than tests are false, so the result falls through to 4.
		/// </summary>
		public static ValueBase Compare(ValueBase left, ValueBase right, bool isUnsigned)
		{
			float first = (isUnsigned ? left.ToUnsigned() : left).ToSingle();
			float second = (isUnsigned ? right.ToUnsigned() : right).ToSingle();
			int result;
			if (first == second)
			{
				result = 16;
			}
			else if (first > second)
			{
				result = 32;
			}
			else
			{
				result = 4;
			}
			return new Int32Value(result);
		}

		/// <summary>
		/// The cast truncates toward zero, so -2.7f becomes -2.
		/// </summary>
		public override long ToInt642()
		{
			return (long)floatValue;
		}

		public override ValueBase Copy()
		{
			return new FloatValue(floatValue);
		}
	}

	private sealed partial class DoubleValue : EmptyValue
	{
		private double doubleValue;

		public override int ToInt322()
		{
			return (int)doubleValue;
		}

		/// <summary>
		/// This is an unboxing cast, not a conversion, so only a boxed double is accepted. A boxed
		/// int or float throws InvalidCastException, unlike the other holders, which go through
		/// Convert.
		/// </summary>
		public override void SetRawValue(object value)
		{
			doubleValue = (double)value;
		}

		public static ValueBase Multiply(ValueBase left, ValueBase right, bool checkOverflow, bool isUnsigned)
		{
			ValueBase first = isUnsigned ? left.ToUnsigned() : left;
			ValueBase second = isUnsigned ? right.ToUnsigned() : right;
			return new DoubleValue(first.ToDouble() * second.ToDouble());
		}

		public override short ToInt16()
		{
			return (short)doubleValue;
		}

		public override float ToSingle()
		{
			return (float)doubleValue;
		}

		public override Type ToType()
		{
			return typeof(double);
		}

		public static ValueBase Negate(ValueBase value)
		{
			return new DoubleValue(-value.ToDouble());
		}

		public override sbyte ToSByte()
		{
			return (sbyte)doubleValue;
		}

		/// <summary>
		/// Uses the same codes as the float Compare (16 equal, 32 greater, 4 otherwise), with NaN
		/// on either side also landing on 4. Operands are read at double precision, so values that
		/// differ only beyond float precision still compare as unequal here.
		/// </summary>
		public static ValueBase Compare(ValueBase left, ValueBase right, bool isUnsigned)
		{
			double first = (isUnsigned ? left.ToUnsigned() : left).ToDouble();
			double second = (isUnsigned ? right.ToUnsigned() : right).ToDouble();
			int result;
			if (first == second)
			{
				result = 16;
			}
			else if (first > second)
			{
				result = 32;
			}
			else
			{
				result = 4;
			}
			return new Int32Value(result);
		}

		/// <summary>
		/// checkOverflow is not consulted, and isUnsigned only routes each operand through
		/// ToUnsigned before the subtraction.
		/// </summary>
		public static ValueBase Subtract(ValueBase left, ValueBase right, bool checkOverflow, bool isUnsigned)
		{
			ValueBase first = isUnsigned ? left.ToUnsigned() : left;
			ValueBase second = isUnsigned ? right.ToUnsigned() : right;
			return new DoubleValue(first.ToDouble() - second.ToDouble());
		}

		public override ulong ToUInt64()
		{
			return (ulong)doubleValue;
		}

		/// <summary>
		/// IntPtr.Size is 4 in a 32-bit process, where the value is truncated through int.
		/// Otherwise it is truncated through long.
		/// </summary>
		public override IntPtr ToIntPtr()
		{
			if (IntPtr.Size != 4)
			{
				return new IntPtr((long)doubleValue);
			}
			return new IntPtr((int)doubleValue);
		}

		public static ValueBase Divide(ValueBase left, ValueBase right, bool isUnsigned)
		{
			ValueBase first = isUnsigned ? left.ToUnsigned() : left;
			ValueBase second = isUnsigned ? right.ToUnsigned() : right;
			return new DoubleValue(first.ToDouble() / second.ToDouble());
		}

		public override long ToInt642()
		{
			return (long)doubleValue;
		}

		public override TypeCode GetTypeCode()
		{
			return TypeCode.Double;
		}

		public static ValueBase Add(ValueBase left, ValueBase right, bool checkOverflow, bool isUnsigned)
		{
			ValueBase first = isUnsigned ? left.ToUnsigned() : left;
			ValueBase second = isUnsigned ? right.ToUnsigned() : right;
			return new DoubleValue(first.ToDouble() + second.ToDouble());
		}

		public override ushort ToUInt16()
		{
			return (ushort)doubleValue;
		}

		/// <summary>
		/// Goes through ushort because char is an unsigned 16-bit code unit, so 65.9 truncates to
		/// 65 and yields 'A'.
		/// </summary>
		public override char ToChar()
		{
			return (char)(ushort)doubleValue;
		}

		public override object GetRawValue()
		{
			return doubleValue;
		}

		public override double ToDouble()
		{
			return doubleValue;
		}

		public override byte ToByte()
		{
			return (byte)doubleValue;
		}

		/// <summary>
		/// Chooses the pointer width the same way as ToIntPtr, truncating through uint or ulong.
		/// </summary>
		public override UIntPtr ToUIntPtr()
		{
			if (IntPtr.Size != 4)
			{
				return new UIntPtr((ulong)doubleValue);
			}
			return new UIntPtr((uint)doubleValue);
		}

		public override ValueBase Copy()
		{
			return new DoubleValue(doubleValue);
		}

		/// <summary>
		/// Convert.ToBoolean on a double yields false only for zero and true for every other value.
		/// </summary>
		public override bool ToBoolean()
		{
			return Convert.ToBoolean(doubleValue);
		}

		public override uint ToUInt32()
		{
			return (uint)doubleValue;
		}
	}

	private sealed class StringValue : EmptyValue
	{
		/// <summary>
		/// May be null; the constructor and SetRawValue both allow it.
		/// </summary>
		private string text;

		/// <summary>
		/// Reports true for any non-null text whatever its content, and false only for null.
		/// </summary>
		public override bool ToBoolean()
		{
			return text != null;
		}

		public override Type ToType()
		{
			return typeof(string);
		}

		/// <summary>
		/// Reports TypeCode.Object rather than TypeCode.String, even though ToType returns
		/// typeof(string).
		/// </summary>
		public override TypeCode GetTypeCode()
		{
			return TypeCode.Object;
		}

		public override object GetRawValue()
		{
			return text;
		}

		/// <summary>
		/// A null input stays null; any other object is turned into text through Convert.ToString,
		/// so a boxed 42 becomes "42".
		/// </summary>
		public override void SetRawValue(object value)
		{
			text = value == null ? null : Convert.ToString(value);
		}

		/// <summary>
		/// Returns null when the held text is null, so callers must not assume a non-null result.
		/// </summary>
		public override string ToString()
		{
			return text;
		}

		public override ValueBase Copy()
		{
			return new StringValue(text);
		}

		public StringValue(string value)
		{
			text = value;
		}
	}

	private sealed partial class Int16Value : ValueBase
	{
		private short shortValue;

		public override sbyte ToSByte()
		{
			return (sbyte)shortValue;
		}

		/// <summary>
		/// A negative short is sign-extended, so -1 becomes 4294967295.
		/// </summary>
		public override uint ToUInt32()
		{
			return (uint)shortValue;
		}

		public override ValueBase Copy()
		{
			return new Int16Value(shortValue);
		}

		public override short ToInt16()
		{
			return shortValue;
		}

		public override object GetRawValue()
		{
			return shortValue;
		}

		/// <summary>
		/// Widening to int keeps every short value exactly, for example -5 stays -5.
		/// </summary>
		public override EmptyValue ToEmpty()
		{
			return new Int32Value(ToInt322());
		}

		public override byte ToByte()
		{
			return (byte)shortValue;
		}

		public override ushort ToUInt16()
		{
			return (ushort)shortValue;
		}

		/// <summary>
		/// Convert.ToInt16 throws OverflowException when the input lies outside the short range,
		/// for example 40000.
		/// </summary>
		public override void SetRawValue(object value)
		{
			shortValue = Convert.ToInt16(value);
		}

		public override int ToInt322()
		{
			return shortValue;
		}
	}

	private sealed partial class UInt16Value : ValueBase
	{
		private ushort ushortValue;

		public override int ToInt322()
		{
			return ushortValue;
		}

		public override Type ToType()
		{
			return typeof(ushort);
		}

		public override ushort ToUInt16()
		{
			return ushortValue;
		}

		/// <summary>
		/// Keeps the low 8 bits, so 200 becomes -56.
		/// </summary>
		public override sbyte ToSByte()
		{
			return (sbyte)ushortValue;
		}

		public override EmptyValue ToEmpty()
		{
			return new Int32Value(ToInt322());
		}

		public override ValueBase Copy()
		{
			return new UInt16Value(ushortValue);
		}

		/// <summary>
		/// Values above 32767 wrap negative, so 65535 becomes -1.
		/// </summary>
		public override short ToInt16()
		{
			return (short)ushortValue;
		}

		public override uint ToUInt32()
		{
			return ushortValue;
		}

		public override object GetRawValue()
		{
			return ushortValue;
		}

		public override void SetRawValue(object value)
		{
			ushortValue = Convert.ToUInt16(value);
		}

		public override byte ToByte()
		{
			return (byte)ushortValue;
		}
	}

	private sealed class BooleanValue : ValueBase
	{
		private bool boolValue;

		/// <summary>
		/// Accepts anything Convert.ToBoolean understands: nonzero numbers become true and zero
		/// becomes false.
		/// </summary>
		public override void SetRawValue(object value)
		{
			boolValue = Convert.ToBoolean(value);
		}

		public override EmptyValue ToEmpty()
		{
			return new Int32Value(ToInt322());
		}

		public override object GetRawValue()
		{
			return boolValue;
		}

		public override ValueBase Copy()
		{
			return new BooleanValue(boolValue);
		}

		/// <summary>
		/// true maps to 1 and false to 0, and ToEmpty passes this through, so a BooleanValue widens
		/// to Int32Value 1 or 0.
		/// </summary>
		public override int ToInt322()
		{
			return boolValue ? 1 : 0;
		}

		public BooleanValue(bool value)
		{
			boolValue = value;
		}
	}

	private sealed partial class CharValue : ValueBase
	{
		private char charValue;

		/// <summary>
		/// Keeps the low 8 bits of the code unit, so a code of 200 becomes -56.
		/// </summary>
		public override sbyte ToSByte()
		{
			return (sbyte)charValue;
		}

		public override void SetRawValue(object value)
		{
			charValue = Convert.ToChar(value);
		}

		public override object GetRawValue()
		{
			return charValue;
		}

		public override byte ToByte()
		{
			return (byte)charValue;
		}

		public override short ToInt16()
		{
			return (short)charValue;
		}

		/// <summary>
		/// The widened Int32Value holds the character's code, for example 'A' becomes 65.
		/// </summary>
		public override EmptyValue ToEmpty()
		{
			return new Int32Value(ToInt322());
		}

		public override ushort ToUInt16()
		{
			return charValue;
		}

		public override uint ToUInt32()
		{
			return charValue;
		}

		public override ValueBase Copy()
		{
			return new CharValue(charValue);
		}

		public override int ToInt322()
		{
			return charValue;
		}

		public override Type ToType()
		{
			return typeof(char);
		}
	}

	private sealed partial class ByteValue : ValueBase
	{
		private byte byteValue;

		public override uint ToUInt32()
		{
			return byteValue;
		}

		public override short ToInt16()
		{
			return byteValue;
		}

		public override void SetRawValue(object value)
		{
			byteValue = Convert.ToByte(value);
		}

		public override int ToInt322()
		{
			return byteValue;
		}

		public override byte ToByte()
		{
			return byteValue;
		}

		public override ushort ToUInt16()
		{
			return byteValue;
		}

		/// <summary>
		/// Byte values above 127 wrap negative, so 255 becomes -1.
		/// </summary>
		public override sbyte ToSByte()
		{
			return (sbyte)byteValue;
		}

		public override EmptyValue ToEmpty()
		{
			return new Int32Value(ToInt322());
		}

		public override ValueBase Copy()
		{
			return new ByteValue(byteValue);
		}

		public override object GetRawValue()
		{
			return byteValue;
		}
	}

	private sealed class SByteValue : ValueBase
	{
		private sbyte sbyteValue;

		public override ValueBase Copy()
		{
			return new SByteValue(sbyteValue);
		}

		/// <summary>
		/// A negative sbyte is sign-extended before reinterpretation, so -1 becomes 4294967295.
		/// </summary>
		public override uint ToUInt32()
		{
			return (uint)sbyteValue;
		}

		public override sbyte ToSByte()
		{
			return sbyteValue;
		}

		public override void SetRawValue(object value)
		{
			sbyteValue = Convert.ToSByte(value);
		}

		public override object GetRawValue()
		{
			return sbyteValue;
		}

		/// <summary>
		/// Keeps the bit pattern, so -1 becomes 255. ToUInt16 below likewise turns -1 into 65535.
		/// </summary>
		public override byte ToByte()
		{
			return (byte)sbyteValue;
		}

		public override int ToInt322()
		{
			return sbyteValue;
		}

		public override ushort ToUInt16()
		{
			return (ushort)sbyteValue;
		}

		public override short ToInt16()
		{
			return sbyteValue;
		}

		public override EmptyValue ToEmpty()
		{
			return new Int32Value(ToInt322());
		}

		public SByteValue(sbyte value)
		{
			sbyteValue = value;
		}
	}

	private sealed partial class UInt32Value : ValueBase
	{
		private uint uintValue;

		public override EmptyValue ToEmpty()
		{
			return new Int32Value(ToInt322());
		}

		public override sbyte ToSByte()
		{
			return (sbyte)uintValue;
		}

		public override byte ToByte()
		{
			return (byte)uintValue;
		}

		public override object GetRawValue()
		{
			return uintValue;
		}

		/// <summary>
		/// Values above int.MaxValue wrap negative, so 4294967295 becomes -1. Because ToEmpty
		/// builds from this method, such values also widen to a negative Int32Value.
		/// </summary>
		public override int ToInt322()
		{
			return (int)uintValue;
		}

		public override void SetRawValue(object value)
		{
			uintValue = Convert.ToUInt32(value);
		}

		public override short ToInt16()
		{
			return (short)uintValue;
		}

		public override ushort ToUInt16()
		{
			return (ushort)uintValue;
		}

		public override ValueBase Copy()
		{
			return new UInt32Value(uintValue);
		}

		public override Type ToType()
		{
			return typeof(uint);
		}

		public override uint ToUInt32()
		{
			return uintValue;
		}
	}

	private sealed partial class UInt64Value : ValueBase
	{
		private ulong ulongValue;

		/// <summary>
		/// Keeps only the low 32 bits, so 4294967296 becomes 0.
		/// </summary>
		public override int ToInt322()
		{
			return (int)ulongValue;
		}

		/// <summary>
		/// Widens to Int64Value through ToInt642 rather than Int32Value, so the full 64-bit width
		/// is carried over.
		/// </summary>
		public override EmptyValue ToEmpty()
		{
			return new Int64Value(ToInt642());
		}
	}
}
