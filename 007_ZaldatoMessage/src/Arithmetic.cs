/*
 * Nested accessor classes inside Arithmetic each hold one primitive value: a long, a float, a
 * double or a string. They expose it through the AccessorBase overrides (As*, GetRaw/SetRaw,
 * Unwrap, ChangeType). The static operation methods take two StackValue operands and, when
 * dereference is set, call Deref on each first. They read both operands through the matching As*
 * accessor, compute in that type and wrap the result in a new value object. Comparisons report
 * equal as 16, greater as 32 and every other outcome as 4, each wrapped in an Int32Value.
 */
using System;

public partial class Arithmetic
{
	private sealed partial class Int64Value : AccessorBase
	{
		/// <summary>
		/// The unsigned path reinterprets both bit patterns as ulong and casts the remainder back
		/// to long. For example, left -1 becomes 18446744073709551615, and modulo 10 gives 5,
		/// whereas the signed path gives -1 % 10 = -1. A zero divisor throws DivideByZeroException
		/// on either path.
		/// </summary>
		public static StackValue Remainder(StackValue left, StackValue right, bool isUnsigned)
		{
			if (isUnsigned)
			{
				ulong num = left.AsUInt64();
				ulong num2 = right.AsUInt64();
				return new Int64Value((long)(num % num2));
			}
			return new Int64Value(left.AsInt64() % right.AsInt64());
		}

		/// <summary>
		/// With checkOverflow only the subtraction sits inside checked, so unsigned 1 - 2 throws
		/// OverflowException. Without it the result wraps to 18446744073709551615, which the long
		/// cast stores as -1.
		/// </summary>
		public static StackValue Subtract(StackValue left, StackValue right, bool checkOverflow, bool isUnsigned)
		{
			long num;
			if (isUnsigned)
			{
				ulong num2 = left.AsUInt64();
				ulong num3 = right.AsUInt64();
				num = (long)(checkOverflow ? checked(num2 - num3) : unchecked(num2 - num3));
			}
			else
			{
				long num4 = left.AsInt64();
				long num5 = right.AsInt64();
				num = checkOverflow ? checked(num4 - num5) : unchecked(num4 - num5);
			}
			return new Int64Value(num);
		}

		/// <summary>
		/// On a 4-byte platform the value goes through uint so the 32-bit UIntPtr constructor is
		/// used; otherwise the full 64-bit pattern is kept.
		/// </summary>
		public override UIntPtr ToNativeUInt()
		{
			if (UIntPtr.Size == 4)
			{
				return new UIntPtr((uint)this.int64Value);
			}
			return new UIntPtr((ulong)this.int64Value);
		}

		public override double AsDouble()
		{
			return (double)this.int64Value;
		}

		public override byte AsByte()
		{
			return (byte)this.int64Value;
		}

		/// <summary>
		/// The only constructor shown here; the arithmetic helpers above use it to wrap each
		/// result.
		/// </summary>
		public Int64Value(long value)
		{
			this.int64Value = value;
		}

		public override float AsSingle()
		{
			return (float)this.int64Value;
		}
	}

	private sealed partial class SingleValue : AccessorBase
	{
		/// <summary>
		/// Any NaN operand fails both the == and &gt; tests and so yields 4. For example, 1.5 vs
		/// 1.5 gives 16, 2 vs 1 gives 32, and 1 vs 2 gives 4.
		/// </summary>
		public static StackValue CompareTo(StackValue left, StackValue right, bool dereference)
		{
			float num = (dereference ? left.Deref() : left).AsSingle();
			float num2 = (dereference ? right.Deref() : right).AsSingle();
			if (num == num2)
			{
				return new Int32Value(16);
			}
			return new Int32Value(num > num2 ? 32 : 4);
		}

		/// <summary>
		/// Float arithmetic follows IEEE rules, so an overflowing product becomes Infinity instead
		/// of throwing.
		/// </summary>
		public static StackValue Multiply(StackValue left, StackValue right, bool checkOverflow, bool dereference)
		{
			float num = (dereference ? left.Deref() : left).AsSingle();
			float num2 = (dereference ? right.Deref() : right).AsSingle();
			return new SingleValue(num * num2);
		}

		public static StackValue Subtract(StackValue left, StackValue right, bool checkOverflow, bool dereference)
		{
			float num = (dereference ? left.Deref() : left).AsSingle();
			float num2 = (dereference ? right.Deref() : right).AsSingle();
			return new SingleValue(num - num2);
		}

		/// <summary>
		/// A zero divisor throws nothing: 1/0 gives Infinity and 0/0 gives NaN.
		/// </summary>
		public static StackValue Divide(StackValue left, StackValue right, bool dereference)
		{
			float num = (dereference ? left.Deref() : left).AsSingle();
			float num2 = (dereference ? right.Deref() : right).AsSingle();
			return new SingleValue(num / num2);
		}

		public override int AsInt32()
		{
			return (int)this.singleValue;
		}

		public override object GetRaw()
		{
			return this.singleValue;
		}

		public override sbyte AsSByte()
		{
			return (sbyte)this.singleValue;
		}

		public override ushort AsUInt16()
		{
			return (ushort)this.singleValue;
		}

		/// <summary>
		/// The value passes through ushort so the char is the matching UTF-16 code unit; 65.7f
		/// truncates to 65, which is 'A'.
		/// </summary>
		public override char AsChar()
		{
			return (char)(ushort)this.singleValue;
		}

		/// <summary>
		/// Unlike the binary operations, this never calls Deref and reads the operand directly with
		/// AsSingle.
		/// </summary>
		public static StackValue Negate(StackValue value)
		{
			return new SingleValue(-value.AsSingle());
		}

		public static StackValue Add(StackValue left, StackValue right, bool checkOverflow, bool dereference)
		{
			float num = (dereference ? left.Deref() : left).AsSingle();
			float num2 = (dereference ? right.Deref() : right).AsSingle();
			return new SingleValue(num + num2);
		}

		/// <summary>
		/// Returns a new object holding the same float, so a later SetRaw on the copy leaves this
		/// instance unchanged.
		/// </summary>
		public override StackValue Unwrap()
		{
			return new SingleValue(this.singleValue);
		}

		public override IntPtr AsIntPtr()
		{
			if (IntPtr.Size == 4)
			{
				return new IntPtr((int)this.singleValue);
			}
			return new IntPtr((long)this.singleValue);
		}

		/// <summary>
		/// Convert.ToSingle accepts any IConvertible. A string such as "2.5" is parsed with the
		/// current culture, and null becomes 0.
		/// </summary>
		public override void SetRaw(object value)
		{
			this.singleValue = Convert.ToSingle(value);
		}

		/// <summary>
		/// Convert.ToBoolean is true for any nonzero float, NaN included, and false only for 0 or
		/// -0.
		/// </summary>
		public override bool AsBoolean()
		{
			return Convert.ToBoolean(this.singleValue);
		}

		public override TypeCode GetTypeCode()
		{
			return TypeCode.Single;
		}

		/// <summary>
		/// IntPtr.Size is the same pointer width that UIntPtr uses, so the branch matches the
		/// 32-bit and 64-bit constructors.
		/// </summary>
		public override UIntPtr ToNativeUInt()
		{
			if (IntPtr.Size != 4)
			{
				return new UIntPtr((ulong)this.singleValue);
			}
			return new UIntPtr((uint)this.singleValue);
		}

		public override ulong AsUInt64()
		{
			return (ulong)this.singleValue;
		}

		public override short AsInt16()
		{
			return (short)this.singleValue;
		}

		/// <summary>
		/// Unlike the As* accessors, every integer conversion here is checked, so an out-of-range or NaN
		/// value throws OverflowException instead of wrapping.
		/// </summary>
		public override object ChangeType(Type type, bool isUnsigned)
		{
			// Both pointer cases convert through a 64-bit value. On a 4-byte platform the
			// IntPtr(long) constructor throws OverflowException when the value is outside the int
			// range.
			if (type == typeof(IntPtr))
			{
				return new IntPtr(checked((long)this.singleValue));
			}
			if (type == typeof(UIntPtr))
			{
				return new UIntPtr(checked((ulong)this.singleValue));
			}
			switch (Type.GetTypeCode(type))
			{
			case TypeCode.SByte:
				// With isUnsigned the value must first fit a uint. So -1.0f throws at the uint
				// step, while 200f passes uint but then fails the sbyte range.
				return isUnsigned ? checked((sbyte)(uint)this.singleValue) : checked((sbyte)this.singleValue);
			case TypeCode.Byte:
				return checked((byte)this.singleValue);
			case TypeCode.Int16:
				// Same two-step rule as SByte: the value must be non-negative and must also fit in
				// short.
				return isUnsigned ? checked((short)(uint)this.singleValue) : checked((short)this.singleValue);
			case TypeCode.UInt16:
				return checked((ushort)this.singleValue);
			case TypeCode.Int32:
				return checked((int)this.singleValue);
			case TypeCode.UInt32:
				return checked((uint)this.singleValue);
			case TypeCode.UInt64:
				// TypeCode.Int64, Single and Double have their own cases below; other codes fall
				// through to the ArgumentException.
				return checked((ulong)this.singleValue);
			case TypeCode.Int64:
				return checked((long)this.singleValue);
			case TypeCode.Single:
				return this.singleValue;
			case TypeCode.Double:
				return (double)this.singleValue;
			}
			throw new ArgumentException();
		}

		public override float AsSingle()
		{
			return this.singleValue;
		}

		public override long AsInt64()
		{
			return (long)this.singleValue;
		}

		public override uint AsUInt32()
		{
			return (uint)this.singleValue;
		}

		public override byte AsByte()
		{
			return (byte)this.singleValue;
		}

		public override double AsDouble()
		{
			return this.singleValue;
		}

		private float singleValue;
	}

	private sealed partial class DoubleValue : AccessorBase
	{
		/// <summary>
		/// Same pattern as the float operations, but in double precision; overflow gives Infinity,
		/// not an exception.
		/// </summary>
		public static StackValue Add(StackValue left, StackValue right, bool checkOverflow, bool dereference)
		{
			double num = (dereference ? left.Deref() : left).AsDouble();
			double num2 = (dereference ? right.Deref() : right).AsDouble();
			return new DoubleValue(num + num2);
		}

		public static StackValue Multiply(StackValue left, StackValue right, bool checkOverflow, bool dereference)
		{
			double num = (dereference ? left.Deref() : left).AsDouble();
			double num2 = (dereference ? right.Deref() : right).AsDouble();
			return new DoubleValue(num * num2);
		}

		public override float AsSingle()
		{
			return (float)this.doubleValue;
		}

		public static StackValue Divide(StackValue left, StackValue right, bool dereference)
		{
			double num = (dereference ? left.Deref() : left).AsDouble();
			double num2 = (dereference ? right.Deref() : right).AsDouble();
			return new DoubleValue(num / num2);
		}

		public override Type GetValueType()
		{
			return typeof(double);
		}

		public override int AsInt32()
		{
			return (int)this.doubleValue;
		}

		/// <summary>
		/// Like the float Negate, no Deref happens, and negating NaN still gives NaN.
		/// </summary>
		public static StackValue Negate(StackValue value)
		{
			return new DoubleValue(-value.AsDouble());
		}

		public override double AsDouble()
		{
			return this.doubleValue;
		}

		public override object GetRaw()
		{
			return this.doubleValue;
		}

		public override byte AsByte()
		{
			return (byte)this.doubleValue;
		}

		public override char AsChar()
		{
			return (char)(ushort)this.doubleValue;
		}

		public override bool AsBoolean()
		{
			return Convert.ToBoolean(this.doubleValue);
		}

		public override ushort AsUInt16()
		{
			return (ushort)this.doubleValue;
		}

		public override IntPtr AsIntPtr()
		{
			if (IntPtr.Size == 4)
			{
				return new IntPtr((int)this.doubleValue);
			}
			return new IntPtr((long)this.doubleValue);
		}

		public override UIntPtr ToNativeUInt()
		{
			if (IntPtr.Size != 4)
			{
				return new UIntPtr((ulong)this.doubleValue);
			}
			return new UIntPtr((uint)this.doubleValue);
		}

		public override TypeCode GetTypeCode()
		{
			return TypeCode.Double;
		}

		public override ulong AsUInt64()
		{
			return (ulong)this.doubleValue;
		}

		public static StackValue Subtract(StackValue left, StackValue right, bool checkOverflow, bool dereference)
		{
			double num = (dereference ? left.Deref() : left).AsDouble();
			double num2 = (dereference ? right.Deref() : right).AsDouble();
			return new DoubleValue(num - num2);
		}

		/// <summary>
		/// Uses the same result codes as the float CompareTo, so a NaN operand yields 4 here too.
		/// </summary>
		public static StackValue CompareTo(StackValue left, StackValue right, bool dereference)
		{
			double num = (dereference ? left.Deref() : left).AsDouble();
			double num2 = (dereference ? right.Deref() : right).AsDouble();
			if (num == num2)
			{
				return new Int32Value(16);
			}
			return new Int32Value(num > num2 ? 32 : 4);
		}

		public override sbyte AsSByte()
		{
			return (sbyte)this.doubleValue;
		}

		public override long AsInt64()
		{
			return (long)this.doubleValue;
		}

		/// <summary>
		/// This is an unboxing cast, unlike the Convert call in SingleValue. The argument must be a
		/// boxed double: a boxed float or int throws InvalidCastException, and null throws
		/// NullReferenceException.
		/// </summary>
		public override void SetRaw(object value)
		{
			this.doubleValue = (double)value;
		}

		/// <summary>
		/// Copies the double into a fresh instance, so the copy and this instance no longer share
		/// state.
		/// </summary>
		public override StackValue Unwrap()
		{
			return new DoubleValue(this.doubleValue);
		}

		public override uint AsUInt32()
		{
			return (uint)this.doubleValue;
		}

		public override short AsInt16()
		{
			return (short)this.doubleValue;
		}

		private double doubleValue;
	}

	private sealed partial class StringValue : AccessorBase
	{
		/// <summary>
		/// Reports Object rather than String, so callers switching on TypeCode treat this value
		/// like any reference.
		/// </summary>
		public override TypeCode GetTypeCode()
		{
			return TypeCode.Object;
		}

		public override object GetRaw()
		{
			return this.stringValue;
		}

		public override StackValue Unwrap()
		{
			return new StringValue(this.stringValue);
		}

		public override string ToString()
		{
			return this.stringValue;
		}

		/// <summary>
		/// Null is kept as null, not turned into an empty string. Other values go through
		/// Convert.ToString, so a boxed 42 is stored as "42".
		/// </summary>
		public override void SetRaw(object value)
		{
			this.stringValue = ((value == null) ? null : Convert.ToString(value));
		}

		/// <summary>
		/// Stays null until a non-null value is stored; GetRaw and ToString then also return null.
		/// </summary>
		private string stringValue;
	}
}
