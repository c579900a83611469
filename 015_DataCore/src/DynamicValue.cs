/*
 * Wraps floating-point and 64-bit integer numbers in Accessor subclasses that act as stack values.
 * Each wrapper holds one field and converts it to other primitive types through overrides. Static
 * operations read their operands through the StackValue conversion methods and return a new
 * wrapper, leaving the operands unchanged. When the unsigned flag is set, each operand is first
 * passed through AsValue and then converted. The floating To* methods use plain casts, while Cast
 * uses checked casts, so only Cast throws OverflowException for values that do not fit the target.
 */
using System;

public partial class DynamicValue
{
	private sealed partial class Int64Value : Accessor
	{
		/// <summary>
		/// Keeps only the low 8 bits in the default unchecked context, so a value of 300 becomes
		/// 44.
		/// </summary>
		public override byte ToByte()
		{
			return (byte)longValue;
		}

		/// <summary>
		/// The shift count is masked to 0..63, so a count of 65 shifts by 1. The left operand is
		/// read as a long through ToInt642 whatever its wrapper type.
		/// </summary>
		public static StackValue ShiftLeft(StackValue other, StackValue that)
		{
			long value = other.ToInt642();
			int shift = that.ToInt32() & 0x3F;
			return new Int64Value(value << shift);
		}
	}

	private sealed class SingleValue : Accessor
	{
		/// <summary>
		/// Holds the wrapped value. It is replaced by SetValue and read by every conversion.
		/// </summary>
		private float singleValue;

		public override float ToSingle()
		{
			return singleValue;
		}

		public override byte ToByte()
		{
			return (byte)singleValue;
		}

		public override char ToChar()
		{
			// Goes through ushort first, so the char is the UTF-16 code unit with that number.
			return (char)(ushort)singleValue;
		}

		public override TypeCode GetTypeCode()
		{
			return TypeCode.Single;
		}

		public override double ToDouble()
		{
			return singleValue;
		}

		/// <summary>
		/// IntPtr and UIntPtr are tested before the switch because Type.GetTypeCode reports them as
		/// Object. Every numeric case is checked, so NaN or an out-of-range value throws
		/// OverflowException. Types with no case here throw ArgumentException.
		/// </summary>
		public override object Cast(Type type, bool unsigned)
		{
			if (type == typeof(IntPtr))
			{
				return new IntPtr(checked((long)singleValue));
			}
			if (type == typeof(UIntPtr))
			{
				return new UIntPtr(checked((ulong)singleValue));
			}
			switch (Type.GetTypeCode(type))
			{
			case TypeCode.SByte:
				if (!unsigned)
				{
					return checked((sbyte)singleValue);
				}
				// The whole expression is checked, so the uint step rejects negatives and the
				// sbyte step rejects anything above 127. For example, -1f fails at uint and 200f
				// fails at sbyte.
				return checked((sbyte)(uint)singleValue);
			case TypeCode.Byte:
				return checked((byte)singleValue);
			case TypeCode.Int16:
				if (!unsigned)
				{
					return checked((short)singleValue);
				}
				return checked((short)(uint)singleValue);
			case TypeCode.UInt16:
				return checked((ushort)singleValue);
			case TypeCode.Int32:
				return checked((int)singleValue);
			case TypeCode.UInt32:
				return checked((uint)singleValue);
			case TypeCode.Int64:
				return checked((long)singleValue);
			case TypeCode.UInt64:
				return checked((ulong)singleValue);
			default:
				throw new ArgumentException();
			}
		}

		public override int ToInt32()
		{
			return (int)singleValue;
		}

		public static StackValue Negate(StackValue that)
		{
			return new SingleValue(-that.ToSingle());
		}

		public override ulong ToUInt64()
		{
			return (ulong)singleValue;
		}

		public override sbyte ToSByte()
		{
			return (sbyte)singleValue;
		}

		public override UIntPtr ToNativeUInt()
		{
			ulong value;
			// In a 4-byte process the value is cut to 32 bits before widening to ulong, so the
			// pointer can hold only a 32-bit result.
			if (IntPtr.Size == 4)
			{
				value = (uint)singleValue;
			}
			else
			{
				value = (ulong)singleValue;
			}
			return new UIntPtr(value);
		}

		public static StackValue Subtract(StackValue other, StackValue that, bool checkOverflow, bool unsigned)
		{
			// Both operands go through AsValue only in the unsigned case; otherwise each is
			// converted as it stands.
			float left = (unsigned ? other.AsValue() : other).ToSingle();
			float right = (unsigned ? that.AsValue() : that).ToSingle();
			return new SingleValue(left - right);
		}

		/// <summary>
		/// Convert.ToBoolean is true for any nonzero value, and NaN also gives true.
		/// </summary>
		public override bool ToBoolean()
		{
			return Convert.ToBoolean(singleValue);
		}

		public override IntPtr ToNativeInt()
		{
			long value;
			if (IntPtr.Size == 4)
			{
				value = (int)singleValue;
			}
			else
			{
				value = (long)singleValue;
			}
			return new IntPtr(value);
		}

		public override short ToInt16()
		{
			return (short)singleValue;
		}

		public override object GetValue()
		{
			return singleValue;
		}

		public override ushort ToUInt16()
		{
			return (ushort)singleValue;
		}

		public override void SetValue(object value)
		{
			singleValue = Convert.ToSingle(value);
		}

		public override StackValue Clone()
		{
			return new SingleValue(singleValue);
		}

		/// <summary>
		/// Produces the code 8 for equal, 1 for greater and 16 otherwise. If either side is NaN,
		/// both tests fail and the result is 16, the same as for 2 against 3.
		/// </summary>
		public static StackValue Compare(StackValue other, StackValue that, bool unsigned)
		{
			float left = (unsigned ? other.AsValue() : other).ToSingle();
			float right = (unsigned ? that.AsValue() : that).ToSingle();
			int value;
			if (left == right)
			{
				value = 8;
			}
			else if (left > right)
			{
				value = 1;
			}
			else
			{
				value = 16;
			}
			return new Int32Value(value);
		}

		/// <summary>
		/// Floating division does not throw: 1/0 gives infinity and 0/0 gives NaN.
		/// </summary>
		public static StackValue Divide(StackValue other, StackValue that, bool unsigned)
		{
			float left = (unsigned ? other.AsValue() : other).ToSingle();
			float right = (unsigned ? that.AsValue() : that).ToSingle();
			return new SingleValue(left / right);
		}

		public static StackValue Add(StackValue other, StackValue that, bool checkOverflow, bool unsigned)
		{
			float left = (unsigned ? other.AsValue() : other).ToSingle();
			float right = (unsigned ? that.AsValue() : that).ToSingle();
			return new SingleValue(left + right);
		}

		/// <summary>
		/// The cast truncates toward zero, so 2.9f gives 2 and -2.9f gives -2.
		/// </summary>
		public override long ToInt642()
		{
			return (long)singleValue;
		}

		public static StackValue Multiply(StackValue other, StackValue that, bool checkOverflow, bool unsigned)
		{
			float left = (unsigned ? other.AsValue() : other).ToSingle();
			float right = (unsigned ? that.AsValue() : that).ToSingle();
			return new SingleValue(left * right);
		}

		public override uint ToUInt32()
		{
			return (uint)singleValue;
		}

		public SingleValue(float value)
		{
			singleValue = value;
		}
	}

	private sealed partial class DoubleValue : Accessor
	{
		/// <summary>
		/// Holds the wrapped double that every conversion and operation reads.
		/// </summary>
		private double doubleValue;

		public override double ToDouble()
		{
			return doubleValue;
		}

		public override int ToInt32()
		{
			return (int)doubleValue;
		}

		public static StackValue Subtract(StackValue other, StackValue that, bool checkOverflow, bool unsigned)
		{
			double left = (unsigned ? other.AsValue() : other).ToDouble();
			double right = (unsigned ? that.AsValue() : that).ToDouble();
			return new DoubleValue(left - right);
		}

		public override uint ToUInt32()
		{
			return (uint)doubleValue;
		}

		public override bool ToBoolean()
		{
			return Convert.ToBoolean(doubleValue);
		}

		public static StackValue Negate(StackValue that)
		{
			return new DoubleValue(-that.ToDouble());
		}

		public override float ToSingle()
		{
			return (float)doubleValue;
		}

		public override StackValue Clone()
		{
			return new DoubleValue(doubleValue);
		}

		public override object GetValue()
		{
			return doubleValue;
		}

		/// <summary>
		/// Unlike the single-precision version, there is a Double case that returns the value
		/// unchanged. A Single target still falls to the default and throws.
		/// </summary>
		public override object Cast(Type type, bool unsigned)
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
				if (!unsigned)
				{
					return checked((sbyte)doubleValue);
				}
				// Both steps are checked: 130.0 passes the uint step but fails at sbyte, and -1.0
				// fails at uint.
				return checked((sbyte)(uint)doubleValue);
			case TypeCode.Byte:
				return checked((byte)doubleValue);
			case TypeCode.Int16:
				if (!unsigned)
				{
					return checked((short)doubleValue);
				}
				return checked((short)(uint)doubleValue);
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
			default:
				throw new ArgumentException();
			}
		}

		public static StackValue Divide(StackValue other, StackValue that, bool unsigned)
		{
			double left = (unsigned ? other.AsValue() : other).ToDouble();
			double right = (unsigned ? that.AsValue() : that).ToDouble();
			return new DoubleValue(left / right);
		}

		public override short ToInt16()
		{
			return (short)doubleValue;
		}

		public override ulong ToUInt64()
		{
			return (ulong)doubleValue;
		}

		public static StackValue Multiply(StackValue other, StackValue that, bool checkOverflow, bool unsigned)
		{
			double left = (unsigned ? other.AsValue() : other).ToDouble();
			double right = (unsigned ? that.AsValue() : that).ToDouble();
			return new DoubleValue(left * right);
		}

		public override IntPtr ToNativeInt()
		{
			long value;
			// Same logic as the single-precision version with the branches swapped: on 8-byte
			// processes the full long is kept.
			if (IntPtr.Size != 4)
			{
				value = (long)doubleValue;
			}
			else
			{
				value = (int)doubleValue;
			}
			return new IntPtr(value);
		}

		public override char ToChar()
		{
			return (char)(ushort)doubleValue;
		}

		public override UIntPtr ToNativeUInt()
		{
			ulong value;
			if (IntPtr.Size != 4)
			{
				value = (ulong)doubleValue;
			}
			else
			{
				value = (uint)doubleValue;
			}
			return new UIntPtr(value);
		}

		public override long ToInt642()
		{
			return (long)doubleValue;
		}

		public override sbyte ToSByte()
		{
			return (sbyte)doubleValue;
		}

		public override void SetValue(object value)
		{
			// This is a direct unbox, so the object must be a boxed double; a boxed int or float
			// throws InvalidCastException. The single-precision version instead goes through
			// Convert.ToSingle.
			doubleValue = (double)value;
		}

		public override byte ToByte()
		{
			return (byte)doubleValue;
		}

		public override TypeCode GetTypeCode()
		{
			return TypeCode.Double;
		}

		/// <summary>
		/// Uses the same result codes as the single-precision Compare, so both can be read by the
		/// same caller: 8 for equal, 1 for greater, 16 for less or unordered.
		/// </summary>
		public static StackValue Compare(StackValue other, StackValue that, bool unsigned)
		{
			double left = (unsigned ? other.AsValue() : other).ToDouble();
			double right = (unsigned ? that.AsValue() : that).ToDouble();
			int value;
			if (left == right)
			{
				value = 8;
			}
			else if (left > right)
			{
				value = 1;
			}
			else
			{
				value = 16;
			}
			return new Int32Value(value);
		}

		/// <summary>
		/// Doubles are added directly, so an overflow becomes infinity and never an exception.
		/// </summary>
		public static StackValue Add(StackValue other, StackValue that, bool checkOverflow, bool unsigned)
		{
			double left = (unsigned ? other.AsValue() : other).ToDouble();
			double right = (unsigned ? that.AsValue() : that).ToDouble();
			return new DoubleValue(left + right);
		}
	}
}
