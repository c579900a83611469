/*
 * Wraps single runtime values in StackValue subclasses so callers can read them as any integer
 * width, get or replace the underlying object, and clone them. Narrowing reads are plain casts, so
 * out-of-range values wrap instead of failing. The pointer wrapper keeps a boxed
 * System.Reflection.Pointer next to an integer copy of its address, sized to the platform. Its
 * static helpers add, subtract or compare pointers through that integer view, and re-box
 * arithmetic results with the original pointer type. Comparisons return an Int32Value holding 32
 * for equal, and 1 or 2 for the two unequal orders.
 */
using System;
using System.Reflection;

public partial class ConvertibleValues
{
	private sealed partial class SByteValue : StackValue
	{
		public override byte ToByte()
		{
			// An sbyte of -1 reads here as 255; ToUInt16 and ToUInt32 below wrap the same way to
			// 65535 and 4294967295, while ToInt16 keeps the sign.
			return (byte)sbyteValue;
		}

		public override short ToInt16()
		{
			return sbyteValue;
		}

		public override ushort ToUInt16()
		{
			return (ushort)sbyteValue;
		}

		public override uint ToUInt32()
		{
			return (uint)sbyteValue;
		}

		public override object GetValue()
		{
			return sbyteValue;
		}

		public override Type GetValueType()
		{
			return typeof(sbyte);
		}

		public override void SetValue(object a)
		{
			// Convert.ToSByte throws OverflowException for numbers outside -128..127, so such
			// input leaves the stored value unchanged.
			sbyteValue = Convert.ToSByte(a);
		}

		public override StackValue Clone()
		{
			return new SByteValue(sbyteValue);
		}
	}

	private sealed class UInt32Value : StackValue
	{
		private uint storedValue;

		public override byte ToByte()
		{
			return (byte)storedValue;
		}

		/// <summary>
		/// Reinterprets the bits, so 4294967295 reads back as -1.
		/// </summary>
		public override int ToInt322()
		{
			return (int)storedValue;
		}

		public override short ToInt16()
		{
			return (short)storedValue;
		}

		public override sbyte ToSByte()
		{
			return (sbyte)storedValue;
		}

		public override ushort ToUInt16()
		{
			return (ushort)storedValue;
		}

		public override uint ToUInt32()
		{
			return storedValue;
		}

		public override object GetValue()
		{
			return storedValue;
		}

		public override Type GetValueType()
		{
			return typeof(uint);
		}

		public override void SetValue(object a)
		{
			storedValue = Convert.ToUInt32(a);
		}

		/// <summary>
		/// Gives the signed form of the same bits, so values above int.MaxValue turn negative; for
		/// example, 3000000000 becomes -1294967296.
		/// </summary>
		public override ValueAccessorBase AsNativeValue()
		{
			return new Int32Value(ToInt322());
		}

		public override StackValue Clone()
		{
			return new UInt32Value(storedValue);
		}

		public UInt32Value(uint a)
		{
			storedValue = a;
		}
	}

	private sealed class UInt64Value : StackValue
	{
		private ulong storedValue;

		public override byte ToByte()
		{
			return (byte)storedValue;
		}

		public override int ToInt322()
		{
			return (int)storedValue;
		}

		public override short ToInt16()
		{
			return (short)storedValue;
		}

		/// <summary>
		/// Reinterprets the bits, so 18446744073709551615 becomes -1; AsNativeValue relies on this.
		/// </summary>
		public override long ToInt642()
		{
			return (long)storedValue;
		}

		public override sbyte ToSByte()
		{
			return (sbyte)storedValue;
		}

		public override ulong ToUInt64()
		{
			return storedValue;
		}

		public override ushort ToUInt16()
		{
			return (ushort)storedValue;
		}

		public override uint ToUInt32()
		{
			return (uint)storedValue;
		}

		public override object GetValue()
		{
			return storedValue;
		}

		public override void SetValue(object a)
		{
			storedValue = Convert.ToUInt64(a);
		}

		public override ValueAccessorBase AsNativeValue()
		{
			return new Int64Value(ToInt642());
		}

		public override StackValue Clone()
		{
			ulong s = storedValue;
			return new UInt64Value(s);
		}

		public UInt64Value(ulong a)
		{
			storedValue = a;
		}
	}

	private sealed class ObjectValue : ValueAccessorBase
	{
		private object storedObject;

		/// <summary>
		/// Treats any non-null object as true and null as false.
		/// </summary>
		public override bool IsGreaterThanUnsigned()
		{
			return storedObject != null;
		}

		public override object GetValue()
		{
			return storedObject;
		}

		public override TypeCode GetTypeCode()
		{
			return TypeCode.Object;
		}

		public override Type GetValueType()
		{
			return typeof(object);
		}

		public override void SetValue(object a)
		{
			storedObject = a;
		}

		/// <summary>
		/// Uses reference equality, so two separately boxed equal numbers count as different. Both
		/// null gives 32, a non-null left against a null right gives 1, and every other unequal
		/// pair gives 2.
		/// </summary>
		public static StackValue CompareValues(StackValue a, StackValue b)
		{
			object left = a.GetValue();
			object right = b.GetValue();
			int result;
			if (left == right)
			{
				result = 32;
			}
			else if (right == null)
			{
				result = 1;
			}
			else
			{
				result = 2;
			}
			return new Int32Value(result);
		}

		public override StackValue Clone()
		{
			return new ObjectValue(storedObject);
		}

		public ObjectValue(object a)
		{
			storedObject = a;
		}
	}

	private sealed partial class CompareOps : ValueAccessorBase
	{
		/// <summary>
		/// Pointer type returned by GetValueType and reused when AddPointers and SubtractPointers
		/// re-box their result.
		/// </summary>
		private Type valueType;

		/// <summary>
		/// Integer copy of the pointer's address, rebuilt by SetValue; the integer, floating and
		/// ConvertTo reads all go through it.
		/// </summary>
		private StackValue innerValue;

		private object boxedPointer;

		public override byte ToByte()
		{
			return innerValue.ToByte();
		}

		public override int ToInt322()
		{
			return innerValue.ToInt322();
		}

		public override short ToInt16()
		{
			return innerValue.ToInt16();
		}

		public override long ToInt642()
		{
			return innerValue.ToInt642();
		}

		public override sbyte ToSByte()
		{
			return innerValue.ToSByte();
		}

		public override ulong ToUInt64()
		{
			return innerValue.ToUInt64();
		}

		public override ushort ToUInt16()
		{
			return innerValue.ToUInt16();
		}

		public override uint ToUInt32()
		{
			return innerValue.ToUInt32();
		}

		public override float ToSingle()
		{
			return innerValue.ToSingle();
		}

		public override double ToDouble()
		{
			return innerValue.ToDouble();
		}

		public override IntPtr ToIntPtr()
		{
			return innerValue.ToIntPtr();
		}

		public override UIntPtr ToNativeUnsignedInt()
		{
			return innerValue.ToNativeUnsignedInt();
		}

		/// <summary>
		/// Reads the address from the boxed pointer itself, not from innerValue.
		/// </summary>
		public override unsafe void* ToPointer2()
		{
			return Pointer.Unbox(boxedPointer);
		}

		public override bool IsGreaterThanUnsigned()
		{
			// A pointer counts as true only when a boxed pointer is present and its address is
			// non-zero.
			unsafe
			{
				return boxedPointer != null && Pointer.Unbox(boxedPointer) != null;
			}
		}

		public override object GetValue()
		{
			return boxedPointer;
		}

		/// <summary>
		/// At least one operand must be a CompareOps, otherwise the cast of b throws; that operand
		/// supplies the result's pointer type. e turns on overflow checking and r picks unsigned
		/// operands, while the width follows the platform. On a 32-bit process, a=1 and b=2
		/// unsigned and unchecked give 0xFFFFFFFF, stored as -1; with e set, the subtraction throws
		/// OverflowException.
		/// </summary>
		public static unsafe StackValue SubtractPointers(StackValue a, StackValue b, bool e, bool r)
		{
			CompareOps pointerValue = (a as CompareOps) ?? (CompareOps)b;
			IntPtr difference;
			if (pointerValue.GetTypeCode() == TypeCode.UInt32)
			{
				int num;
				if (r)
				{
					uint num2 = a.ToUInt32();
					uint num3 = b.ToUInt32();
					num = (int)(e ? checked(num2 - num3) : (num2 - num3));
				}
				else
				{
					int num4 = a.ToInt322();
					int num5 = b.ToInt322();
					num = (e ? checked(num4 - num5) : (num4 - num5));
				}
				difference = new IntPtr(num);
			}
			else
			{
				long num6;
				if (r)
				{
					ulong num7 = a.ToUInt64();
					ulong num8 = b.ToUInt64();
					num6 = (long)(e ? checked(num7 - num8) : (num7 - num8));
				}
				else
				{
					long num9 = a.ToInt642();
					long num10 = b.ToInt642();
					num6 = (e ? checked(num9 - num10) : (num9 - num10));
				}
				difference = new IntPtr(num6);
			}
			// Re-boxes the difference as a pointer of the same type so later steps still see a
			// pointer value.
			return new CompareOps(Pointer.Box(difference.ToPointer(), pointerValue.GetValueType()), pointerValue.GetValueType());
		}

		public override StackValue Clone()
		{
			return new CompareOps(boxedPointer, valueType);
		}

		/// <summary>
		/// Keeps both representations in step; setting only boxedPointer would leave conversions
		/// reading the old address.
		/// </summary>
		public override void SetValue(object a)
		{
			boxedPointer = a;
			innerValue = FromPointer(a);
		}

		/// <summary>
		/// Compares rather than subtracts, returning 32, 1 or 2 like ObjectValue.CompareValues, and
		/// here e selects unsigned comparison. On 32-bit, an address of 0xFFFFFFFF is greater than
		/// 1 only when e is true; otherwise it reads as -1 and gives 2.
		/// </summary>
		public static StackValue SubtractIntegers(StackValue a, StackValue b, bool e)
		{
			CompareOps pointerValue = (a as CompareOps) ?? (CompareOps)b;
			int result;
			if (pointerValue.GetTypeCode() == TypeCode.UInt32)
			{
				if (e)
				{
					uint num = a.ToUInt32();
					uint num2 = b.ToUInt32();
					result = (num == num2) ? 32 : ((num > num2) ? 1 : 2);
				}
				else
				{
					int num3 = a.ToInt322();
					int num4 = b.ToInt322();
					result = (num3 == num4) ? 32 : ((num3 > num4) ? 1 : 2);
				}
			}
			else if (e)
			{
				ulong num5 = a.ToUInt64();
				ulong num6 = b.ToUInt64();
				result = (num5 == num6) ? 32 : ((num5 > num6) ? 1 : 2);
			}
			else
			{
				long num7 = a.ToInt642();
				long num8 = b.ToInt642();
				result = (num7 == num8) ? 32 : ((num7 > num8) ? 1 : 2);
			}
			return new Int32Value(result);
		}

		/// <summary>
		/// A null box maps to address zero. The result is an Int32Value on 32-bit processes and an
		/// Int64Value otherwise, matching GetTypeCode.
		/// </summary>
		private static unsafe StackValue FromPointer(object a)
		{
			IntPtr intPtr = ((a != null) ? ((IntPtr)Pointer.Unbox(a)) : IntPtr.Zero);
			if (IntPtr.Size == 4)
			{
				return new Int32Value(((IntPtr)intPtr).ToInt32());
			}
			return new Int64Value(((IntPtr)intPtr).ToInt64());
		}

		/// <summary>
		/// Follows the same operand rule and flags as SubtractPointers. With e and r set on 64-bit,
		/// a sum past ulong.MaxValue throws instead of wrapping.
		/// </summary>
		public static unsafe StackValue AddPointers(StackValue a, StackValue b, bool e, bool r)
		{
			CompareOps pointerValue = (a as CompareOps) ?? (CompareOps)b;
			IntPtr sum;
			if (pointerValue.GetTypeCode() == TypeCode.UInt32)
			{
				int num;
				if (r)
				{
					uint num2 = a.ToUInt32();
					uint num3 = b.ToUInt32();
					num = (int)(e ? checked(num2 + num3) : (num2 + num3));
				}
				else
				{
					int num4 = a.ToInt322();
					int num5 = b.ToInt322();
					num = (e ? checked(num4 + num5) : (num4 + num5));
				}
				sum = new IntPtr(num);
			}
			else
			{
				long num6;
				if (r)
				{
					ulong num7 = a.ToUInt64();
					ulong num8 = b.ToUInt64();
					num6 = (long)(e ? checked(num7 + num8) : (num7 + num8));
				}
				else
				{
					long num9 = a.ToInt642();
					long num10 = b.ToInt642();
					num6 = (e ? checked(num9 + num10) : (num9 + num10));
				}
				sum = new IntPtr(num6);
			}
			return new CompareOps(Pointer.Box(sum.ToPointer(), pointerValue.GetValueType()), pointerValue.GetValueType());
		}

		/// <summary>
		/// Reports the platform's pointer width as an unsigned code, which the arithmetic and
		/// comparison helpers use to choose 32- or 64-bit math.
		/// </summary>
		public override TypeCode GetTypeCode()
		{
			if (IntPtr.Size != 4)
			{
				return TypeCode.UInt64;
			}
			return TypeCode.UInt32;
		}

		public override Type GetValueType()
		{
			return valueType;
		}

		/// <summary>
		/// Conversion goes through the integer address, so the target receives a number rather than
		/// the pointer.
		/// </summary>
		public override object ConvertTo(Type a, bool b)
		{
			return innerValue.ConvertTo(a, b);
		}
	}

	private sealed partial class HandleValue : ValueAccessorBase
	{
		private object storedReference;

		public override object GetValue()
		{
			return storedReference;
		}

		public override void SetValue(object a)
		{
			// Accepts only null or a value-type instance; any class instance throws
			// ArgumentException and keeps the old reference.
			if (a != null && !(a is ValueType))
			{
				throw new ArgumentException();
			}
			storedReference = a;
		}
	}
}
