/*
 * Wraps several kinds of storage behind one accessor interface: an array slot, a reflection method
 * object, signed and unsigned native-sized integers, an enum value, and raw unmanaged memory. Each
 * kind can be read at any primitive width, written back with SetValue, and copied with
 * Dereference. The native-integer and enum accessors keep the raw value plus an inner integer
 * accessor that SetValue builds, and pass most conversions on to that inner accessor.
 * PointerMemoryReader reads and writes the bytes at a stored address through Marshal, choosing the
 * width from the method called or from the value's type. Each Dereference returns a fresh accessor
 * over the same target.
 */
using System;
using System.Runtime.InteropServices;

public partial class ValueAccessors
{
    private sealed partial class ArrayElementAccessor : ValueAccessors.AlwaysValidAccessor
    {
        /// <summary>
        /// Converts the value to the array's element type before storing it, because Array.SetValue
        /// rejects narrowing. For example, a boxed long 5 going into an int[] becomes int 5, and a
        /// value out of range, such as 300 for a byte[], makes Convert throw OverflowException.
        /// Float, bool and reference element types skip the switch, so Array.SetValue applies its
        /// own rules to them.
        /// </summary>
        public override void SetValue(object value)
        {
            // The element type is read from the array's runtime type, so the conversion matches
            // the actual array and not any declared type.
            switch (System.Type.GetTypeCode(this.array.GetType().GetElementType()))
            {
                case System.TypeCode.Char:
                    value = System.Convert.ToChar(value);
                    break;
                case System.TypeCode.SByte:
                    value = System.Convert.ToSByte(value);
                    break;
                case System.TypeCode.Byte:
                    value = System.Convert.ToByte(value);
                    break;
                case System.TypeCode.Int16:
                    value = System.Convert.ToInt16(value);
                    break;
                case System.TypeCode.UInt16:
                    value = System.Convert.ToUInt16(value);
                    break;
                case System.TypeCode.Int32:
                    value = System.Convert.ToInt32(value);
                    break;
                case System.TypeCode.UInt32:
                    value = System.Convert.ToUInt32(value);
                    break;
                case System.TypeCode.Int64:
                    value = System.Convert.ToInt64(value);
                    break;
                case System.TypeCode.UInt64:
                    value = System.Convert.ToUInt64(value);
                    break;
            }
            // The single int index means only one-dimensional arrays are addressed, and an index
            // out of range makes Array.SetValue throw.
            this.array.SetValue(value, this.index);
        }

        /// <summary>
        /// The copy shares the same array reference and index, so a write through either accessor
        /// changes the same element.
        /// </summary>
        public override ValueAccessors.IValueAccessor Dereference()
        {
            return new ValueAccessors.ArrayElementAccessor(this.array, this.index);
        }

        public override object AsObject()
        {
            // For value-type elements this returns a boxed copy, so changing the returned object
            // does not change the array.
            return this.array.GetValue(this.index);
        }

        public ArrayElementAccessor(System.Array array, int index)
        {
            this.array = array;
            this.index = index;
        }
    }

    private sealed partial class MethodBaseAccessor : ValueAccessors.ValueAccessorBase
    {
        /// <summary>
        /// Null means the accessor holds no method, and IsValid reports that.
        /// </summary>
        private System.Reflection.MethodBase method;

        public override bool IsValid()
        {
            return this.method != null;
        }

        public override System.Type GetRuntimeType()
        {
            // Reports MethodBase whether the stored object is a method or a constructor.
            return typeof(System.Reflection.MethodBase);
        }

        public override ValueAccessors.IValueAccessor Dereference()
        {
            return new ValueAccessors.MethodBaseAccessor(this.method);
        }

        public override void SetValue(object value)
        {
            // A value that is not a MethodBase makes the cast throw InvalidCastException, while
            // null is accepted and makes IsValid false.
            this.method = (System.Reflection.MethodBase)value;
        }

        public override nint AsNativeInt()
        {
            // Reaches the function pointer through the runtime method handle, so a method must be
            // stored first.
            return this.method.MethodHandle.GetFunctionPointer();
        }

        public override object AsObject()
        {
            return this.method;
        }
    }

    private sealed partial class IntPtrAccessor : ValueAccessors.ValueAccessorBase
    {
        /// <summary>
        /// Mirrors the pointer as a 32-bit or 64-bit integer accessor, depending on the process
        /// word size, so the width conversions can be passed on to it.
        /// </summary>
        private ValueAccessors.IValueAccessor accessor;

        private nint pointer;

        public override byte AsByte()
        {
            return this.accessor.AsByte();
        }

        public override nint AsNativeInt()
        {
            return this.pointer;
        }

        public override void SetValue(object value)
        {
            // Unboxing needs a boxed IntPtr exactly; a boxed int throws InvalidCastException. The
            // inner accessor is rebuilt on every set, so it never falls behind the pointer.
            this.pointer = (nint)value;
            this.accessor = ValueAccessors.IntPtrAccessor.CreateAccessor(this.pointer);
        }

        /// <summary>
        /// On a 64-bit process a pointer of 4096 becomes Int64Value(4096). On a 32-bit process
        /// ToInt32 cannot overflow, because the pointer is only four bytes wide.
        /// </summary>
        private static ValueAccessors.IValueAccessor CreateAccessor(System.IntPtr pointer)
        {
            if (System.IntPtr.Size == 4)
            {
                return new ValueAccessors.IntValue(pointer.ToInt32());
            }
            return new ValueAccessors.Int64Value(pointer.ToInt64());
        }

        public override ushort AsUInt16()
        {
            return this.accessor.AsUInt16();
        }

        public override unsafe void* AsPointer()
        {
            // Gives the stored address as an untyped pointer without reading the memory it points
            // to.
            return ((System.IntPtr)this.pointer).ToPointer();
        }

        public override int AsInt32()
        {
            return this.accessor.AsInt32();
        }

        public override object AsObject()
        {
            // Returns the boxed native integer itself, not the inner accessor's value.
            return this.pointer;
        }

        public override long AsInt64()
        {
            return this.accessor.AsInt64();
        }

        public override System.TypeCode GetTypeCode()
        {
            // The type code comes from the inner integer accessor, so it follows the process word
            // size.
            return this.accessor.GetTypeCode();
        }

        public override bool IsValid()
        {
            // A zero pointer counts as invalid; any other address counts as valid.
            return this.pointer != System.IntPtr.Zero;
        }

        public override float AsSingle()
        {
            return this.accessor.AsSingle();
        }

        public override sbyte AsSByte()
        {
            return this.accessor.AsSByte();
        }

        public override short AsInt16()
        {
            return this.accessor.AsInt16();
        }

        public override ulong AsUInt64()
        {
            return this.accessor.AsUInt64();
        }

        public override uint AsUInt32()
        {
            return this.accessor.AsUInt32();
        }

        public override object ConvertTo(System.Type targetType, bool strict)
        {
            return this.accessor.ConvertTo(targetType, strict);
        }

        public override double AsDouble()
        {
            return this.accessor.AsDouble();
        }

        public override nuint AsNativeUnsignedInt()
        {
            return this.accessor.AsNativeUnsignedInt();
        }

        public override ValueAccessors.IValueAccessor Dereference()
        {
            return new ValueAccessors.IntPtrAccessor(this.pointer);
        }
    }

    private sealed partial class UIntPtrAccessor : ValueAccessors.ValueAccessorBase
    {
        private ValueAccessors.IValueAccessor accessor;

        /// <summary>
        /// The unsigned counterpart of IntPtrAccessor, with the same pairing of a raw value and an
        /// inner signed accessor.
        /// </summary>
        private nuint pointer;

        public override System.TypeCode GetTypeCode()
        {
            return this.accessor.GetTypeCode();
        }

        public override unsafe void* AsPointer()
        {
            return ((System.UIntPtr)this.pointer).ToPointer();
        }

        public override void SetValue(object value)
        {
            // Needs a boxed UIntPtr exactly, then rebuilds the inner accessor from the new value.
            this.pointer = (nuint)value;
            this.accessor = ValueAccessors.UIntPtrAccessor.CreateAccessor(this.pointer);
        }

        public override ushort AsUInt16()
        {
            return this.accessor.AsUInt16();
        }

        public override sbyte AsSByte()
        {
            return this.accessor.AsSByte();
        }

        public override float AsSingle()
        {
            return this.accessor.AsSingle();
        }

        public override byte AsByte()
        {
            return this.accessor.AsByte();
        }

        public override ValueAccessors.IValueAccessor Dereference()
        {
            return new ValueAccessors.UIntPtrAccessor(this.pointer);
        }

        public override short AsInt16()
        {
            return this.accessor.AsInt16();
        }

        public override object AsObject()
        {
            return this.pointer;
        }

        public override nuint AsNativeUnsignedInt()
        {
            // Returns the stored unsigned value directly instead of going through the signed inner
            // accessor, so large values keep their unsigned meaning here.
            return this.pointer;
        }

        public override int AsInt32()
        {
            return this.accessor.AsInt32();
        }

        public override long AsInt64()
        {
            return this.accessor.AsInt64();
        }

        public override System.Type GetRuntimeType()
        {
            // Reports UIntPtr, while GetTypeCode follows the inner signed accessor.
            return typeof(nuint);
        }

        public override double AsDouble()
        {
            return this.accessor.AsDouble();
        }

        /// <summary>
        /// Stores the unsigned bits in a signed accessor. In the default unchecked context,
        /// 0xFFFFFFFF on a 32-bit process becomes IntValue(-1). On a 64-bit process any value above
        /// long.MaxValue wraps to a negative Int64Value.
        /// </summary>
        private static ValueAccessors.IValueAccessor CreateAccessor(System.UIntPtr pointer)
        {
            if (System.IntPtr.Size == 4)
            {
                return new ValueAccessors.IntValue((int)pointer.ToUInt32());
            }
            return new ValueAccessors.Int64Value((long)pointer.ToUInt64());
        }

        public override object ConvertTo(System.Type targetType, bool strict)
        {
            return this.accessor.ConvertTo(targetType, strict);
        }

        public override bool IsValid()
        {
            return (System.UIntPtr)this.pointer != System.UIntPtr.Zero;
        }

        public override nint AsNativeInt()
        {
            // Passes through the signed inner accessor, so a high-bit value comes out as a
            // negative native int.
            return this.accessor.AsNativeInt();
        }

        public override ulong AsUInt64()
        {
            return this.accessor.AsUInt64();
        }

        public override uint AsUInt32()
        {
            return this.accessor.AsUInt32();
        }
    }

    private sealed partial class EnumAccessor : ValueAccessors.ValueAccessorBase
    {
        /// <summary>
        /// Holds the enum's underlying integer, built by CreateAccessor, so that numeric reads
        /// never touch the enum type.
        /// </summary>
        private ValueAccessors.IValueAccessor accessor;

        private System.Enum enumValue;

        public override long AsInt64()
        {
            return this.accessor.AsInt64();
        }

        public override sbyte AsSByte()
        {
            return this.accessor.AsSByte();
        }

        public override byte AsByte()
        {
            return this.accessor.AsByte();
        }

        public override System.TypeCode GetTypeCode()
        {
            return this.accessor.GetTypeCode();
        }

        public override void SetValue(object value)
        {
            // Null is rejected up front; a non-enum value makes the cast below throw
            // InvalidCastException.
            if (value == null)
            {
                throw new System.ArgumentException();
            }
            this.enumValue = (System.Enum)value;
            this.accessor = ValueAccessors.EnumAccessor.CreateAccessor(this.enumValue);
        }

        public override ushort AsUInt16()
        {
            return this.accessor.AsUInt16();
        }

        public override ValueAccessors.IValueAccessor Dereference()
        {
            return new ValueAccessors.EnumAccessor(this.enumValue);
        }

        public override object ConvertTo(System.Type targetType, bool strict)
        {
            return this.accessor.ConvertTo(targetType, strict);
        }

        public override float AsSingle()
        {
            return this.accessor.AsSingle();
        }

        public override uint AsUInt32()
        {
            return this.accessor.AsUInt32();
        }

        /// <summary>
        /// Enum.GetTypeCode gives the underlying integral type. Unsigned types up to 32 bits are
        /// read as UInt32 and cast to int, so a uint enum value of 0xFFFFFFFF is stored as -1.
        /// UInt64 is cast to long in the same way. Any other underlying type throws
        /// InvalidOperationException.
        /// </summary>
        private static ValueAccessors.IValueAccessor CreateAccessor(System.Enum value)
        {
            switch (value.GetTypeCode())
            {
                case System.TypeCode.Byte:
                case System.TypeCode.UInt16:
                case System.TypeCode.UInt32:
                    return new ValueAccessors.IntValue((int)System.Convert.ToUInt32((object)value));
                case System.TypeCode.SByte:
                case System.TypeCode.Int16:
                case System.TypeCode.Int32:
                    return new ValueAccessors.IntValue(System.Convert.ToInt32((object)value));
                case System.TypeCode.Int64:
                    return new ValueAccessors.Int64Value(System.Convert.ToInt64((object)value));
                case System.TypeCode.UInt64:
                    return new ValueAccessors.Int64Value((long)System.Convert.ToUInt64((object)value));
                default:
                    throw new System.InvalidOperationException();
            }
        }

        public override int AsInt32()
        {
            return this.accessor.AsInt32();
        }

        public override double AsDouble()
        {
            return this.accessor.AsDouble();
        }

        public override nint AsNativeInt()
        {
            long value;
            // Picks the read width from the process word size. On a 64-bit process, a long enum
            // value of 5 becomes IntPtr(5) through AsInt64.
            if (System.IntPtr.Size == 4)
            {
                value = this.AsInt32();
            }
            else
            {
                value = this.AsInt64();
            }
            return new System.IntPtr(value);
        }

        public override short AsInt16()
        {
            return this.accessor.AsInt16();
        }

        public override nuint AsNativeUnsignedInt()
        {
            ulong value;
            // Same width choice as AsNativeInt, but through the unsigned reads of the inner
            // accessor.
            if (System.IntPtr.Size != 4)
            {
                value = this.AsUInt64();
            }
            else
            {
                value = this.AsUInt32();
            }
            return new System.UIntPtr(value);
        }

        public override object AsObject()
        {
            // Returns the enum value itself, so callers still see the enum type.
            return this.enumValue;
        }

        public override ulong AsUInt64()
        {
            return this.accessor.AsUInt64();
        }

        public override ValueAccessors.IValueAccessor Unwrap()
        {
            // Unwrapping passes through to the integer accessor, so the result no longer carries
            // the enum type.
            return this.accessor.Unwrap();
        }

        public override System.Type GetRuntimeType()
        {
            // The runtime type is the enum's own type, while GetTypeCode reports the integer code
            // of the inner accessor.
            return this.enumValue.GetType();
        }
    }

    private sealed partial class PointerMemoryReader : ValueAccessors.AlwaysValidAccessor
    {
        /// <summary>
        /// Decides whether AsObject and SetValue marshal a whole struct or fall back to writing
        /// primitives by the value's type.
        /// </summary>
        private System.Type type;

        /// <summary>
        /// Unmanaged address that every read and write goes through directly; no bounds or
        /// ownership are tracked here.
        /// </summary>
        private nint Address;

        public override object AsObject()
        {
            // Only value types can be read back as an object; Marshal.PtrToStructure copies the
            // struct out of unmanaged memory into a new boxed instance.
            if (this.type.IsValueType)
            {
                return System.Runtime.InteropServices.Marshal.PtrToStructure(this.Address, this.type);
            }
            throw new System.InvalidOperationException();
        }

        public override void SetValue(object value)
        {
            if (value == null)
            {
                throw new System.ArgumentException();
            }
            if (this.type.IsValueType)
            {
                // Writes the whole struct over the address. Passing false means any old contents
                // at the address are not freed first.
                System.Runtime.InteropServices.Marshal.StructureToPtr(value, this.Address, false);
                return;
            }
            // Reached only when the stored type is not a value type, for example a pointer type.
            // The width then comes from the incoming value's own type code, not from the stored
            // type.
            switch (System.Type.GetTypeCode(value.GetType()))
            {
                case System.TypeCode.Char:
                    // A char is written as its 16-bit code unit.
                    System.Runtime.InteropServices.Marshal.WriteInt16(this.Address, System.Convert.ToChar(value));
                    return;
                case System.TypeCode.SByte:
                    System.Runtime.InteropServices.Marshal.WriteByte(this.Address, (byte)System.Convert.ToSByte(value));
                    return;
                case System.TypeCode.Byte:
                    System.Runtime.InteropServices.Marshal.WriteByte(this.Address, System.Convert.ToByte(value));
                    return;
                case System.TypeCode.Int16:
                    System.Runtime.InteropServices.Marshal.WriteInt16(this.Address, System.Convert.ToInt16(value));
                    return;
                case System.TypeCode.UInt16:
                    // The unsigned value is written with the same bits, so 65535 lands in memory
                    // as the short -1.
                    System.Runtime.InteropServices.Marshal.WriteInt16(this.Address, (short)System.Convert.ToUInt16(value));
                    return;
                case System.TypeCode.Int32:
                    System.Runtime.InteropServices.Marshal.WriteInt32(this.Address, System.Convert.ToInt32(value));
                    return;
                case System.TypeCode.UInt32:
                    System.Runtime.InteropServices.Marshal.WriteInt32(this.Address, (int)System.Convert.ToUInt32(value));
                    return;
                case System.TypeCode.Int64:
                    System.Runtime.InteropServices.Marshal.WriteInt64(this.Address, System.Convert.ToInt64(value));
                    return;
                case System.TypeCode.UInt64:
                    System.Runtime.InteropServices.Marshal.WriteInt64(this.Address, (long)System.Convert.ToUInt64(value));
                    return;
                case System.TypeCode.Single:
                    // Reinterprets the float's bytes as an int in the same byte order, so 1.0f is
                    // written as 0x3F800000. AsSingle reverses this.
                    System.Runtime.InteropServices.Marshal.WriteInt32(this.Address, System.BitConverter.ToInt32(System.BitConverter.GetBytes(System.Convert.ToSingle(value)), 0));
                    return;
                case System.TypeCode.Double:
                    // The same bit reinterpretation as for Single, at 64 bits for a double.
                    System.Runtime.InteropServices.Marshal.WriteInt64(this.Address, System.BitConverter.ToInt64(System.BitConverter.GetBytes(System.Convert.ToDouble(value)), 0));
                    return;
                default:
                    // Decimal, Boolean, String and other type codes cannot be written this way and
                    // are rejected.
                    throw new System.ArgumentException();
            }
        }

        public override ValueAccessors.IValueAccessor Dereference()
        {
            // The copy points at the same address with the same type, so both accessors see the
            // same memory.
            return new ValueAccessors.PointerMemoryReader(this.Address, this.type);
        }

        public override long AsInt64()
        {
            // These reads use only the width of the method called and ignore the stored type.
            return System.Runtime.InteropServices.Marshal.ReadInt64(this.Address);
        }

        public override int AsInt32()
        {
            return System.Runtime.InteropServices.Marshal.ReadInt32(this.Address);
        }

        public override short AsInt16()
        {
            return System.Runtime.InteropServices.Marshal.ReadInt16(this.Address);
        }

        public override System.Type GetRuntimeType()
        {
            // Reports the reflection Pointer type regardless of the stored target type.
            return typeof(System.Reflection.Pointer);
        }

        public override nuint AsNativeUnsignedInt()
        {
            long value;
            if (System.IntPtr.Size == 4)
            {
                // The cast through uint stops sign extension, so bytes 0xFFFFFFFF read as
                // 4294967295 instead of all 64 bits being set.
                value = (uint)System.Runtime.InteropServices.Marshal.ReadInt32(this.Address);
            }
            else
            {
                value = System.Runtime.InteropServices.Marshal.ReadInt64(this.Address);
            }
            return new System.UIntPtr((ulong)value);
        }

        public override char AsChar()
        {
            return (char)System.Runtime.InteropServices.Marshal.ReadInt16(this.Address);
        }

        public override System.TypeCode GetTypeCode()
        {
            // Reports no type code, because the accessor itself cannot tell what kind of value
            // lies at the address.
            return System.TypeCode.Empty;
        }

        public override sbyte AsSByte()
        {
            // A byte of 0xFF reads back as -1.
            return (sbyte)System.Runtime.InteropServices.Marshal.ReadByte(this.Address);
        }

        public override float AsSingle()
        {
            int bits = System.Runtime.InteropServices.Marshal.ReadInt32(this.Address);
            // Rebuilds the float from the 32 raw bits in the same byte order used when writing.
            return System.BitConverter.ToSingle(System.BitConverter.GetBytes(bits), 0);
        }

        public override uint AsUInt32()
        {
            // The 32 bits are reinterpreted as unsigned, so -1 in memory reads as 4294967295.
            return (uint)System.Runtime.InteropServices.Marshal.ReadInt32(this.Address);
        }
    }
}
