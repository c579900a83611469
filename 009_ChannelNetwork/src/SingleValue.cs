/*
 * Represents a float on the interpreter stack, with static add, subtract, divide, compare and
 * negate helpers. They read operands through ToSingle, optionally after Resolve, and return new
 * stack values. The instance members expose singleValue through unchecked casts. ConvertTo is the
 * exception: it performs checked conversions to a requested integer or pointer-sized type and
 * throws when the value does not fit.
 */
using System;

public partial class ILInterpreter
{
	private sealed partial class SingleValue : ValueAccessorBase
	{
		public static StackValue Add(StackValue left, StackValue right, bool overflowChecked, bool resolve)
		{
			float x = (resolve ? left.Resolve() : left).ToSingle();
			float y = (resolve ? right.Resolve() : right).ToSingle();
			// The sum is computed in float precision, so 16777216f + 1f stays 16777216.
			return new SingleValue(x + y);
		}

		public static StackValue Subtract(StackValue left, StackValue right, bool overflowChecked, bool resolve)
		{
			float x = (resolve ? left.Resolve() : left).ToSingle();
			float y = (resolve ? right.Resolve() : right).ToSingle();
			return new SingleValue(x - y);
		}

		public static StackValue Divide(StackValue left, StackValue right, bool resolve)
		{
			float x = (resolve ? left.Resolve() : left).ToSingle();
			float y = (resolve ? right.Resolve() : right).ToSingle();
			return new SingleValue(x / y);
		}

		// Result flags: 16 equal, 64 greater, 4 otherwise.
		public static StackValue Compare(StackValue left, StackValue right, bool resolve)
		{
			float x = (resolve ? left.Resolve() : left).ToSingle();
			float y = (resolve ? right.Resolve() : right).ToSingle();
			if (x == y)
				return new Int32Value(16);

			// NaN on either side fails both tests and yields 4, and Compare(1f, 2f) also gives 4.
			return new Int32Value(x > y ? 64 : 4);
		}

		public static StackValue Negate(StackValue value)
		{
			return new SingleValue(-value.ToSingle());
		}

		public override double ToDouble()
		{
			return singleValue;
		}

		public override short ToInt16()
		{
			return (short)singleValue;
		}

		public override int ToInt322()
		{
			return (int)singleValue;
		}

		public override long ToInt642()
		{
			return (long)singleValue;
		}

		public override float ToSingle()
		{
			return singleValue;
		}

		public override ushort ToUInt16()
		{
			return (ushort)singleValue;
		}

		public override uint ToUInt32()
		{
			return (uint)singleValue;
		}

		public override ulong ToUInt64()
		{
			return (ulong)singleValue;
		}

		public override TypeCode GetTypeCode()
		{
			return TypeCode.Single;
		}

		public override object ConvertTo(Type type, bool unsignedSource)
		{
			if (type == typeof(IntPtr))
				return new IntPtr(checked((long)singleValue));

			if (type == typeof(UIntPtr))
				return new UIntPtr(checked((ulong)singleValue));

			switch(Type.GetTypeCode(type))
			{
				case TypeCode.SByte:
					// With unsignedSource the value first goes through a checked uint cast, so -1f
					// throws here while the signed path returns -1. 200f passes the uint step but
					// then overflows sbyte.
					if (unsignedSource)
						return checked((sbyte)(uint)singleValue);
					else
						return checked((sbyte)singleValue);

				case TypeCode.Byte:
					return checked((byte)singleValue);

				case TypeCode.Int16:
					// Same two-step rule as SByte: 40000f fits uint but still overflows Int16.
					if (unsignedSource)
						return checked((short)(uint)singleValue);
					else
						return checked((short)singleValue);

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
					// Any other target, including Single, Double and Boolean, is rejected
					// here.
					throw new ArgumentException();
			}
		}

		public override IntPtr ToIntPtr()
		{
			// Unlike ConvertTo, these casts are unchecked, and the branch chooses the 32- or
			// 64-bit intermediate by IntPtr.Size.
			if (IntPtr.Size == 4)
				return new IntPtr((int)singleValue);

			return new IntPtr((long)singleValue);
		}

		public override UIntPtr ToUIntPtr()
		{
			if (IntPtr.Size == 4)
				return new UIntPtr((uint)singleValue);

			return new UIntPtr((ulong)singleValue);
		}
	}
}
