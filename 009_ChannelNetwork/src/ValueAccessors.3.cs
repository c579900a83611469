/*
 * Wraps single, double, string, 16-bit integer, bool and char values in value objects that can be
 * read back as other primitive types, copied, and combined by static arithmetic and comparison
 * helpers. Each class keeps one private field. The As* readers use unchecked casts, which truncate
 * or wrap, while SingleValue.ConvertTo uses checked casts and throws on out-of-range input. The
 * static binary helpers can first switch each operand to its unsigned form through
 * ToUnsignedValue, then read it as float or double and wrap the result in a new value object.
 * Comparisons return 2 for equal, 16 for greater and 32 for less, packed in an Int32Value.
 */
using System;

public partial class ValueAccessors
{
	private sealed partial class SingleValue : AccessorBase
	{
		/// <summary>
		/// Checked casts throw OverflowException when the float, after truncation toward zero,
		/// falls outside the target range; NaN also throws. With isUnsigned, SByte and Int16 pass
		/// through uint first, so -1.5f throws instead of giving -1, and 200f still throws at the
		/// narrowing step.
		/// </summary>
		public override object ConvertTo(Type targetType, bool isUnsigned)
		{
			// IntPtr and UIntPtr are tested before the switch because Type.GetTypeCode reports
			// them as TypeCode.Object, so no case below would match them.
			if (targetType == typeof(IntPtr))
			{
				return new IntPtr(checked((long)floatValue));
			}
			if (targetType == typeof(UIntPtr))
			{
				return new UIntPtr(checked((ulong)floatValue));
			}
			switch (Type.GetTypeCode(targetType))
			{
				case TypeCode.SByte:
					if (!isUnsigned)
					{
						return checked((sbyte)floatValue);
					}
					return checked((sbyte)(uint)floatValue);
				case TypeCode.Byte:
					return checked((byte)floatValue);
				case TypeCode.Int16:
					if (!isUnsigned)
					{
						return checked((short)floatValue);
					}
					return checked((short)(uint)floatValue);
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
			}
			// Any other target, such as Single, Double, Char or Boolean, ends here.
			throw new ArgumentException();
		}

		/// <summary>
		/// A 4-byte IntPtr.Size means a 32-bit process, so the value is cut to uint to fit a 32-bit
		/// UIntPtr. Both casts are unchecked and raise no overflow exception.
		/// </summary>
		public override UIntPtr ToUIntPtr()
		{
			ulong value;
			if (IntPtr.Size != 4)
			{
				value = (ulong)floatValue;
			}
			else
			{
				value = (uint)floatValue;
			}
			return new UIntPtr(value);
		}

		public override ulong AsUInt64()
		{
			return (ulong)floatValue;
		}

		public override sbyte AsSByte()
		{
			return (sbyte)floatValue;
		}

		public override double AsDouble()
		{
			return floatValue;
		}

		/// <summary>
		/// A NaN on either side fails both == and &gt;, so it yields 32, the same code as "less".
		/// Example: 1.5f against 2f gives 32.
		/// </summary>
		public static StackValue CompareValues(StackValue left, StackValue right, bool isUnsigned)
		{
			float leftNumber = (isUnsigned ? left.ToUnsignedValue() : left).AsSingle();
			float rightNumber = (isUnsigned ? right.ToUnsignedValue() : right).AsSingle();
			int result;
			if (leftNumber == rightNumber)
			{
				result = 2;
			}
			else if (leftNumber > rightNumber)
			{
				result = 16;
			}
			else
			{
				result = 32;
			}
			return new Int32Value(result);
		}

		/// <summary>
		/// Float division raises no exception on a zero divisor: 1f / 0f gives positive infinity
		/// and 0f / 0f gives NaN.
		/// </summary>
		public static StackValue Divide(StackValue left, StackValue right, bool isUnsigned)
		{
			float leftNumber = (isUnsigned ? left.ToUnsignedValue() : left).AsSingle();
			float rightNumber = (isUnsigned ? right.ToUnsignedValue() : right).AsSingle();
			return new SingleValue(leftNumber / rightNumber);
		}

		public override TypeCode GetTypeCode()
		{
			return TypeCode.Single;
		}

		public override object ToObject()
		{
			return floatValue;
		}

		public override StackValue Dereference()
		{
			return new SingleValue(floatValue);
		}

		/// <summary>
		/// The sum is computed in float, so results beyond float range become infinity rather than
		/// throwing.
		/// </summary>
		public static StackValue Add(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
		{
			float leftNumber = (isUnsigned ? left.ToUnsignedValue() : left).AsSingle();
			float rightNumber = (isUnsigned ? right.ToUnsignedValue() : right).AsSingle();
			return new SingleValue(leftNumber + rightNumber);
		}

		public override ushort AsUInt16()
		{
			return (ushort)floatValue;
		}

		/// <summary>
		/// Convert.ToBoolean is true for any nonzero float, NaN included.
		/// </summary>
		public override bool AsBoolean()
		{
			return Convert.ToBoolean(floatValue);
		}

		/// <summary>
		/// Convert.ToSingle accepts any IConvertible, parsing strings with the current culture, and
		/// turns null into 0.
		/// </summary>
		public override void SetValue(object value)
		{
			floatValue = Convert.ToSingle(value);
		}

		public static StackValue Subtract(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
		{
			float leftNumber = (isUnsigned ? left.ToUnsignedValue() : left).AsSingle();
			float rightNumber = (isUnsigned ? right.ToUnsignedValue() : right).AsSingle();
			return new SingleValue(leftNumber - rightNumber);
		}

		public override uint AsUInt32()
		{
			return (uint)floatValue;
		}

		public override short AsInt16()
		{
			return (short)floatValue;
		}

		public static StackValue Multiply(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
		{
			float leftNumber = (isUnsigned ? left.ToUnsignedValue() : left).AsSingle();
			float rightNumber = (isUnsigned ? right.ToUnsignedValue() : right).AsSingle();
			return new SingleValue(leftNumber * rightNumber);
		}

		public override long AsInt64()
		{
			return (long)floatValue;
		}

		public override int AsInt32()
		{
			return (int)floatValue;
		}
	}

	/// <summary>
	/// Double-precision counterpart of SingleValue, with arithmetic, comparison and negation
	/// helpers that produce DoubleValue results.
	/// </summary>
	private sealed class DoubleValue : AccessorBase
	{
		private double doubleValue;

		public static StackValue Add(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
		{
			double leftNumber = (isUnsigned ? left.ToUnsignedValue() : left).AsDouble();
			double rightNumber = (isUnsigned ? right.ToUnsignedValue() : right).AsDouble();
			return new DoubleValue(leftNumber + rightNumber);
		}

		public override TypeCode GetTypeCode()
		{
			return TypeCode.Double;
		}

		/// <summary>
		/// Goes through ushort first, so 65.9 becomes 65 and then 'A'.
		/// </summary>
		public override char AsChar()
		{
			return (char)(ushort)doubleValue;
		}

		public override long AsInt64()
		{
			return (long)doubleValue;
		}

		public override ushort AsUInt16()
		{
			return (ushort)doubleValue;
		}

		public override StackValue Dereference()
		{
			return new DoubleValue(doubleValue);
		}

		public static StackValue Multiply(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
		{
			double leftNumber = (isUnsigned ? left.ToUnsignedValue() : left).AsDouble();
			double rightNumber = (isUnsigned ? right.ToUnsignedValue() : right).AsDouble();
			return new DoubleValue(leftNumber * rightNumber);
		}

		public override UIntPtr ToUIntPtr()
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

		/// <summary>
		/// This is a direct unboxing cast, so the argument must be a boxed double. A boxed float or
		/// int throws InvalidCastException here, unlike SingleValue.SetValue, which converts.
		/// </summary>
		public override void SetValue(object value)
		{
			doubleValue = (double)value;
		}

		public override bool AsBoolean()
		{
			return Convert.ToBoolean(doubleValue);
		}

		public override sbyte AsSByte()
		{
			return (sbyte)doubleValue;
		}

		public override short AsInt16()
		{
			return (short)doubleValue;
		}

		/// <summary>
		/// The operand is read through AsDouble, so any value type with that reader can be negated
		/// into a DoubleValue.
		/// </summary>
		public static StackValue Negate(StackValue value)
		{
			return new DoubleValue(-value.AsDouble());
		}

		public override ulong AsUInt64()
		{
			return (ulong)doubleValue;
		}

		public static StackValue Subtract(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
		{
			double leftNumber = (isUnsigned ? left.ToUnsignedValue() : left).AsDouble();
			double rightNumber = (isUnsigned ? right.ToUnsignedValue() : right).AsDouble();
			return new DoubleValue(leftNumber - rightNumber);
		}

		public override double AsDouble()
		{
			return doubleValue;
		}

		/// <summary>
		/// Uses the same codes as SingleValue.CompareValues: 2 for equal, 16 for greater, 32
		/// otherwise, and NaN also lands on 32.
		/// </summary>
		public static StackValue Compare(StackValue left, StackValue right, bool isUnsigned)
		{
			double leftNumber = (isUnsigned ? left.ToUnsignedValue() : left).AsDouble();
			double rightNumber = (isUnsigned ? right.ToUnsignedValue() : right).AsDouble();
			int result;
			if (leftNumber == rightNumber)
			{
				result = 2;
			}
			else if (leftNumber > rightNumber)
			{
				result = 16;
			}
			else
			{
				result = 32;
			}
			return new Int32Value(result);
		}

		public override float AsSingle()
		{
			return (float)doubleValue;
		}

		/// <summary>
		/// On a 32-bit process the value is cut to int before widening, so it fits a 4-byte IntPtr.
		/// </summary>
		public override IntPtr AsNativeInt()
		{
			long value;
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

		public override uint AsUInt32()
		{
			return (uint)doubleValue;
		}

		public static StackValue Divide(StackValue left, StackValue right, bool isUnsigned)
		{
			double leftNumber = (isUnsigned ? left.ToUnsignedValue() : left).AsDouble();
			double rightNumber = (isUnsigned ? right.ToUnsignedValue() : right).AsDouble();
			return new DoubleValue(leftNumber / rightNumber);
		}

		public override byte AsByte()
		{
			return (byte)doubleValue;
		}

		public override object ToObject()
		{
			return doubleValue;
		}

		public override int AsInt32()
		{
			return (int)doubleValue;
		}

		public DoubleValue(double value)
		{
			doubleValue = value;
		}
	}

	/// <summary>
	/// Holds a possibly null string reference, and its truth value depends only on whether that
	/// reference is null.
	/// </summary>
	private sealed class StringValue : AccessorBase
	{
		private string stringValue;

		public override bool AsBoolean()
		{
			return stringValue != null;
		}

		public override object ToObject()
		{
			return stringValue;
		}

		public override string ToString()
		{
			return stringValue;
		}

		public override TypeCode GetTypeCode()
		{
			return TypeCode.Object;
		}

		/// <summary>
		/// Null is kept as null. Other objects go through Convert.ToString, so boxed 5 becomes "5".
		/// </summary>
		public override void SetValue(object value)
		{
			if (value == null)
			{
				stringValue = null;
			}
			else
			{
				stringValue = Convert.ToString(value);
			}
		}

		public override StackValue Dereference()
		{
			return new StringValue(stringValue);
		}

		public StringValue(string value)
		{
			stringValue = value;
		}
	}

	private sealed partial class Int16Value : StackValue
	{
		/// <summary>
		/// Backing value for the 16-bit signed wrapper. The readers below reinterpret or truncate
		/// its bits without range checks.
		/// </summary>
		private short shortValue;

		/// <summary>
		/// Convert.ToInt16 throws OverflowException for values such as 40000 and rounds fractional
		/// numbers to the nearest even integer, so 2.5 gives 2.
		/// </summary>
		public override void SetValue(object value)
		{
			shortValue = Convert.ToInt16(value);
		}

		public override Type GetValueType()
		{
			return typeof(short);
		}

		public override ushort AsUInt16()
		{
			// Reinterprets the bits, so -1 reads as 65535.
			return (ushort)shortValue;
		}

		public override byte AsByte()
		{
			// Keeps the low 8 bits, so 300 reads as 44.
			return (byte)shortValue;
		}

		public override StackValue Dereference()
		{
			return new Int16Value(shortValue);
		}

		/// <summary>
		/// Widens to an Int32Value, so numeric use of a 16-bit value sees a 32-bit integer.
		/// </summary>
		public override AccessorBase ToNumeric()
		{
			return new Int32Value(AsInt32());
		}

		public override sbyte AsSByte()
		{
			return (sbyte)shortValue;
		}

		public override uint AsUInt32()
		{
			// Sign-extends and then reinterprets, so -1 reads as 4294967295.
			return (uint)shortValue;
		}

		public override object ToObject()
		{
			return shortValue;
		}

		public override short AsInt16()
		{
			return shortValue;
		}

		public override int AsInt32()
		{
			return shortValue;
		}
	}

	/// <summary>
	/// Unsigned 16-bit wrapper. Signed readers wrap, so 65535 reads as -1 through AsInt16, and 200
	/// reads as -56 through AsSByte.
	/// </summary>
	private sealed class UInt16Value : StackValue
	{
		private ushort ushortValue;

		public override ushort AsUInt16()
		{
			return ushortValue;
		}

		public override byte AsByte()
		{
			return (byte)ushortValue;
		}

		public override AccessorBase ToNumeric()
		{
			return new Int32Value(AsInt32());
		}

		public override sbyte AsSByte()
		{
			return (sbyte)ushortValue;
		}

		public override void SetValue(object value)
		{
			// Convert.ToUInt16 throws OverflowException for negative or too-large input, such as
			// -1 or 70000.
			ushortValue = Convert.ToUInt16(value);
		}

		public override int AsInt32()
		{
			return ushortValue;
		}

		public override StackValue Dereference()
		{
			return new UInt16Value(ushortValue);
		}

		public override short AsInt16()
		{
			return (short)ushortValue;
		}

		public override object ToObject()
		{
			return ushortValue;
		}

		public override uint AsUInt32()
		{
			return ushortValue;
		}

		public UInt16Value(ushort value)
		{
			ushortValue = value;
		}
	}

	private sealed partial class BoolValue : StackValue
	{
		private bool boolValue;

		/// <summary>
		/// Maps true to 1 and false to 0. ToNumeric builds its Int32Value from this.
		/// </summary>
		public override int AsInt32()
		{
			return boolValue ? 1 : 0;
		}

		public override StackValue Dereference()
		{
			return new BoolValue(boolValue);
		}

		public override AccessorBase ToNumeric()
		{
			return new Int32Value(AsInt32());
		}

		public override void SetValue(object value)
		{
			// Convert.ToBoolean treats any nonzero number as true and parses the strings "True"
			// and "False" without regard to case.
			boolValue = Convert.ToBoolean(value);
		}

		public override object ToObject()
		{
			return boolValue;
		}
	}

	private sealed partial class CharValue : StackValue
	{
		private char charValue;

		public override object ToObject()
		{
			return charValue;
		}

		/// <summary>
		/// Returns the UTF-16 code unit, so 'A' reads as 65.
		/// </summary>
		public override uint AsUInt32()
		{
			return charValue;
		}
	}
}
