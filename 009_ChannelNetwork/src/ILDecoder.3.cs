/*
 * Wraps values for an evaluation-stack model so that reads, writes and numeric conversions all go
 * through one StackValue interface. Some accessors read or write through another StackValue: the
 * block value orders its reads with a memory barrier, the pair writes to two values, and the field
 * and array-element accessors reach into a container. The pointer and enum accessors keep the raw
 * value for GetValue and mirror it as an Int32Value or Int64Value, sized to the process pointer
 * width, to which they pass their integer and floating conversions. SetValue stores the raw value
 * first and then rebuilds that mirror, so later conversions match the new value.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

public partial class ILDecoder
{
    private sealed partial class BlockValue : AccessorBase
    {
        /// <summary>
        /// Only reads are wrapped, so the type is reported exactly as the inner value gives it.
        /// </summary>
        public override System.Type GetNativeType()
        {
            return inner.GetNativeType();
        }

        public override sbyte ToSByte()
        {
            sbyte result = inner.ToSByte();
            // The full fence stops later loads and stores on this thread from being reordered
            // ahead of the read of the inner value.
            System.Threading.Thread.MemoryBarrier();
            return result;
        }

        public override byte ToByte()
        {
            // Same read-then-fence order as ToSByte.
            byte result = inner.ToByte();
            System.Threading.Thread.MemoryBarrier();
            return result;
        }
    }

    private sealed partial class PairAccessor : ContainerAccessor
    {
        /// <summary>
        /// Kept in step with right on every write, but no read in this class looks at it.
        /// </summary>
        private StackValue left;

        private StackValue right;

        public override StackValue Copy()
        {
            return new PairAccessor(right, left);
        }

        public override object GetValue()
        {
            return right.GetValue();
        }

        public override void SetValue(object value)
        {
            right.SetValue(value);
            // Left gets the value as right reads it back, not the raw argument, so both hold
            // whatever form right stored.
            left.SetValue(right.GetValue());
        }

        public override System.Type GetNativeType()
        {
            return right.GetNativeType();
        }

        public override bool HasValue()
        {
            // This tests only that right exists, not whether right holds a value.
            return right != null;
        }
    }

    private sealed partial class FieldAccessor : ContainerAccessor
    {
        /// <summary>
        /// Holds the object or struct whose field is read or written, or a pointer to such a
        /// struct.
        /// </summary>
        private StackValue container;

        private FieldInfo field;

        public override StackValue Copy()
        {
            return new FieldAccessor(field, container);
        }

        public override System.Type GetNativeType()
        {
            return field.FieldType;
        }

        public override object GetValue()
        {
            object owner;
            // A pointer to a struct has no managed owner object, so Marshal.PtrToStructure copies
            // the struct out of unmanaged memory and the field is read from that copy. Any other
            // container supplies its value directly.
            if (container.GetNativeType().IsPointer && field.DeclaringType.IsValueType)
            {
                owner = Marshal.PtrToStructure(container.ToIntPtr(), field.DeclaringType);
            }
            else
            {
                owner = container.GetValue();
            }
            return field.GetValue(owner);
        }

        public override void SetValue(object value)
        {
            // The container decides how the write persists. For example,
            // ArrayElementAccessor.StoreField writes a changed boxed struct back into its array.
            container.StoreField(field, value);
        }
    }

    private sealed partial class ArrayElementAccessor : ContainerAccessor
    {
        private int index;

        private Array array;

        public override void StoreField(FieldInfo field, object value)
        {
            // For a value-type element, GetValue returns a boxed copy. The field is set on that
            // box, and SetValue then writes the box back into the array. A reference-type element
            // is changed in place, so no write-back is needed.
            object owner = GetValue();
            field.SetValue(owner, value);
            if (owner is ValueType)
            {
                SetValue(owner);
            }
        }

        public override void SetValue(object value)
        {
            // Array.SetValue will not narrow a value, so integral element types are converted
            // first. For example, a boxed int 200 stored into a byte[] becomes (byte)200. Convert
            // is checked, so an int 300 throws OverflowException. Other element types pass the
            // value through unchanged.
            switch (System.Type.GetTypeCode(array.GetType().GetElementType()))
            {
                case TypeCode.Char:
                    value = System.Convert.ToChar(value);
                    break;
                case TypeCode.SByte:
                    value = System.Convert.ToSByte(value);
                    break;
                case TypeCode.Byte:
                    value = System.Convert.ToByte(value);
                    break;
                case TypeCode.Int16:
                    value = System.Convert.ToInt16(value);
                    break;
                case TypeCode.UInt16:
                    value = System.Convert.ToUInt16(value);
                    break;
                case TypeCode.Int32:
                    value = System.Convert.ToInt32(value);
                    break;
                case TypeCode.UInt32:
                    value = System.Convert.ToUInt32(value);
                    break;
                case TypeCode.Int64:
                    value = System.Convert.ToInt64(value);
                    break;
                case TypeCode.UInt64:
                    value = System.Convert.ToUInt64(value);
                    break;
            }
            array.SetValue(value, index);
        }

        public override System.Type GetNativeType()
        {
            return array.GetType().GetElementType();
        }

        public override StackValue Copy()
        {
            return new ArrayElementAccessor(array, index);
        }

        public override object GetValue()
        {
            return array.GetValue(index);
        }
    }

    private sealed partial class MethodAccessor : AccessorBase
    {
        private MethodBase method;

        public override nint ToIntPtr()
        {
            // The pointer comes from the method's runtime handle rather than from any stored
            // number.
            RuntimeMethodHandle handle = method.MethodHandle;
            return handle.GetFunctionPointer();
        }

        public override object GetValue()
        {
            return method;
        }

        public override StackValue Copy()
        {
            return new MethodAccessor(method);
        }

        public override void SetValue(object value)
        {
            // A value that is not a MethodBase throws InvalidCastException. Null is accepted,
            // after which HasValue reports false.
            method = (MethodBase)value;
        }

        public override bool HasValue()
        {
            return method != (MethodBase)null;
        }
    }

    private sealed partial class IntPtrAccessor : AccessorBase
    {
        /// <summary>
        /// The pointer mirrored as an integer value whose width matches IntPtr.Size; the numeric
        /// conversions read this.
        /// </summary>
        private StackValue target;

        private System.IntPtr pointer;

        public override uint ToUInt32()
        {
            return target.ToUInt32();
        }

        public override float ToSingle()
        {
            return target.ToSingle();
        }

        public override sbyte ToSByte()
        {
            return target.ToSByte();
        }

        public override nuint ToUIntPtr()
        {
            return target.ToUIntPtr();
        }

        public override double ToDouble()
        {
            return target.ToDouble();
        }

        public override ulong ToUInt64()
        {
            return target.ToUInt64();
        }

        private static StackValue FromIntPtr(System.IntPtr value)
        {
            // On a 32-bit process (Size 4) this gives an Int32Value; otherwise an Int64Value.
            // Without the check, IntPtr.ToInt32 on a 64-bit process would throw OverflowException
            // for addresses above int range.
            if (System.IntPtr.Size == 4)
            {
                return new Int32Value(value.ToInt32());
            }
            return new Int64Value(value.ToInt64());
        }

        public override long ToInt64()
        {
            return target.ToInt64();
        }

        public override System.Type GetNativeType()
        {
            return typeof(nint);
        }

        public override short ToInt16()
        {
            return target.ToInt16();
        }

        public override object GetValue()
        {
            return pointer;
        }

        public override unsafe void* ToPointer2()
        {
            // Unlike the conversions, this uses the raw pointer bits, not the mirror.
            return ((System.IntPtr)this.pointer).ToPointer();
        }

        public override TypeCode GetTypeCode()
        {
            return target.GetTypeCode();
        }

        public override byte ToByte()
        {
            return target.ToByte();
        }

        public override nint ToIntPtr()
        {
            return pointer;
        }

        public override bool HasValue()
        {
            // A zero pointer counts as having no value.
            return pointer != System.IntPtr.Zero;
        }

        public override void SetValue(object value)
        {
            // The unboxing cast needs a boxed nint exactly; a boxed long throws
            // InvalidCastException. The pointer is stored before the mirror is rebuilt from it.
            pointer = (nint)value;
            target = FromIntPtr(pointer);
        }

        public override StackValue Copy()
        {
            return new IntPtrAccessor(pointer);
        }

        public override object ChangeType(System.Type targetType, bool checkedConversion)
        {
            return target.ChangeType(targetType, checkedConversion);
        }

        public override ushort ToUInt16()
        {
            return target.ToUInt16();
        }

        public override int ToInt322()
        {
            return target.ToInt322();
        }
    }

    private sealed partial class UIntPtrAccessor : AccessorBase
    {
        /// <summary>
        /// Signed mirror of the unsigned pointer, sized the same way as in IntPtrAccessor.
        /// </summary>
        private StackValue target;

        private System.UIntPtr pointer;

        public override short ToInt16()
        {
            return target.ToInt16();
        }

        public override nint ToIntPtr()
        {
            // This goes through the signed mirror, so on a 64-bit process UIntPtr
            // 0xFFFFFFFFFFFFFFFF reaches here as Int64Value(-1).
            return this.target.ToIntPtr();
        }

        public override unsafe void* ToPointer2()
        {
            ref nuint b = ref this.pointer;
            return ((System.UIntPtr)b).ToPointer();
        }

        private static StackValue FromUIntPtr(System.UIntPtr value)
        {
            if (System.IntPtr.Size == 4)
            {
                // The unsigned bits are reinterpreted as signed: on a 32-bit process, 0xFFFFFFFF
                // becomes Int32Value(-1). The size check keeps ToUInt32 from throwing on 64-bit
                // values.
                return new Int32Value((int)value.ToUInt32());
            }
            return new Int64Value((long)value.ToUInt64());
        }

        public override float ToSingle()
        {
            return target.ToSingle();
        }

        public override System.Type GetNativeType()
        {
            return typeof(nuint);
        }

        public override byte ToByte()
        {
            return target.ToByte();
        }

        public override double ToDouble()
        {
            return target.ToDouble();
        }

        public override ulong ToUInt64()
        {
            return target.ToUInt64();
        }

        public override System.TypeCode GetTypeCode()
        {
            return target.GetTypeCode();
        }

        public override sbyte ToSByte()
        {
            return target.ToSByte();
        }

        public override nuint ToUIntPtr()
        {
            return pointer;
        }

        public override ushort ToUInt16()
        {
            return target.ToUInt16();
        }

        public override StackValue Copy()
        {
            return new UIntPtrAccessor(pointer);
        }

        public override long ToInt64()
        {
            return target.ToInt64();
        }

        public override void SetValue(object value)
        {
            // The unboxing cast needs a boxed nuint; any other boxed type throws
            // InvalidCastException.
            pointer = (nuint)value;
            target = FromUIntPtr(pointer);
        }

        public override int ToInt322()
        {
            return target.ToInt322();
        }

        public override bool HasValue()
        {
            return pointer != System.UIntPtr.Zero;
        }

        public override uint ToUInt32()
        {
            return target.ToUInt32();
        }

        public override object GetValue()
        {
            return pointer;
        }

        public override object ChangeType(System.Type targetType, bool checkedConversion)
        {
            return target.ChangeType(targetType, checkedConversion);
        }
    }

    private sealed partial class EnumAccessor : AccessorBase
    {
        /// <summary>
        /// Integer mirror of the enum's underlying value. The enum itself stays in enumValue so
        /// that GetValue and GetNativeType still report the enum type.
        /// </summary>
        private StackValue target;

        private System.Enum enumValue;

        public override StackValue Copy()
        {
            return new EnumAccessor(enumValue);
        }

        public override uint ToUInt32()
        {
            return target.ToUInt32();
        }

        public override int ToInt322()
        {
            return target.ToInt322();
        }

        public override sbyte ToSByte()
        {
            return target.ToSByte();
        }

        /// <summary>
        /// The identity comes from the integer mirror, not from the enum object.
        /// </summary>
        public override StackValue Identity()
        {
            return target.Identity();
        }

        public override ushort ToUInt16()
        {
            return target.ToUInt16();
        }

        public override void SetValue(object value)
        {
            // Null is rejected before the cast. A non-enum value still throws InvalidCastException
            // at the cast.
            if (value == null)
            {
                throw new System.ArgumentException();
            }
            enumValue = (System.Enum)value;
            target = FromEnum(enumValue);
        }

        public override TypeCode GetTypeCode()
        {
            return target.GetTypeCode();
        }

        public override float ToSingle()
        {
            return target.ToSingle();
        }

        public override double ToDouble()
        {
            return target.ToDouble();
        }

        public override object GetValue()
        {
            return enumValue;
        }

        public override ulong ToUInt64()
        {
            return target.ToUInt64();
        }

        public override byte ToByte()
        {
            return target.ToByte();
        }

        public override System.Type GetNativeType()
        {
            return enumValue.GetType();
        }

        public override System.UIntPtr ToUIntPtr()
        {
            ulong value;
            // The width follows the pointer size, so on 32-bit the value always fits and new
            // UIntPtr(ulong) does not overflow.
            if (System.IntPtr.Size == 4)
            {
                value = ToUInt32();
            }
            else
            {
                value = ToUInt64();
            }
            return new System.UIntPtr(value);
        }

        public override nint ToIntPtr()
        {
            long value;
            // Mirrors ToUIntPtr with signed reads: Int64 on 64-bit, Int32 on 32-bit.
            if (System.IntPtr.Size != 4)
            {
                value = ToInt64();
            }
            else
            {
                value = ToInt322();
            }
            return new System.IntPtr(value);
        }

        public override short ToInt16()
        {
            return target.ToInt16();
        }

        public override long ToInt64()
        {
            return target.ToInt64();
        }

        private static StackValue FromEnum(System.Enum value)
        {
            // Enum.GetTypeCode gives the underlying type. Types of 32 bits or fewer become
            // Int32Value, and unsigned ones are reinterpreted: a UInt32 enum holding 0xFFFFFFFF
            // becomes -1, while a Byte enum holding 200 stays 200. A UInt64 above long.MaxValue
            // likewise wraps negative.
            switch (value.GetTypeCode())
            {
                case System.TypeCode.Byte:
                case System.TypeCode.UInt16:
                case System.TypeCode.UInt32:
                    return new Int32Value((int)System.Convert.ToUInt32((object)value));

                case System.TypeCode.SByte:
                case System.TypeCode.Int16:
                case System.TypeCode.Int32:
                    return new Int32Value(System.Convert.ToInt32((object)value));

                case System.TypeCode.UInt64:
                    return new Int64Value((long)System.Convert.ToUInt64((object)value));

                case System.TypeCode.Int64:
                    return new Int64Value(System.Convert.ToInt64((object)value));

                default:
                    // Any other underlying type, such as Char or Boolean, has no integer mirror
                    // and is refused here.
                    throw new System.InvalidOperationException();
            }
        }

        public override object ChangeType(System.Type targetType, bool checkedConversion)
        {
            return target.ChangeType(targetType, checkedConversion);
        }
    }

    private sealed partial class MemoryAccessor : ContainerAccessor
    {
        private System.Type ElementType;

        /// <summary>
        /// An unmanaged address that is read directly on each call, with no caching.
        /// </summary>
        private nint Address;

        public override short ToInt16()
        {
            // This reads two bytes at Address each time it is called; Marshal.ReadInt16 tolerates
            // unaligned addresses.
            return System.Runtime.InteropServices.Marshal.ReadInt16(Address);
        }

        public override double ToDouble()
        {
            long bits = System.Runtime.InteropServices.Marshal.ReadInt64(this.Address);
            byte[] bytes = System.BitConverter.GetBytes(bits);
            return System.BitConverter.ToDouble(bytes, 0);
        }
    }
}
