/*
 * Nested wrappers inside Arithmetic that give typed read and write access to a value held
 * elsewhere: behind another accessor with memory fences, in a pair kept in step, in a field of a
 * container, in an array element, in a method handle, in a native-sized integer, in an enum, or in
 * raw memory at a pointer. Numeric conversions mostly delegate to an inner operand built from the
 * raw value, an IntValue when IntPtr.Size is 4 and a LongValue otherwise. Setters that replace the
 * raw value rebuild that inner operand, so later reads agree with the new value.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;

public partial class Arithmetic
{
	private sealed partial class BarrierReference : Anchor
	{
		/// <summary>
		/// Type and null queries pass straight through without a fence. Only value reads and writes
		/// are fenced.
		/// </summary>
		public override bool IsNullValue()
		{
			return sourceAccessor.IsNullValue();
		}

		public override short AsInt16()
		{
			short result = sourceAccessor.AsInt16();
			// A full fence after the read keeps later memory operations on this thread from moving
			// ahead of it.
			Thread.MemoryBarrier();
			return result;
		}

		public override void SetValue(object value)
		{
			// A full fence before the write makes earlier memory operations complete before the
			// value is stored.
			Thread.MemoryBarrier();
			sourceAccessor.SetValue(value);
		}

		public override ulong AsUInt64()
		{
			ulong result = sourceAccessor.AsUInt64();
			Thread.MemoryBarrier();
			return result;
		}

		public override object GetValue()
		{
			object result = sourceAccessor.GetValue();
			Thread.MemoryBarrier();
			return result;
		}

		public override TypeCode GetTypeCode()
		{
			return sourceAccessor.GetTypeCode();
		}

		/// <summary>
		/// Returns this same instance rather than a new wrapper.
		/// </summary>
		public override Anchor AsEmpty()
		{
			return this;
		}

		public override uint AsUInt32()
		{
			uint result = sourceAccessor.AsUInt32();
			Thread.MemoryBarrier();
			return result;
		}

		public override byte AsByte()
		{
			byte result = sourceAccessor.AsByte();
			Thread.MemoryBarrier();
			return result;
		}

		public override ushort AsUInt16()
		{
			ushort result = sourceAccessor.AsUInt16();
			Thread.MemoryBarrier();
			return result;
		}

		public override Type GetClrType()
		{
			return sourceAccessor.GetClrType();
		}

		public override Operand Resolve()
		{
			throw new InvalidOperationException();
		}

		public override double AsDouble()
		{
			double result = sourceAccessor.AsDouble();
			Thread.MemoryBarrier();
			return result;
		}

		public override void SetField(FieldInfo field, object value)
		{
			Thread.MemoryBarrier();
			sourceAccessor.SetField(field, value);
		}
	}

	private sealed partial class PairReference : Accessor
	{
		/// <summary>
		/// Receives a copy of primary's value on every SetValue.
		/// </summary>
		private Operand secondary;

		private Operand primary;

		public override Type GetClrType()
		{
			return primary.GetClrType();
		}

		public override bool AsBoolean()
		{
			// Reports whether a primary operand is present, not the truth of its value.
			return primary != null;
		}

		public override object GetValue()
		{
			return primary.GetValue();
		}

		public override Operand Resolve()
		{
			return new PairReference(primary, secondary);
		}

		public override void SetValue(object value)
		{
			primary.SetValue(value);
			// Primary is written first, and secondary gets primary's read-back value. Secondary
			// therefore sees whatever primary actually stored after any conversion of its own.
			secondary.SetValue(primary.GetValue());
		}
	}

	private sealed class FieldInstruction : Accessor
	{
		private Operand container;

		private FieldInfo field;

		public override Operand Resolve()
		{
			return new FieldInstruction(field, container);
		}

		public override Type GetClrType()
		{
			return field.FieldType;
		}

		public override object GetValue()
		{
			object target;
			// When the container is a pointer and the field belongs to a struct, the struct is
			// copied out of native memory with Marshal.PtrToStructure, and the field is read from
			// that copy. Otherwise the field is read from the container's value.
			if (container.GetClrType().IsPointer && field.DeclaringType.IsValueType)
			{
				target = Marshal.PtrToStructure(container.GetIntPtr(), field.DeclaringType);
			}
			else
			{
				target = container.GetValue();
			}
			return field.GetValue(target);
		}

		public override void SetValue(object value)
		{
			// The container performs the write, so a container holding a boxed struct can store
			// the changed copy back.
			container.SetField(field, value);
		}

		public FieldInstruction(FieldInfo field, Operand container)
		{
			this.field = field;
			this.container = container;
		}
	}

	private sealed class ArrayElementReference : Accessor
	{
		private int index;

		private Array array;

		public override Operand Resolve()
		{
			return new ArrayElementReference(array, index);
		}

		public override void SetValue(object value)
		{
			// Integer and char element types get a Convert call first. For example, an int 65
			// stored into a char[] becomes 'A', and Convert.ToByte(300) throws OverflowException.
			// All other element types are passed to Array.SetValue unchanged, which throws if the
			// value is not assignable.
			switch (Type.GetTypeCode(array.GetType().GetElementType()))
			{
			case TypeCode.SByte:
				value = Convert.ToSByte(value);
				break;
			case TypeCode.Byte:
				value = Convert.ToByte(value);
				break;
			case TypeCode.Char:
				value = Convert.ToChar(value);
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

		public override object GetValue()
		{
			return array.GetValue(index);
		}

		public override Type GetClrType()
		{
			return array.GetType().GetElementType();
		}

		public override void SetField(FieldInfo field, object value)
		{
			// For a struct element, GetValue returns a boxed copy, so setting the field only
			// changes that copy.
			object element = GetValue();
			field.SetValue(element, value);
			// Only value-type elements need the write-back. Reference-type elements were changed
			// in place by field.SetValue.
			if (element is ValueType)
			{
				SetValue(element);
			}
		}

		public ArrayElementReference(Array array, int index)
		{
			this.array = array;
			this.index = index;
		}
	}

	private sealed partial class MethodReference : Anchor
	{
		private MethodBase method;

		public override Operand Resolve()
		{
			return new MethodReference(method);
		}

		public override bool AsBoolean()
		{
			return method != null;
		}

		public override void SetValue(object value)
		{
			// A value that is not a MethodBase throws InvalidCastException. A null is accepted and
			// makes AsBoolean return false.
			method = (MethodBase)value;
		}

		public override Type GetClrType()
		{
			return typeof(MethodBase);
		}

		public override nint GetIntPtr()
		{
			// Returns the native entry point from the method handle. A null method makes this
			// throw.
			return method.MethodHandle.GetFunctionPointer();
		}

		public override object GetValue()
		{
			return method;
		}
	}

	private sealed partial class FreeInstruction : Anchor
	{
		/// <summary>
		/// The address seen as an integer, so all numeric conversions read the address value
		/// itself.
		/// </summary>
		private Operand inner;

		private nint address;

		public override float AsSingle()
		{
			return inner.AsSingle();
		}

		public override TypeCode GetTypeCode()
		{
			return inner.GetTypeCode();
		}

		public override void SetValue(object value)
		{
			// Unboxing requires a boxed nint, and any other boxed type throws
			// InvalidCastException. The inner operand is then rebuilt to match the new address.
			address = (nint)value;
			inner = CreateFromIntPtr(address);
		}

		public override Type GetClrType()
		{
			return typeof(nint);
		}

		public override byte AsByte()
		{
			return inner.AsByte();
		}

		private static Operand CreateFromIntPtr(IntPtr pointer)
		{
			// A 4-byte pointer fits an int; otherwise a long is used. For example, address 4096 in
			// a 64-bit process becomes LongValue 4096.
			if (IntPtr.Size == 4)
			{
				return new IntValue(pointer.ToInt32());
			}
			return new LongValue(pointer.ToInt64());
		}

		public override nint GetIntPtr()
		{
			return address;
		}

		public override int AsInt32()
		{
			return inner.AsInt32();
		}

		public override nuint GetUIntPtr()
		{
			return inner.GetUIntPtr();
		}

		public override ushort AsUInt16()
		{
			return inner.AsUInt16();
		}

		public override short AsInt16()
		{
			return inner.AsInt16();
		}

		public override uint AsUInt32()
		{
			return inner.AsUInt32();
		}

		public override bool AsBoolean()
		{
			// Tests the stored address directly, so a zero address is false.
			return address != IntPtr.Zero;
		}

		public override long AsInt64()
		{
			return inner.AsInt64();
		}

		public override sbyte AsSByte()
		{
			return inner.AsSByte();
		}

		public override Operand Resolve()
		{
			return new FreeInstruction(address);
		}

		public override object GetValue()
		{
			return address;
		}

		public override double AsDouble()
		{
			return inner.AsDouble();
		}

		public override ulong AsUInt64()
		{
			return inner.AsUInt64();
		}

		public unsafe override void* AsPointer()
		{
			return ((IntPtr)address).ToPointer();
		}

		public override object ConvertTo(Type conversionType, bool flag)
		{
			return inner.ConvertTo(conversionType, flag);
		}
	}

	private sealed class UIntPtrReference : Anchor
	{
		/// <summary>
		/// Built from the address in both the constructor and SetValue, so it is never stale after
		/// either call.
		/// </summary>
		private Operand inner;

		private nuint address;

		public override void SetValue(object value)
		{
			address = (nuint)value;
			inner = CreateFromUIntPtr(address);
		}

		public override object ConvertTo(Type conversionType, bool flag)
		{
			return inner.ConvertTo(conversionType, flag);
		}

		public override short AsInt16()
		{
			return inner.AsInt16();
		}

		public override sbyte AsSByte()
		{
			return inner.AsSByte();
		}

		public override float AsSingle()
		{
			return inner.AsSingle();
		}

		public override ulong AsUInt64()
		{
			return inner.AsUInt64();
		}

		public override bool AsBoolean()
		{
			return address != UIntPtr.Zero;
		}

		private static Operand CreateFromUIntPtr(UIntPtr pointer)
		{
			if (IntPtr.Size == 4)
			{
				// Unsigned values are reinterpreted as signed. For example, 0xFFFFFFFF in a 32-bit
				// process becomes IntValue -1.
				return new IntValue((int)pointer.ToUInt32());
			}
			return new LongValue((long)pointer.ToUInt64());
		}

		public override Operand Resolve()
		{
			return new UIntPtrReference(address);
		}

		public override TypeCode GetTypeCode()
		{
			return inner.GetTypeCode();
		}

		public override int AsInt32()
		{
			return inner.AsInt32();
		}

		public override long AsInt64()
		{
			return inner.AsInt64();
		}

		public unsafe override void* AsPointer()
		{
			return ((UIntPtr)address).ToPointer();
		}

		public override nint GetIntPtr()
		{
			// Goes through the inner signed operand, while GetUIntPtr returns the stored address
			// directly.
			return inner.GetIntPtr();
		}

		public override nuint GetUIntPtr()
		{
			return address;
		}

		public override double AsDouble()
		{
			return inner.AsDouble();
		}

		public override object GetValue()
		{
			return address;
		}

		public override uint AsUInt32()
		{
			return inner.AsUInt32();
		}

		public override ushort AsUInt16()
		{
			return inner.AsUInt16();
		}

		public override byte AsByte()
		{
			return inner.AsByte();
		}

		public UIntPtrReference(nuint value)
		{
			address = value;
			inner = CreateFromUIntPtr(address);
		}
	}

	private sealed partial class EnumReference : Anchor
	{
		/// <summary>
		/// The enum's integer value, which every numeric conversion below delegates to.
		/// </summary>
		private Operand underlying;

		private Enum enumValue;

		public override float AsSingle()
		{
			return underlying.AsSingle();
		}

		public override Operand Resolve()
		{
			return new EnumReference(enumValue);
		}

		public override ushort AsUInt16()
		{
			return underlying.AsUInt16();
		}

		public override nint GetIntPtr()
		{
			long value;
			// Width follows the process pointer size. In a 32-bit process the int result is
			// sign-extended to long before the IntPtr is built.
			if (IntPtr.Size == 4)
			{
				value = AsInt32();
			}
			else
			{
				value = AsInt64();
			}
			return new IntPtr(value);
		}

		public override Type GetClrType()
		{
			return enumValue.GetType();
		}

		public override void SetValue(object value)
		{
			// A null throws ArgumentException. A non-enum value throws InvalidCastException from
			// the cast below.
			if (value == null)
			{
				throw new ArgumentException();
			}
			enumValue = (Enum)value;
			underlying = CreateFromEnum(enumValue);
		}

		public override int AsInt32()
		{
			return underlying.AsInt32();
		}

		public override object GetValue()
		{
			return enumValue;
		}

		private static Operand CreateFromEnum(Enum value)
		{
			// Enum.GetTypeCode gives the underlying integer type. An unsigned value is
			// reinterpreted as signed, so a uint-based value of 4294967295 becomes IntValue -1.
			// Any other underlying type throws.
			switch (value.GetTypeCode())
			{
			case TypeCode.Byte:
			case TypeCode.UInt16:
			case TypeCode.UInt32:
				return new IntValue((int)Convert.ToUInt32(value));
			case TypeCode.SByte:
			case TypeCode.Int16:
			case TypeCode.Int32:
				return new IntValue(Convert.ToInt32(value));
			case TypeCode.UInt64:
				return new LongValue((long)Convert.ToUInt64(value));
			case TypeCode.Int64:
				return new LongValue(Convert.ToInt64(value));
			default:
				throw new InvalidOperationException();
			}
		}

		public override Operand Unbox()
		{
			// Returns the integer operand's unboxed form, so the enum type is not kept.
			return underlying.Unbox();
		}

		public override sbyte AsSByte()
		{
			return underlying.AsSByte();
		}

		public override TypeCode GetTypeCode()
		{
			return underlying.GetTypeCode();
		}

		public override short AsInt16()
		{
			return underlying.AsInt16();
		}

		public override nuint GetUIntPtr()
		{
			ulong value;
			// A 64-bit process reads all 64 bits. A 32-bit process reads 32 bits, zero-extended
			// into the ulong.
			if (IntPtr.Size != 4)
			{
				value = AsUInt64();
			}
			else
			{
				value = AsUInt32();
			}
			return new UIntPtr(value);
		}

		public override byte AsByte()
		{
			return underlying.AsByte();
		}

		public override double AsDouble()
		{
			return underlying.AsDouble();
		}

		public override long AsInt64()
		{
			return underlying.AsInt64();
		}

		public override object ConvertTo(Type conversionType, bool flag)
		{
			return underlying.ConvertTo(conversionType, flag);
		}

		public override uint AsUInt32()
		{
			return underlying.AsUInt32();
		}

		public override ulong AsUInt64()
		{
			return underlying.AsUInt64();
		}
	}

	private sealed partial class IndirectCallInstruction : Accessor
	{
		private Type elementType;

		private nint pointer;

		public override float AsSingle()
		{
			// Reads four bytes as an int and reinterprets the bit pattern as a float. Both steps
			// use the machine's byte order, so the bits are kept as they are. For example,
			// 0x3F800000 yields 1.0f.
			int value = Marshal.ReadInt32(pointer);
			byte[] bytes = BitConverter.GetBytes(value);
			return BitConverter.ToSingle(bytes, 0);
		}

		public override byte AsByte()
		{
			return Marshal.ReadByte(pointer);
		}

		public override ushort AsUInt16()
		{
			// The signed 16-bit read is reinterpreted as unsigned, so -1 becomes 65535.
			return (ushort)Marshal.ReadInt16(pointer);
		}

		public override char AsChar()
		{
			short value = Marshal.ReadInt16(pointer);
			// The 16 bits read are used directly as the UTF-16 code unit.
			return (char)value;
		}

		public override ulong AsUInt64()
		{
			// The signed 64-bit read is reinterpreted as unsigned without any range check.
			return (ulong)Marshal.ReadInt64(pointer);
		}
	}
}
