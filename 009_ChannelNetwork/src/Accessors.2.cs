/*
 * Wraps single primitive values, boxed objects and unmanaged pointers as StackValue objects that
 * can be read back as any integer width. Each wrapper keeps one field, and SetRawValue and
 * GetRawValue move that field to and from object. AsTypedValue widens small integer kinds to
 * Int32Value and 64-bit kinds to LongValue. Narrowing readers use plain casts, so in an unchecked
 * context they keep only the low bits. BinaryOpFactory pairs a boxed pointer with an integer
 * wrapper of the platform's pointer width, and its static helpers do pointer addition and
 * comparison.
 */
using System;
using System.Reflection;

public partial class Accessors
{
	private sealed partial class UShortValue : StackValue
	{
		/// <summary>
		/// Any ushort fits in an int, so widening through ToInt322 loses nothing.
		/// </summary>
		public override AccessorBase AsTypedValue()
		{
			return new Int32Value(this.ToInt322());
		}

		public override byte ToByte()
		{
			// In an unchecked context only the low 8 bits survive, so 300 becomes 44.
			return (byte)this.ushortValue;
		}

		public override uint ToUInt32()
		{
			return this.ushortValue;
		}

		public override object GetRawValue()
		{
			return this.ushortValue;
		}

		public override void SetRawValue(object value)
		{
			// Convert.ToUInt16 throws OverflowException for values outside 0..65535, such as
			// 70000, and returns 0 for null.
			this.ushortValue = System.Convert.ToUInt16(value);
		}

		public override sbyte ToSByte()
		{
			return (sbyte)this.ushortValue;
		}

		public override int ToInt322()
		{
			return this.ushortValue;
		}

		public override ushort ToUInt16()
		{
			return this.ushortValue;
		}
	}

	private sealed partial class BoolValue : StackValue
	{
		private bool flag;

		public override int ToInt322()
		{
			// Maps true to 1 and false to 0, which is also the value AsTypedValue produces.
			return this.flag ? 1 : 0;
		}

		public override System.Type GetValueType()
		{
			return typeof(bool);
		}

		public override AccessorBase AsTypedValue()
		{
			return new Int32Value(this.ToInt322());
		}

		public override object GetRawValue()
		{
			return this.flag;
		}

		public override void SetRawValue(object value)
		{
			// Convert.ToBoolean accepts numbers, where non-zero is true, and the strings "True" or
			// "False"; null gives false.
			this.flag = System.Convert.ToBoolean(value);
		}

		public override StackValue Clone()
		{
			return new BoolValue(this.flag);
		}
	}

	private sealed partial class CharValue : StackValue
	{
		private char charValue;

		public override object GetRawValue()
		{
			return this.charValue;
		}

		public override ushort ToUInt16()
		{
			return this.charValue;
		}

		public override short ToInt16()
		{
			return (short)this.charValue;
		}

		public override byte ToByte()
		{
			return (byte)this.charValue;
		}

		public override AccessorBase AsTypedValue()
		{
			return new Int32Value(this.ToInt322());
		}

		public override int ToInt322()
		{
			return this.charValue;
		}

		public override void SetRawValue(object value)
		{
			// Convert.ToChar throws InvalidCastException for types it cannot convert, such as
			// bool, and OverflowException for numbers outside the char range.
			this.charValue = System.Convert.ToChar(value);
		}

		public override StackValue Clone()
		{
			return new CharValue(this.charValue);
		}

		public override sbyte ToSByte()
		{
			return (sbyte)this.charValue;
		}

		public override uint ToUInt32()
		{
			return this.charValue;
		}
	}

	private sealed partial class ByteValue : StackValue
	{
		private byte byteValue;

		public override System.Type GetValueType()
		{
			return typeof(byte);
		}

		public override ushort ToUInt16()
		{
			return this.byteValue;
		}

		public override byte ToByte()
		{
			return this.byteValue;
		}

		public override sbyte ToSByte()
		{
			return (sbyte)this.byteValue;
		}

		public override StackValue Clone()
		{
			return new ByteValue(this.byteValue);
		}

		public override void SetRawValue(object value)
		{
			this.byteValue = System.Convert.ToByte(value);
		}

		public override object GetRawValue()
		{
			return this.byteValue;
		}

		public override short ToInt16()
		{
			// Every byte fits in a short, so no sign change can occur here.
			return this.byteValue;
		}

		public override AccessorBase AsTypedValue()
		{
			return new Int32Value(this.ToInt322());
		}

		public override int ToInt322()
		{
			return this.byteValue;
		}

		public override uint ToUInt32()
		{
			return this.byteValue;
		}
	}

	private sealed class SByteValue : StackValue
	{
		private sbyte sbyteValue;

		public override ushort ToUInt16()
		{
			// A negative sbyte is sign-extended and then read as unsigned, so -1 becomes 65535.
			return (ushort)this.sbyteValue;
		}

		public override uint ToUInt32()
		{
			// As with ToUInt16, -1 becomes 4294967295 after sign extension.
			return (uint)this.sbyteValue;
		}

		public override short ToInt16()
		{
			return this.sbyteValue;
		}

		public override void SetRawValue(object value)
		{
			this.sbyteValue = System.Convert.ToSByte(value);
		}

		public override byte ToByte()
		{
			// Keeps the two's-complement bit pattern in an unchecked context, so -1 becomes 255
			// and -128 becomes 128.
			return (byte)this.sbyteValue;
		}

		public override AccessorBase AsTypedValue()
		{
			return new Int32Value(this.ToInt322());
		}

		public override sbyte ToSByte()
		{
			return this.sbyteValue;
		}

		public override object GetRawValue()
		{
			return this.sbyteValue;
		}

		public override StackValue Clone()
		{
			return new SByteValue(this.sbyteValue);
		}

		public SByteValue(sbyte sbyteValue)
		{
			this.sbyteValue = sbyteValue;
		}

		public override int ToInt322()
		{
			return this.sbyteValue;
		}
	}

	private sealed partial class UInt32Value : StackValue
	{
		private uint uintValue;

		public override short ToInt16()
		{
			return (short)this.uintValue;
		}

		public override StackValue Clone()
		{
			return new UInt32Value(this.uintValue);
		}

		public override void SetRawValue(object value)
		{
			this.uintValue = System.Convert.ToUInt32(value);
		}

		public override AccessorBase AsTypedValue()
		{
			return new Int32Value(this.ToInt322());
		}

		public override int ToInt322()
		{
			// Values above int.MaxValue come back negative in an unchecked context; 4294967295
			// becomes -1.
			return (int)this.uintValue;
		}

		public override byte ToByte()
		{
			return (byte)this.uintValue;
		}

		public override uint ToUInt32()
		{
			return this.uintValue;
		}

		public override ushort ToUInt16()
		{
			return (ushort)this.uintValue;
		}

		public override sbyte ToSByte()
		{
			return (sbyte)this.uintValue;
		}

		public override object GetRawValue()
		{
			return this.uintValue;
		}
	}

	private sealed partial class UInt64Value : StackValue
	{
		private ulong ulongValue;

		public override short ToInt16()
		{
			return (short)this.ulongValue;
		}

		public override ulong ToUInt64()
		{
			return this.ulongValue;
		}

		public override int ToInt322()
		{
			return (int)this.ulongValue;
		}

		public override object GetRawValue()
		{
			return this.ulongValue;
		}

		public override StackValue Clone()
		{
			return new UInt64Value(this.ulongValue);
		}

		public override void SetRawValue(object value)
		{
			this.ulongValue = System.Convert.ToUInt64(value);
		}

		public override AccessorBase AsTypedValue()
		{
			// Widens through ToInt642, so values above long.MaxValue arrive in the LongValue as
			// negative numbers.
			return new LongValue(this.ToInt642());
		}

		public override byte ToByte()
		{
			return (byte)this.ulongValue;
		}

		public override long ToInt642()
		{
			return (long)this.ulongValue;
		}

		public override sbyte ToSByte()
		{
			return (sbyte)this.ulongValue;
		}

		public override uint ToUInt32()
		{
			return (uint)this.ulongValue;
		}

		public override ushort ToUInt16()
		{
			return (ushort)this.ulongValue;
		}
	}

	private sealed class ExceptionValue : AccessorBase
	{
		/// <summary>
		/// Holds any object as it was given; nothing here converts or checks its type.
		/// </summary>
		private object objectValue;

		public override System.Type GetValueType()
		{
			return typeof(object);
		}

		public override void SetRawValue(object value)
		{
			this.objectValue = value;
		}

		public override bool HasValue()
		{
			return this.objectValue != null;
		}

		public override System.TypeCode GetTypeCode()
		{
			return System.TypeCode.Object;
		}

		public override object GetRawValue()
		{
			return this.objectValue;
		}

		public override StackValue Clone()
		{
			// The new wrapper refers to the same object, so changes to a mutable object show
			// through both wrappers.
			return new ExceptionValue(this.objectValue);
		}

		/// <summary>
		/// Compares by reference, because == on two object operands is reference equality, so two
		/// separately boxed equal numbers do not match.
		/// </summary>
		public static StackValue AreEqual(StackValue left, StackValue right)
		{
			object leftValue = left.GetRawValue();
			object rightValue = right.GetRawValue();
			int result;
			// Trace: both null gives 32, left null with right set gives 64, left set with right
			// null gives 1, and two different objects give 64.
			if (leftValue == rightValue)
			{
				result = 32;
			}
			else if (rightValue != null)
			{
				result = 64;
			}
			else
			{
				result = 1;
			}
			return new Int32Value(result);
		}

		public ExceptionValue(object objectValue)
		{
			this.objectValue = objectValue;
		}
	}

	private sealed partial class BinaryOpFactory : AccessorBase
	{
		/// <summary>
		/// Integer view of the pointer address, rebuilt by SetRawValue so that it always follows
		/// the boxed pointer.
		/// </summary>
		private StackValue inner;
		private System.Type valueType;
		private object pointer;

		/// <summary>
		/// Whichever operand is a BinaryOpFactory supplies the width and the pointer type of the
		/// result; when both are, the left one is used.
		/// </summary>
		public static unsafe StackValue AddPointer(StackValue left, StackValue right, bool isChecked, bool isUnsigned)
		{
			BinaryOpFactory target = left is BinaryOpFactory ? (BinaryOpFactory)left : (BinaryOpFactory)right;
			IntPtr address;
			// On 4-byte platforms the address is added as 32 bits. For example, 0xFFFFFFF0 + 0x20
			// unsigned wraps to 0x10 unless isChecked, which throws OverflowException.
			if (target.GetTypeCode() == System.TypeCode.UInt32)
			{
				int sum;
				if (isUnsigned)
				{
					uint x = left.ToUInt32();
					uint y = right.ToUInt32();
					sum = (int)(isChecked ? checked(x + y) : x + y);
				}
				else
				{
					int x = left.ToInt322();
					int y = right.ToInt322();
					sum = isChecked ? checked(x + y) : x + y;
				}
				address = new IntPtr(sum);
			}
			else
			{
				long sum;
				if (isUnsigned)
				{
					ulong x = left.ToUInt64();
					ulong y = right.ToUInt64();
					sum = (long)(isChecked ? checked(x + y) : x + y);
				}
				else
				{
					long x = left.ToInt642();
					long y = right.ToInt642();
					sum = isChecked ? checked(x + y) : x + y;
				}
				address = new IntPtr(sum);
			}
			// Reboxes the new address with the pointer type of the target operand, so the result
			// keeps that pointer type.
			object boxed = Pointer.Box(address.ToPointer(), target.GetValueType());
			return new BinaryOpFactory(boxed, target.GetValueType());
		}

		public override long ToInt642()
		{
			return this.inner.ToInt642();
		}

		public override ulong ToUInt64()
		{
			return this.inner.ToUInt64();
		}

		public override int ToInt322()
		{
			return this.inner.ToInt322();
		}

		public override sbyte ToSByte()
		{
			return this.inner.ToSByte();
		}

		public override byte ToByte()
		{
			return this.inner.ToByte();
		}

		public override System.Type GetValueType()
		{
			return this.valueType;
		}

		public override bool HasValue()
		{
			return this.pointer != null;
		}

		public override object ConvertToType(System.Type type, bool flag)
		{
			return this.inner.ConvertToType(type, flag);
		}

		public override StackValue Clone()
		{
			// Copies only the boxed pointer and its type; the new instance shares the pointer
			// value but not this instance's inner field object.
			return new BinaryOpFactory(this.pointer, this.valueType);
		}

		public override unsafe void* ToPointer2()
		{
			return Pointer.Unbox(this.pointer);
		}

		private static unsafe StackValue WrapPointer(object value)
		{
			// A null value is treated as address zero instead of being unboxed.
			IntPtr address = value != null ? new IntPtr(Pointer.Unbox(value)) : IntPtr.Zero;
			// Picks the wrapper width from IntPtr.Size, matching the width that GetTypeCode
			// reports.
			if (IntPtr.Size == 4)
			{
				return new Int32Value(address.ToInt32());
			}
			return new LongValue(address.ToInt64());
		}

		/// <summary>
		/// Uses the same width choice as AddPointer, and unsigned mode also changes the ordering of
		/// addresses whose top bit is set.
		/// </summary>
		public static StackValue ComparePointers(StackValue left, StackValue right, bool isUnsigned)
		{
			BinaryOpFactory target = left is BinaryOpFactory ? (BinaryOpFactory)left : (BinaryOpFactory)right;
			int result;
			if (target.GetTypeCode() == System.TypeCode.UInt32)
			{
				if (isUnsigned)
				{
					uint x = left.ToUInt32();
					uint y = right.ToUInt32();
					// 32 means equal, 64 means x is less than y because the equal case was already
					// taken, and 1 means greater; for example 5 against 9 gives 64.
					result = x == y ? 32 : (x <= y ? 64 : 1);
				}
				else
				{
					int x = left.ToInt322();
					int y = right.ToInt322();
					result = x == y ? 32 : (x <= y ? 64 : 1);
				}
			}
			else if (isUnsigned)
			{
				ulong x = left.ToUInt64();
				ulong y = right.ToUInt64();
				result = x == y ? 32 : (x <= y ? 64 : 1);
			}
			else
			{
				long x = left.ToInt642();
				long y = right.ToInt642();
				result = x == y ? 32 : (x <= y ? 64 : 1);
			}
			return new Int32Value(result);
		}

		public override void SetRawValue(object value)
		{
			// The pointer must be stored before WrapPointer runs, so that both fields describe the
			// same address.
			this.pointer = value;
			this.inner = WrapPointer(value);
		}

		public override UIntPtr ToUIntPtr()
		{
			return this.inner.ToUIntPtr();
		}

		public override IntPtr ToIntPtr()
		{
			return this.inner.ToIntPtr();
		}

		public override uint ToUInt32()
		{
			return this.inner.ToUInt32();
		}

		public override float ToSingle()
		{
			return this.inner.ToSingle();
		}

		public override short ToInt16()
		{
			return this.inner.ToInt16();
		}

		public override double ToDouble()
		{
			return this.inner.ToDouble();
		}

		public override ushort ToUInt16()
		{
			return this.inner.ToUInt16();
		}

		public override System.TypeCode GetTypeCode()
		{
			// Any size other than 4 bytes is reported as UInt64, which sends AddPointer and
			// ComparePointers down their 64-bit paths.
			if (IntPtr.Size != 4)
			{
				return System.TypeCode.UInt64;
			}
			return System.TypeCode.UInt32;
		}

		public override object GetRawValue()
		{
			return this.pointer;
		}
	}
}
