using System;

public partial class ILInterpreter
{
	private sealed partial class DoubleValue : ValueAccessorBase
	{
		private double doubleValue;

		public static StackValue Add(StackValue left, StackValue right, bool overflowChecked, bool resolve)
		{
			double x = (resolve ? left.Resolve() : left).ToDouble();
			double y = (resolve ? right.Resolve() : right).ToDouble();
			return new DoubleValue(x + y);
		}

		public static StackValue Subtract(StackValue left, StackValue right, bool overflowChecked, bool resolve)
		{
			double x = (resolve ? left.Resolve() : left).ToDouble();
			double y = (resolve ? right.Resolve() : right).ToDouble();
			return new DoubleValue(x - y);
		}

		public static StackValue Multiply(StackValue left, StackValue right, bool overflowChecked, bool resolve)
		{
			double x = (resolve ? left.Resolve() : left).ToDouble();
			double y = (resolve ? right.Resolve() : right).ToDouble();
			return new DoubleValue(x * y);
		}

		public static StackValue Divide(StackValue left, StackValue right, bool resolve)
		{
			double x = (resolve ? left.Resolve() : left).ToDouble();
			double y = (resolve ? right.Resolve() : right).ToDouble();
			// Floating division raises no exception on a zero divisor: 1.0/0.0 gives positive
			// infinity and 0.0/0.0 gives NaN.
			return new DoubleValue(x / y);
		}

		// Result flags: 16 equal, 64 greater, 4 otherwise.
		public static StackValue Compare(StackValue left, StackValue right, bool resolve)
		{
			double x = (resolve ? left.Resolve() : left).ToDouble();
			double y = (resolve ? right.Resolve() : right).ToDouble();
			if (x == y)
				return new Int32Value(16);

			// If either side is NaN, both tests fail and the result is 4. Compare(2.0, 1.0) gives
			// 64.
			return new Int32Value(x > y ? 64 : 4);
		}

		public static StackValue Negate(StackValue value)
		{
			return new DoubleValue(-value.ToDouble());
		}

		public override void SetRawValue(object a)
		{
			// Unboxing needs a boxed double exactly, so a boxed int throws InvalidCastException
			// rather than converting.
			doubleValue = (double)a;
		}

		public override object GetRawValue()
		{
			return doubleValue;
		}

		public override StackValue Copy()
		{
			return new DoubleValue(doubleValue);
		}

		public override bool ToBoolean()
		{
			// Any nonzero value, NaN included, gives true.
			return Convert.ToBoolean(doubleValue);
		}

		public override byte ToByte()
		{
			return (byte)doubleValue;
		}

		public override char ToChar()
		{
			// Going through ushort truncates toward zero first, so 65.9 yields 'A'.
			return (char)(ushort)doubleValue;
		}

		public override double ToDouble()
		{
			return doubleValue;
		}

		public override short ToInt16()
		{
			return (short)doubleValue;
		}

		public override int ToInt322()
		{
			return (int)doubleValue;
		}

		public override long ToInt642()
		{
			return (long)doubleValue;
		}

		public override sbyte ToSByte()
		{
			return (sbyte)doubleValue;
		}

		public override float ToSingle()
		{
			return (float)doubleValue;
		}

		public override ushort ToUInt16()
		{
			return (ushort)doubleValue;
		}

		public override uint ToUInt32()
		{
			return (uint)doubleValue;
		}

		public override ulong ToUInt64()
		{
			return (ulong)doubleValue;
		}

		public override TypeCode GetTypeCode()
		{
			return TypeCode.Double;
		}

		public override IntPtr ToIntPtr()
		{
			// The cast width follows the process's pointer size: 4 bytes takes the int path, and
			// anything else takes the long path.
			if (IntPtr.Size == 4)
				return new IntPtr((int)doubleValue);

			return new IntPtr((long)doubleValue);
		}

		public override UIntPtr ToUIntPtr()
		{
			if (IntPtr.Size == 4)
				return new UIntPtr((uint)doubleValue);

			return new UIntPtr((ulong)doubleValue);
		}
	}
}
