/*
 * Defines value objects for the evaluator's stack, each holding one field: a float, a double (the
 * class named ConversionFactory), a string, and short and ushort values. Each one reports its CLR
 * type and TypeCode, clones itself into a new instance, and converts its field to other primitive
 * types with unchecked C# casts. The float and double classes also have static Add, Subtract,
 * Multiply, Divide, Negate and Compare helpers. The binary helpers optionally pass both operands
 * through Unwrap, read them in the class's own floating type, and return a new value object, so no
 * operand is changed in place.
 */
using System;

public partial class ExpressionEvaluator
{
	private sealed partial class SingleValue : ExpressionEvaluator.AccessorBase
	{
		/// <summary>
		/// Both operands are read at float precision before comparing, so 16777217 and 16777216
		/// both round to 16777216f and the result is 64. For 2.5 against 1.0 the result is 16. A
		/// NaN on either side fails both tests and gives 1.
		/// </summary>
		public static ExpressionEvaluator.StackValue Compare(ExpressionEvaluator.StackValue e, ExpressionEvaluator.StackValue i, bool unsigned)
		{
			// When unsigned is set, each operand goes through Unwrap before its ToSingle is read;
			// otherwise ToSingle is read from it directly.
			ExpressionEvaluator.StackValue left = unsigned ? e.Unwrap() : e;
			float first = left.ToSingle();
			ExpressionEvaluator.StackValue right = unsigned ? i.Unwrap() : i;
			float second = right.ToSingle();
			int result;
			if (first == second)
			{
				result = 64;
			}
			else if (first > second)
			{
				result = 16;
			}
			else
			{
				result = 1;
			}
			return new ExpressionEvaluator.Int32Value(result);
		}

		public override void SetRawValue(object e)
		{
			// Convert.ToSingle returns 0 for null, throws FormatException for an unparsable string
			// and throws InvalidCastException for an object that is not IConvertible.
			this.singleValue = Convert.ToSingle(e);
		}

		public override System.Type GetValueType()
		{
			return typeof(float);
		}

		public static ExpressionEvaluator.StackValue Subtract(ExpressionEvaluator.StackValue e, ExpressionEvaluator.StackValue i, bool checkOverflow, bool unsigned)
		{
			ExpressionEvaluator.StackValue left = unsigned ? e.Unwrap() : e;
			float first = left.ToSingle();
			ExpressionEvaluator.StackValue right = unsigned ? i.Unwrap() : i;
			float second = right.ToSingle();
			// Float arithmetic never throws here: a result past float range becomes an infinity.
			return new ExpressionEvaluator.SingleValue(first - second);
		}

		public override ExpressionEvaluator.StackValue Clone()
		{
			return new ExpressionEvaluator.SingleValue(this.singleValue);
		}

		public override object GetValue()
		{
			return this.singleValue;
		}

		public override bool ToBoolean()
		{
			// Any nonzero value gives true, and so does NaN, because NaN is not equal to zero.
			return Convert.ToBoolean(this.singleValue);
		}

		public override byte ToByte()
		{
			// Integer casts drop the fraction toward zero: 3.7f gives 3 and -3.7f gives -3.
			// Out-of-range values fall under unchecked conversion, so no exception is raised.
			return (byte)this.singleValue;
		}

		public override short ToInt16()
		{
			return (short)this.singleValue;
		}

		public override int ToInt322()
		{
			return (int)this.singleValue;
		}

		public override System.TypeCode GetTypeCode()
		{
			return System.TypeCode.Single;
		}

		public override char ToChar()
		{
			// The value is narrowed to ushort first and then reinterpreted as a char code.
			return (char)(ushort)this.singleValue;
		}

		public override float ToSingle()
		{
			return this.singleValue;
		}

		public static ExpressionEvaluator.StackValue Divide(ExpressionEvaluator.StackValue e, ExpressionEvaluator.StackValue i, bool unsigned)
		{
			ExpressionEvaluator.StackValue left = unsigned ? e.Unwrap() : e;
			float first = left.ToSingle();
			ExpressionEvaluator.StackValue right = unsigned ? i.Unwrap() : i;
			float second = right.ToSingle();
			// Dividing by zero gives an infinity, or NaN for 0/0, and not an exception.
			return new ExpressionEvaluator.SingleValue(first / second);
		}

		public override uint ToUInt32()
		{
			return (uint)this.singleValue;
		}

		public override IntPtr ToIntPtr()
		{
			long value;
			// In a 32-bit process the value is narrowed through int first. Without that, new
			// IntPtr(long) throws OverflowException for a value outside 32-bit range.
			if (IntPtr.Size == 4)
			{
				value = (int)this.singleValue;
			}
			else
			{
				value = (long)this.singleValue;
			}
			return new IntPtr(value);
		}

		public override sbyte ToSByte()
		{
			return (sbyte)this.singleValue;
		}

		public override double ToDouble()
		{
			return this.singleValue;
		}

		public override ulong ToUInt64()
		{
			return (ulong)this.singleValue;
		}

		public static ExpressionEvaluator.StackValue Negate(ExpressionEvaluator.StackValue e)
		{
			// Negate reads the operand directly with no Unwrap step.
			return new ExpressionEvaluator.SingleValue(-e.ToSingle());
		}

		public static ExpressionEvaluator.StackValue Multiply(ExpressionEvaluator.StackValue e, ExpressionEvaluator.StackValue i, bool checkOverflow, bool unsigned)
		{
			ExpressionEvaluator.StackValue left = unsigned ? e.Unwrap() : e;
			float first = left.ToSingle();
			ExpressionEvaluator.StackValue right = unsigned ? i.Unwrap() : i;
			float second = right.ToSingle();
			return new ExpressionEvaluator.SingleValue(first * second);
		}

		public static ExpressionEvaluator.StackValue Add(ExpressionEvaluator.StackValue e, ExpressionEvaluator.StackValue i, bool checkOverflow, bool unsigned)
		{
			ExpressionEvaluator.StackValue left = unsigned ? e.Unwrap() : e;
			float first = left.ToSingle();
			ExpressionEvaluator.StackValue right = unsigned ? i.Unwrap() : i;
			float second = right.ToSingle();
			return new ExpressionEvaluator.SingleValue(first + second);
		}

		public override long ToInt642()
		{
			return (long)this.singleValue;
		}

		public override UIntPtr ToNativeUInt()
		{
			ulong value;
			// Same idea as ToIntPtr: the value is narrowed through uint so UIntPtr stays within 32
			// bits in a 32-bit process.
			if (IntPtr.Size != 4)
			{
				value = (ulong)this.singleValue;
			}
			else
			{
				value = (uint)this.singleValue;
			}
			return new UIntPtr(value);
		}

		public SingleValue(float e)
		{
			this.singleValue = e;
		}
	}
	private sealed class ConversionFactory : ExpressionEvaluator.AccessorBase
	{
		private double doubleValue;

		public override TypeCode GetTypeCode()
		{
			return TypeCode.Double;
		}

		public override IntPtr ToIntPtr()
		{
			long value;
			if (IntPtr.Size != 4)
			{
				value = (long)this.doubleValue;
			}
			else
			{
				value = (int)this.doubleValue;
			}
			return new IntPtr(value);
		}

		public override char ToChar()
		{
			return (char)(ushort)this.doubleValue;
		}

		public override sbyte ToSByte()
		{
			return (sbyte)this.doubleValue;
		}

		public override UIntPtr ToNativeUInt()
		{
			ulong value;
			if (IntPtr.Size != 4)
			{
				value = (ulong)this.doubleValue;
			}
			else
			{
				value = (uint)this.doubleValue;
			}
			return new UIntPtr(value);
		}

		public static ExpressionEvaluator.StackValue Compare(ExpressionEvaluator.StackValue e, ExpressionEvaluator.StackValue i, bool unsigned)
		{
			// Compares at double precision and uses the same codes as the float version: 64 for
			// equal, 16 for greater, and 1 otherwise, NaN included.
			ExpressionEvaluator.StackValue left = unsigned ? e.Unwrap() : e;
			double first = left.ToDouble();
			ExpressionEvaluator.StackValue right = unsigned ? i.Unwrap() : i;
			double second = right.ToDouble();
			int value;
			if (first == second)
			{
				value = 64;
			}
			else if (first > second)
			{
				value = 16;
			}
			else
			{
				value = 1;
			}
			return new ExpressionEvaluator.Int32Value(value);
		}

		public static ExpressionEvaluator.StackValue Multiply(ExpressionEvaluator.StackValue e, ExpressionEvaluator.StackValue i, bool checkOverflow, bool unsigned)
		{
			ExpressionEvaluator.StackValue left = unsigned ? e.Unwrap() : e;
			double first = left.ToDouble();
			ExpressionEvaluator.StackValue right = unsigned ? i.Unwrap() : i;
			double second = right.ToDouble();
			// A product past double range becomes an infinity rather than throwing.
			return new ExpressionEvaluator.ConversionFactory(first * second);
		}

		public override long ToInt642()
		{
			return (long)this.doubleValue;
		}

		public override ulong ToUInt64()
		{
			return (ulong)this.doubleValue;
		}

		public override object ToObject(Type e, bool unsigned)
		{
			// IntPtr and UIntPtr are tested before the TypeCode switch because Type.GetTypeCode
			// reports them as Object, which would fall to the default case.
			if (e == typeof(IntPtr))
			{
				return new IntPtr(checked((long)this.doubleValue));
			}
			if (e == typeof(UIntPtr))
			{
				return new UIntPtr(checked((ulong)this.doubleValue));
			}
			// Unlike the To* methods, every cast in this switch is checked, so an out-of-range
			// value or NaN throws OverflowException. Any target type not listed, Single included,
			// throws ArgumentException.
			switch (Type.GetTypeCode(e))
			{
			case TypeCode.SByte:
				if (unsigned)
				{
					// The checked scope covers both casts, so with unsigned set a negative value
					// already fails at the uint step. For example, -1.0 throws, while 100.0
					// becomes 100 and then (sbyte)100.
					return checked((sbyte)(uint)this.doubleValue);
				}
				return checked((sbyte)this.doubleValue);
			case TypeCode.Byte:
				return checked((byte)this.doubleValue);
			case TypeCode.Int16:
				if (unsigned)
				{
					return checked((short)(uint)this.doubleValue);
				}
				return checked((short)this.doubleValue);
			case TypeCode.UInt16:
				return checked((ushort)this.doubleValue);
			case TypeCode.Int32:
				return checked((int)this.doubleValue);
			case TypeCode.UInt32:
				return checked((uint)this.doubleValue);
			case TypeCode.Int64:
				return checked((long)this.doubleValue);
			case TypeCode.UInt64:
				return checked((ulong)this.doubleValue);
			case TypeCode.Double:
				return this.doubleValue;
			default:
				throw new ArgumentException();
			}
		}

		public override short ToInt16()
		{
			return (short)this.doubleValue;
		}

		public override byte ToByte()
		{
			return (byte)this.doubleValue;
		}

		public override bool ToBoolean()
		{
			return Convert.ToBoolean(this.doubleValue);
		}

		public override ushort ToUInt16()
		{
			return (ushort)this.doubleValue;
		}

		public override void SetRawValue(object e)
		{
			// This is an unboxing cast, so only a boxed double is accepted. A boxed float or int
			// throws InvalidCastException, unlike the Convert-based setter in SingleValue.
			this.doubleValue = (double)e;
		}

		public static ExpressionEvaluator.StackValue Divide(ExpressionEvaluator.StackValue e, ExpressionEvaluator.StackValue i, bool unsigned)
		{
			ExpressionEvaluator.StackValue left = unsigned ? e.Unwrap() : e;
			double first = left.ToDouble();
			ExpressionEvaluator.StackValue right = unsigned ? i.Unwrap() : i;
			double second = right.ToDouble();
			return new ExpressionEvaluator.ConversionFactory(first / second);
		}

		public static ExpressionEvaluator.StackValue Add(ExpressionEvaluator.StackValue e, ExpressionEvaluator.StackValue i, bool checkOverflow, bool unsigned)
		{
			ExpressionEvaluator.StackValue left = unsigned ? e.Unwrap() : e;
			double first = left.ToDouble();
			ExpressionEvaluator.StackValue right = unsigned ? i.Unwrap() : i;
			double second = right.ToDouble();
			return new ExpressionEvaluator.ConversionFactory(first + second);
		}

		public override int ToInt322()
		{
			return (int)this.doubleValue;
		}

		public static ExpressionEvaluator.StackValue Subtract(ExpressionEvaluator.StackValue e, ExpressionEvaluator.StackValue i, bool checkOverflow, bool unsigned)
		{
			ExpressionEvaluator.StackValue left = unsigned ? e.Unwrap() : e;
			double first = left.ToDouble();
			ExpressionEvaluator.StackValue right = unsigned ? i.Unwrap() : i;
			double second = right.ToDouble();
			return new ExpressionEvaluator.ConversionFactory(first - second);
		}

		public override double ToDouble()
		{
			return this.doubleValue;
		}

		public static ExpressionEvaluator.StackValue Negate(ExpressionEvaluator.StackValue e)
		{
			return new ExpressionEvaluator.ConversionFactory(-e.ToDouble());
		}

		public override Type GetValueType()
		{
			return typeof(double);
		}

		public override uint ToUInt32()
		{
			return (uint)this.doubleValue;
		}

		public override ExpressionEvaluator.StackValue Clone()
		{
			return new ExpressionEvaluator.ConversionFactory(this.doubleValue);
		}

		public override object GetValue()
		{
			return this.doubleValue;
		}

		public override float ToSingle()
		{
			// Narrowing to float may round the value, and anything beyond float range becomes an
			// infinity.
			return (float)this.doubleValue;
		}

		public ConversionFactory(double e)
		{
			this.doubleValue = e;
		}
	}
	private sealed class StringValue : ExpressionEvaluator.AccessorBase
	{
		private string stringValue;

		public override Type GetValueType()
		{
			return typeof(string);
		}

		public override TypeCode GetTypeCode()
		{
			// The TypeCode reported is Object even though GetValueType reports string.
			return TypeCode.Object;
		}

		public override ExpressionEvaluator.StackValue Clone()
		{
			return new ExpressionEvaluator.StringValue(this.stringValue);
		}

		public override bool ToBoolean()
		{
			// True for every non-null string, whatever its contents.
			return this.stringValue != null;
		}

		public override void SetRawValue(object e)
		{
			string text;
			// Null is kept as null because Convert.ToString would turn it into an empty string.
			// That would make ToBoolean return true for a value that was set to null.
			if (e == null)
			{
				text = null;
			}
			else
			{
				text = Convert.ToString(e);
			}
			this.stringValue = text;
		}

		public override object GetValue()
		{
			return this.stringValue;
		}

		public override string ToString()
		{
			// This may return null when the held string is null.
			return this.stringValue;
		}

		public StringValue(string e)
		{
			this.stringValue = e;
		}
	}
	private sealed partial class Int16Node : ExpressionEvaluator.StackValue
	{
		private short shortValue;

		public override ExpressionEvaluator.StackValue Clone()
		{
			return new ExpressionEvaluator.Int16Node(this.shortValue);
		}

		public override byte ToByte()
		{
			return (byte)this.shortValue;
		}

		public override short ToInt16()
		{
			return this.shortValue;
		}

		public override Type GetValueType()
		{
			return typeof(short);
		}

		public override uint ToUInt32()
		{
			// Sign extension applies: a stored -1 becomes 4294967295.
			return (uint)this.shortValue;
		}

		public override void SetRawValue(object e)
		{
			this.shortValue = Convert.ToInt16(e);
		}

		public override ushort ToUInt16()
		{
			// This reinterprets the bits, so -1 becomes 65535.
			return (ushort)this.shortValue;
		}

		public override int ToInt322()
		{
			return this.shortValue;
		}

		public override object GetValue()
		{
			return this.shortValue;
		}

		public override sbyte ToSByte()
		{
			return (sbyte)this.shortValue;
		}

		/// <summary>
		/// The promoted value keeps its sign: -5 becomes an Int32Value holding -5.
		/// </summary>
		public override ExpressionEvaluator.AccessorBase AsPrimitive()
		{
			return new ExpressionEvaluator.Int32Value(this.ToInt322());
		}
	}
	private sealed partial class UInt16Value : ExpressionEvaluator.StackValue
	{
		private ushort ushortValue;

		public override object GetValue()
		{
			// The ushort is boxed as ushort, not widened to int.
			return this.ushortValue;
		}

		public override ExpressionEvaluator.StackValue Clone()
		{
			// A clone holds the same ushort, so a later SetRawValue on one copy does not affect
			// the other.
			return new ExpressionEvaluator.UInt16Value(this.ushortValue);
		}
	}
}
