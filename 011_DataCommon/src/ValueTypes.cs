/*
 * Lets array elements, reflected methods, native pointers, enums and unmanaged memory be handled
 * through one shared set of read, assign and dereference members. IntPtrValue, UIntPtrValue and
 * EnumValue each keep two fields: the original value, returned by GetValue, and a copy held as an
 * Int32Value or Int64Value, chosen by IntPtr.Size. Most numeric reads are passed to that copy.
 * Each Assign override on these three sets both fields together, so the copy tracks the value.
 * MemoryValue reads and writes at a raw address through Marshal, and ArrayElementAccessor writes
 * one slot of an array.
 */
using System;
using System.Runtime.InteropServices;

public partial class ValueTypes
{
	private sealed partial class ArrayElementAccessor : ReferenceAccessorBase
	{
		/// <summary>
		/// Gives the array's element type rather than the array type, so an int[] reports Int32.
		/// </summary>
		public override Type GetNativeType()
		{
			return array.GetType().GetElementType();
		}

		public override void Assign(object value)
		{
			// Array.SetValue rejects a boxed value that needs narrowing, such as an Int32 stored
			// into a byte[]. Integer and char elements are therefore converted first, and Convert
			// throws OverflowException when the value does not fit, as with 300 into a byte[].
			// Boolean, floating and reference elements pass through unchanged.
			TypeCode typeCode = Type.GetTypeCode(array.GetType().GetElementType());
			switch (typeCode)
			{
			case TypeCode.Char:
				value = Convert.ToChar(value);
				break;
			case TypeCode.SByte:
				value = Convert.ToSByte(value);
				break;
			case TypeCode.Byte:
				value = Convert.ToByte(value);
				break;
			case TypeCode.Int16:
				value = Convert.ToInt16(value);
				break;
			case TypeCode.UInt16:
				value = Convert.ToUInt16(value);
				break;
			case TypeCode.Int32:
				value = Convert.ToInt32(value);
				break;
			case TypeCode.UInt32:
				value = Convert.ToUInt32(value);
				break;
			case TypeCode.Int64:
				value = Convert.ToInt64(value);
				break;
			case TypeCode.UInt64:
				value = Convert.ToUInt64(value);
				break;
			}
			array.SetValue(value, index);
		}
	}

	private sealed class MethodBaseValue : AccessorBase
	{
		/// <summary>
		/// May be null; ReadBoolean treats null as false.
		/// </summary>
		private System.Reflection.MethodBase method;

		public override bool ReadBoolean()
		{
			return method != null;
		}

		public override void Assign(object value)
		{
			method = (System.Reflection.MethodBase)value;
		}

		public override IntPtr ToNativeInt()
		{
			// Gives the native entry address of the method from its runtime handle.
			return method.MethodHandle.GetFunctionPointer();
		}

		public override object GetValue()
		{
			return method;
		}

		public override StackValue Dereference()
		{
			return new MethodBaseValue(method);
		}

		public override Type GetNativeType()
		{
			return typeof(System.Reflection.MethodBase);
		}

		public MethodBaseValue(System.Reflection.MethodBase value)
		{
			method = value;
		}
	}

	private sealed partial class IntPtrValue : AccessorBase
	{
		/// <summary>
		/// The pointer held as an Int32Value or Int64Value. Integer, floating and type-code reads
		/// are passed to it.
		/// </summary>
		private StackValue inner;

		/// <summary>
		/// The raw pointer, returned as is by GetValue, ToNativeInt and AsPointer.
		/// </summary>
		private IntPtr pointer;

		public override UIntPtr ToNativeUInt()
		{
			return inner.ToNativeUInt();
		}

		public override int ReadInt32()
		{
			return inner.ReadInt32();
		}

		/// <summary>
		/// Copies the pointer value itself; nothing is loaded from the address it holds.
		/// </summary>
		public override StackValue Dereference()
		{
			return new IntPtrValue(pointer);
		}

		public override float ReadSingle()
		{
			return inner.ReadSingle();
		}

		public override unsafe void* AsPointer()
		{
			return pointer.ToPointer();
		}

		public override TypeCode ReadTypeCode()
		{
			return inner.ReadTypeCode();
		}

		public override short ReadInt16()
		{
			return inner.ReadInt16();
		}

		public override double ReadDouble()
		{
			return inner.ReadDouble();
		}

		public override object GetValue()
		{
			return pointer;
		}

		public override ushort ReadUInt16()
		{
			return inner.ReadUInt16();
		}

		public override byte ReadByte()
		{
			return inner.ReadByte();
		}

		public override sbyte ReadSByte()
		{
			return inner.ReadSByte();
		}

		public override void Assign(object value)
		{
			// The cast throws InvalidCastException for anything but a boxed IntPtr, and in that
			// case neither field changes.
			pointer = (IntPtr)value;
			inner = WrapIntPtr(pointer);
		}

		public override ulong ReadUInt64()
		{
			return inner.ReadUInt64();
		}

		public override Type GetNativeType()
		{
			return typeof(IntPtr);
		}

		public override System.IntPtr ToNativeInt()
		{
			return pointer;
		}

		public override bool ReadBoolean()
		{
			return pointer != System.IntPtr.Zero;
		}

		public override long ReadInt64()
		{
			return inner.ReadInt64();
		}

		public override object ReadAs(Type type, bool flag)
		{
			return inner.ReadAs(type, flag);
		}

		public override uint ReadUInt32()
		{
			return inner.ReadUInt32();
		}

		/// <summary>
		/// Follows the process pointer width, so 0x1000 becomes Int32Value(4096) in a 32-bit
		/// process and Int64Value(4096) in a 64-bit one.
		/// </summary>
		private static StackValue WrapIntPtr(IntPtr value)
		{
			if (System.IntPtr.Size == 4)
			{
				int low = value.ToInt32();
				return new Int32Value(low);
			}
			long full = value.ToInt64();
			return new Int64Value(full);
		}
	}

	private sealed class UIntPtrValue : AccessorBase
	{
		/// <summary>
		/// The pointer bits held as a signed Int32Value or Int64Value, which the numeric reads use.
		/// </summary>
		private StackValue inner;

		private UIntPtr pointer;

		public override UIntPtr ToNativeUInt()
		{
			return pointer;
		}

		/// <summary>
		/// The casts keep the bits rather than the value. In a 32-bit process, 0xFFFFFFFF becomes
		/// Int32Value(-1), and a ulong above long.MaxValue becomes a negative long.
		/// </summary>
		private static StackValue WrapUIntPtr(System.UIntPtr value)
		{
			if (System.IntPtr.Size == 4)
			{
				uint low = value.ToUInt32();
				return new Int32Value((int)low);
			}
			ulong full = value.ToUInt64();
			return new Int64Value((long)full);
		}

		public override object ReadAs(Type type, bool flag)
		{
			return inner.ReadAs(type, flag);
		}

		public override ushort ReadUInt16()
		{
			return inner.ReadUInt16();
		}

		public override TypeCode ReadTypeCode()
		{
			return inner.ReadTypeCode();
		}

		public override Type GetNativeType()
		{
			return typeof(UIntPtr);
		}

		public override double ReadDouble()
		{
			return inner.ReadDouble();
		}

		public override IntPtr ToNativeInt()
		{
			// Goes through the signed copy, so a large unsigned pointer comes back as a negative
			// IntPtr.
			return inner.ToNativeInt();
		}

		public override byte ReadByte()
		{
			return inner.ReadByte();
		}

		public override uint ReadUInt32()
		{
			return inner.ReadUInt32();
		}

		public override sbyte ReadSByte()
		{
			return inner.ReadSByte();
		}

		public override short ReadInt16()
		{
			return inner.ReadInt16();
		}

		public override unsafe void* AsPointer()
		{
			return pointer.ToPointer();
		}

		public override StackValue Dereference()
		{
			return new UIntPtrValue(pointer);
		}

		public override void Assign(object value)
		{
			pointer = (UIntPtr)value;
			inner = WrapUIntPtr(pointer);
		}

		public override int ReadInt32()
		{
			return inner.ReadInt32();
		}

		public override bool ReadBoolean()
		{
			return pointer != System.UIntPtr.Zero;
		}

		public override ulong ReadUInt64()
		{
			return inner.ReadUInt64();
		}

		public override object GetValue()
		{
			return pointer;
		}

		public override long ReadInt64()
		{
			return inner.ReadInt64();
		}

		public override float ReadSingle()
		{
			return inner.ReadSingle();
		}

		public UIntPtrValue(UIntPtr value)
		{
			pointer = value;
			inner = WrapUIntPtr(pointer);
		}
	}

	private sealed partial class EnumValue : AccessorBase
	{
		private StackValue inner;

		private Enum enumValue;

		public override System.IntPtr ToNativeInt()
		{
			// In a 32-bit process the Int32 read is sign-extended to long before the IntPtr is
			// built, so -1 stays -1.
			long num = ((System.IntPtr.Size != 4) ? ReadInt64() : ReadInt32());
			return new IntPtr(num);
		}

		public override object ReadAs(Type type, bool flag)
		{
			return inner.ReadAs(type, flag);
		}

		public override StackValue Dereference()
		{
			return new EnumValue(enumValue);
		}

		public override StackValue Normalize()
		{
			return inner.Normalize();
		}

		public override int ReadInt32()
		{
			return inner.ReadInt32();
		}

		public override void Assign(object value)
		{
			if (value == null)
			{
				// A null would reach value.GetTypeCode() in WrapEnum, so it is rejected here
				// first.
				throw new ArgumentException();
			}
			enumValue = (Enum)value;
			inner = WrapEnum(enumValue);
		}

		private static StackValue WrapEnum(Enum value)
		{
			// Enum.GetTypeCode reports the enum's underlying integral type. Byte and UInt16 values
			// always fit an int. A UInt32 value of 4000000000 keeps its bits and becomes
			// -294967296, and UInt64 is reinterpreted as long in the same way.
			switch (value.GetTypeCode())
			{
			case TypeCode.Byte:
			case TypeCode.UInt16:
			case TypeCode.UInt32:
				return new Int32Value((int)Convert.ToUInt32(value));
			case TypeCode.SByte:
			case TypeCode.Int16:
			case TypeCode.Int32:
			{
				int number = Convert.ToInt32(value);
				return new Int32Value(number);
			}
			case TypeCode.UInt64:
				return new Int64Value((long)Convert.ToUInt64(value));
			case TypeCode.Int64:
				return new Int64Value(Convert.ToInt64(value));
			default:
				// Reached by any underlying type code not listed above, such as Char or Boolean.
				throw new InvalidOperationException();
			}
		}

		public override short ReadInt16()
		{
			return inner.ReadInt16();
		}

		public override float ReadSingle()
		{
			return inner.ReadSingle();
		}

		public override UIntPtr ToNativeUInt()
		{
			// In a 32-bit process the UInt32 read is zero-extended, so 0xFFFFFFFF stays
			// 4294967295.
			ulong num = ((System.IntPtr.Size != 4) ? ReadUInt64() : ReadUInt32());
			return new System.UIntPtr(num);
		}

		public override ushort ReadUInt16()
		{
			return inner.ReadUInt16();
		}

		public override uint ReadUInt32()
		{
			return inner.ReadUInt32();
		}

		public override byte ReadByte()
		{
			return inner.ReadByte();
		}

		public override object GetValue()
		{
			return enumValue;
		}

		public override double ReadDouble()
		{
			return inner.ReadDouble();
		}

		public override long ReadInt64()
		{
			return inner.ReadInt64();
		}

		public override Type GetNativeType()
		{
			return enumValue.GetType();
		}

		public override ulong ReadUInt64()
		{
			return inner.ReadUInt64();
		}

		public override TypeCode ReadTypeCode()
		{
			return inner.ReadTypeCode();
		}

		public override sbyte ReadSByte()
		{
			return inner.ReadSByte();
		}
	}

	private sealed partial class MemoryValue : ReferenceAccessorBase
	{
		/// <summary>
		/// Decides how Assign writes. A value type is marshaled as a whole structure, while any
		/// other type writes one primitive.
		/// </summary>
		private Type targetType;

		private IntPtr address;

		public override long ReadInt64()
		{
			return Marshal.ReadInt64(address);
		}

		public override object GetValue()
		{
			// PtrToStructure can only build value types here, so any other target type throws.
			if (!targetType.IsValueType)
			{
				throw new InvalidOperationException();
			}
			return Marshal.PtrToStructure(address, targetType);
		}

		public override System.IntPtr ToNativeInt()
		{
			// Reads one pointer-sized word from the address: 4 bytes in a 32-bit process, 8 in a
			// 64-bit one.
			long num = ((System.IntPtr.Size != 4) ? Marshal.ReadInt64(address) : Marshal.ReadInt32(address));
			return new IntPtr(num);
		}

		public override byte ReadByte()
		{
			return Marshal.ReadByte(address);
		}

		public override ulong ReadUInt64()
		{
			// Marshal only reads signed integers, so unsigned reads cast the signed result,
			// keeping the bits.
			return (ulong)Marshal.ReadInt64(address);
		}

		public override sbyte ReadSByte()
		{
			return (sbyte)Marshal.ReadByte(address);
		}

		public override char ReadChar()
		{
			// Reads a char as its 16-bit code unit.
			return (char)Marshal.ReadInt16(address);
		}

		public override void Assign(object value)
		{
			if (value == null)
			{
				throw new ArgumentException();
			}
			if (targetType.IsValueType)
			{
				// With fDeleteOld set, StructureToPtr first frees any memory that the old
				// structure's fields point to. Those fields must therefore hold valid data or be
				// zero.
				Marshal.StructureToPtr(value, address, fDeleteOld: true);
				return;
			}
			// The number of bytes written follows the value's runtime type, not targetType. A
			// boxed Int16 writes 2 bytes, and an Int64 writes 8.
			switch (Type.GetTypeCode(value.GetType()))
			{
			case TypeCode.Char:
				Marshal.WriteInt16(address, Convert.ToChar(value));
				break;
			case TypeCode.SByte:
				Marshal.WriteByte(address, (byte)Convert.ToSByte(value));
				break;
			case TypeCode.Byte:
				Marshal.WriteByte(address, Convert.ToByte(value));
				break;
			case TypeCode.Int16:
				Marshal.WriteInt16(address, Convert.ToInt16(value));
				break;
			case TypeCode.UInt16:
				Marshal.WriteInt16(address, (short)Convert.ToUInt16(value));
				break;
			case TypeCode.Int32:
				Marshal.WriteInt32(address, Convert.ToInt32(value));
				break;
			case TypeCode.UInt32:
				Marshal.WriteInt32(address, (int)Convert.ToUInt32(value));
				break;
			case TypeCode.Int64:
				Marshal.WriteInt64(address, Convert.ToInt64(value));
				break;
			case TypeCode.UInt64:
				Marshal.WriteInt64(address, (long)Convert.ToUInt64(value));
				break;
			case TypeCode.Single:
				// Stores the 4-byte IEEE bit pattern of the float, not its integer value.
				Marshal.WriteInt32(address, BitConverter.ToInt32(BitConverter.GetBytes(Convert.ToSingle(value)), 0));
				break;
			case TypeCode.Double:
				// Stores the 8-byte bit pattern of the double, which ReadDouble reads back.
				Marshal.WriteInt64(address, BitConverter.ToInt64(BitConverter.GetBytes(Convert.ToDouble(value)), 0));
				break;
			default:
				throw new ArgumentException();
			}
		}

		public override StackValue Dereference()
		{
			return new MemoryValue(address, targetType);
		}

		public override TypeCode ReadTypeCode()
		{
			// Memory carries no type information, so no type code is reported.
			return TypeCode.Empty;
		}

		public override double ReadDouble()
		{
			// Rebuilds the double from the same 8 bytes, the inverse of the Double case in Assign.
			byte[] value = BitConverter.GetBytes(Marshal.ReadInt64(address));
			return BitConverter.ToDouble(value, 0);
		}

		public override ushort ReadUInt16()
		{
			return (ushort)Marshal.ReadInt16(address);
		}

		public override uint ReadUInt32()
		{
			return (uint)Marshal.ReadInt32(address);
		}

		public override int ReadInt32()
		{
			return Marshal.ReadInt32(address);
		}
	}
}
