/*
 * Provides stack-value wrappers that let the interpreter treat a field, an array element, a method
 * handle, a native address or an enum as a readable and writable value. Reads are delegated to an
 * inner value, to reflection or to raw memory through Marshal. The pointer and enum holders keep
 * two copies of the same value: the original object, returned by GetValue, and a platform-sized
 * integer value that answers the numeric reads. Their SetValue methods rebuild both copies
 * together, so the two stay consistent. Clone builds a new wrapper over the same target rather
 * than copying the current value.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;

public partial class ILInterpreter
{
    /// <summary>
    /// Reads the wrapped value followed by a full memory barrier.
    /// </summary>
    private sealed partial class BarrierAccessor : EmptyValueReader
    {
        public BarrierAccessor(StackValue value)
        {
            inner = value;
        }

        public override float ReadSingle()
        {
            // The value is read first and the fence follows it, so no later load or store by this
            // thread can be moved ahead of this read.
            float value = inner.ReadSingle();
            Thread.MemoryBarrier();
            return value;
        }

        public override ulong AsUInt64()
        {
            ulong value = inner.AsUInt64();
            Thread.MemoryBarrier();
            return value;
        }

        public override long AsInt64()
        {
            long value = inner.AsInt64();
            Thread.MemoryBarrier();
            return value;
        }
    }

    /// <summary>
    /// Stores into the source and copies the result to the target.
    /// </summary>
    private sealed partial class ChainedAccessor : AlwaysValidWrapper
    {
        /// <summary>
        /// Every write goes to source first, and target then receives whatever source holds
        /// afterwards.
        /// </summary>
        private StackValue target;
        private StackValue source;

        public override bool ReadBoolean()
        {
            // This is true whenever a source is attached; the value it holds is not checked.
            return source != null;
        }

        public override object GetValue()
        {
            return source.GetValue();
        }

        public override void SetValue(object value)
        {
            // Reading back from source, instead of passing the incoming value straight on, gives
            // target any conversion that source applied while storing.
            source.SetValue(value);
            target.SetValue(source.GetValue());
        }

        public override Type GetTargetType()
        {
            return source.GetTargetType();
        }

        public override StackValue Clone()
        {
            return new ChainedAccessor(source, target);
        }
    }

    /// <summary>
    /// Accesses a field of the owning value.
    /// </summary>
    private sealed partial class FieldAccessor : AlwaysValidWrapper
    {
        private StackValue owner;
        private FieldInfo field;

        public override object GetValue()
        {
            object instance;
            // If the owner is a pointer and the field belongs to a struct, the struct is copied
            // out of native memory at that address into a boxed instance. The field is then read
            // from that copy.
            if (owner.GetTargetType().IsPointer && field.DeclaringType.IsValueType)
            {
                instance = Marshal.PtrToStructure(owner.AsIntPtr(), field.DeclaringType);
            }
            else
            {
                instance = owner.GetValue();
            }
            return field.GetValue(instance);
        }

        public override Type GetTargetType()
        {
            return field.FieldType;
        }

        public override StackValue Clone()
        {
            return new FieldAccessor(field, owner);
        }

        public override void SetValue(object value)
        {
            // Writing is left to the owner, so an owner that holds a struct copy or an array slot
            // can write the changed struct back to where it came from.
            owner.AssignField(field, value);
        }
    }

    /// <summary>
    /// Accesses one element of an array.
    /// </summary>
    private sealed partial class ArrayElementAccessor : AlwaysValidWrapper
    {
        private int index;
        private Array array;

        public override StackValue Clone()
        {
            return new ArrayElementAccessor(array, index);
        }

        public override Type GetTargetType()
        {
            return array.GetType().GetElementType();
        }

        public override void SetValue(object value)
        {
            // Interpreter values can reach this point as a wider integer type than the element
            // type. Array.SetValue rejects a boxed value it cannot widen to the element type, so
            // the value is first converted to the exact primitive. The Convert calls are checked,
            // so an out-of-range value such as 300 stored into a byte[] throws OverflowException.
            // Element types not listed are stored unchanged.
            switch (Type.GetTypeCode(array.GetType().GetElementType()))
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
                    // Going through Int64 lets negative signed values wrap instead of throwing.
                    // For example, -1 becomes Int64 -1, and the unchecked cast turns it into
                    // 4294967295u.
                    value = unchecked((uint)Convert.ToInt64(value));
                    break;
                case TypeCode.Int64:
                    value = Convert.ToInt64(value);
                    break;
                case TypeCode.UInt64:
                    // A value that is already a ulong is kept, so values above long.MaxValue
                    // survive. Any other value is reinterpreted through Int64, so -1 is stored as
                    // 18446744073709551615.
                    value = value is ulong ? value : (object)unchecked((ulong)Convert.ToInt64(value));
                    break;
            }
            array.SetValue(value, index);
        }

        public override object GetValue()
        {
            return array.GetValue(index);
        }

        public override void AssignField(FieldInfo fieldInfo, object value)
        {
            // For a value-type element, GetValue returns a boxed copy, and FieldInfo.SetValue
            // changes only that box.
            object element = GetValue();
            fieldInfo.SetValue(element, value);
            // The changed box is written back into the array slot. A reference-type element was
            // already changed in place by SetValue on the field, so it needs no write-back.
            if (element is ValueType)
            {
                SetValue(element);
            }
        }
    }

    /// <summary>
    /// Holds a method reference.
    /// </summary>
    private sealed class MethodBaseAccessor : EmptyValueReader
    {
        private MethodBase method;

        public MethodBaseAccessor(MethodBase value)
        {
            method = value;
        }

        public override IntPtr AsIntPtr()
        {
            // This returns the native entry point of the method from its runtime handle, so the
            // wrapper can act as a function pointer.
            RuntimeMethodHandle handle = method.MethodHandle;
            return handle.GetFunctionPointer();
        }

        public override bool ReadBoolean()
        {
            return method != null;
        }

        public override void SetValue(object value)
        {
            method = (MethodBase)value;
        }

        public override Type GetTargetType()
        {
            return typeof(MethodBase);
        }

        public override object GetValue()
        {
            return method;
        }

        public override StackValue Clone()
        {
            return new MethodBaseAccessor(method);
        }
    }

    /// <summary>
    /// Holds a signed native pointer.
    /// </summary>
    private sealed partial class NativeBuffer : EmptyValueReader
    {
        /// <summary>
        /// This is the integer form of address, built by SetValue. All numeric reads go through it,
        /// while pointer reads use address directly.
        /// </summary>
        private StackValue inner;
        private IntPtr address;

        public override short AsInt16()
        {
            return inner.AsInt16();
        }

        public override ushort AsUInt16()
        {
            return inner.AsUInt16();
        }

        public override void SetValue(object value)
        {
            // This throws InvalidCastException for anything that is not a boxed IntPtr. The field
            // and the integer form are replaced together, so they cannot drift apart.
            address = (IntPtr)value;
            inner = CreateFromIntPtr(address);
        }

        public override Type GetTargetType()
        {
            return typeof(IntPtr);
        }

        /// <summary>
        /// The integer value matches the pointer width: Int32Value on a 4-byte platform, and
        /// Int64Value otherwise.
        /// </summary>
        private static StackValue CreateFromIntPtr(IntPtr value)
        {
            if (IntPtr.Size == 4)
            {
                return new Int32Value(value.ToInt32());
            }
            return new Int64Value(value.ToInt64());
        }

        public override double ReadDouble()
        {
            return inner.ReadDouble();
        }

        public override sbyte AsSByte()
        {
            return inner.AsSByte();
        }

        public override bool ReadBoolean()
        {
            // Truthiness depends only on whether the address is non-zero, as it does for a native
            // pointer in a branch test.
            return address != IntPtr.Zero;
        }

        public override object GetValue()
        {
            return address;
        }

        public override int ReadInt32()
        {
            return inner.ReadInt32();
        }

        public override byte AsByte()
        {
            return inner.AsByte();
        }

        public override TypeCode GetTypeCode()
        {
            return inner.GetTypeCode();
        }

        public override UIntPtr ReadNativeUInt()
        {
            return inner.ReadNativeUInt();
        }

        public override object ChangeType(Type type, bool flag)
        {
            return inner.ChangeType(type, flag);
        }

        public override StackValue Clone()
        {
            return new NativeBuffer(address);
        }

        public override long AsInt64()
        {
            return inner.AsInt64();
        }

        public override IntPtr AsIntPtr()
        {
            return address;
        }

        public override unsafe void* AsPointer()
        {
            return address.ToPointer();
        }

        public override uint AsUInt32()
        {
            return inner.AsUInt32();
        }

        public override float ReadSingle()
        {
            return inner.ReadSingle();
        }

        public override ulong AsUInt64()
        {
            return inner.AsUInt64();
        }
    }

    /// <summary>
    /// Holds an unsigned native pointer.
    /// </summary>
    private sealed partial class UnsignedPointerAccessor : EmptyValueReader
    {
        /// <summary>
        /// This holds the address reinterpreted as a signed, platform-sized integer. All numeric
        /// reads except ReadNativeUInt go through it.
        /// </summary>
        private StackValue accessor;
        private UIntPtr nativeAddress;

        private static StackValue CreateFromUIntPtr(UIntPtr value)
        {
            // The unsigned bits are reinterpreted, not range-checked. For example, 0xFFFFFFFF on a
            // 32-bit platform becomes Int32Value -1.
            if (IntPtr.Size == 4)
            {
                return new Int32Value((int)value.ToUInt32());
            }
            return new Int64Value((long)value.ToUInt64());
        }

        public override object ChangeType(Type type, bool flag)
        {
            return accessor.ChangeType(type, flag);
        }

        public override short AsInt16()
        {
            return accessor.AsInt16();
        }

        public override void SetValue(object value)
        {
            nativeAddress = (UIntPtr)value;
            accessor = CreateFromUIntPtr(nativeAddress);
        }

        public override IntPtr AsIntPtr()
        {
            // AsIntPtr uses the signed integer form, while ReadNativeUInt and AsPointer use the
            // stored unsigned address.
            return accessor.AsIntPtr();
        }

        public override object GetValue()
        {
            return nativeAddress;
        }

        public override sbyte AsSByte()
        {
            return accessor.AsSByte();
        }

        public override float ReadSingle()
        {
            return accessor.ReadSingle();
        }

        public override uint AsUInt32()
        {
            return accessor.AsUInt32();
        }

        public override StackValue Clone()
        {
            return new UnsignedPointerAccessor(nativeAddress);
        }

        public override byte AsByte()
        {
            return accessor.AsByte();
        }

        public override UIntPtr ReadNativeUInt()
        {
            return nativeAddress;
        }

        public override ushort AsUInt16()
        {
            return accessor.AsUInt16();
        }

        public override long AsInt64()
        {
            return accessor.AsInt64();
        }

        public override ulong AsUInt64()
        {
            return accessor.AsUInt64();
        }

        public override int ReadInt32()
        {
            return accessor.ReadInt32();
        }

        public override Type GetTargetType()
        {
            return typeof(UIntPtr);
        }

        public override bool ReadBoolean()
        {
            // A null pointer gives false, and any other address gives true.
            return nativeAddress != UIntPtr.Zero;
        }

        public override double ReadDouble()
        {
            return accessor.ReadDouble();
        }

        public override TypeCode GetTypeCode()
        {
            return accessor.GetTypeCode();
        }

        public override unsafe void* AsPointer()
        {
            return nativeAddress.ToPointer();
        }
    }

    /// <summary>
    /// Holds an enum value together with its underlying integer.
    /// </summary>
    private sealed partial class EnumAccessor : EmptyValueReader
    {
        /// <summary>
        /// This holds the enum's underlying value as an Int32Value or an Int64Value, built by
        /// CreateFromEnum. Numeric reads and Unwrap go through it, while GetValue and GetTargetType
        /// keep the enum type.
        /// </summary>
        private StackValue accessor;
        private Enum enumValue;

        public override ulong AsUInt64()
        {
            return accessor.AsUInt64();
        }

        public override ushort AsUInt16()
        {
            return accessor.AsUInt16();
        }

        public override double ReadDouble()
        {
            return accessor.ReadDouble();
        }

        public override TypeCode GetTypeCode()
        {
            return accessor.GetTypeCode();
        }

        public override object ChangeType(Type type, bool flag)
        {
            return accessor.ChangeType(type, flag);
        }

        public override IntPtr AsIntPtr()
        {
            long value;
            // A 4-byte platform reads 32 bits and sign-extends them to long before building the
            // IntPtr. Other platforms read all 64 bits.
            if (IntPtr.Size != 4)
            {
                value = AsInt64();
            }
            else
            {
                value = ReadInt32();
            }
            return new IntPtr(value);
        }

        public override byte AsByte()
        {
            return accessor.AsByte();
        }

        public override float ReadSingle()
        {
            return accessor.ReadSingle();
        }

        public override UIntPtr ReadNativeUInt()
        {
            ulong value;
            // Here the 32-bit path zero-extends instead, so an underlying value of -1 gives a
            // UIntPtr of 4294967295 on a 4-byte platform.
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

        public override short AsInt16()
        {
            return accessor.AsInt16();
        }

        public override sbyte AsSByte()
        {
            return accessor.AsSByte();
        }

        public override StackValue Clone()
        {
            return new EnumAccessor(enumValue);
        }

        public override Type GetTargetType()
        {
            return enumValue.GetType();
        }

        private static StackValue CreateFromEnum(Enum value)
        {
            // The underlying type of the enum decides the width. Types of 32 bits or fewer go into
            // Int32Value, and 64-bit types go into Int64Value.
            switch (value.GetTypeCode())
            {
                case TypeCode.Byte:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                    // Unsigned values are widened to uint and then reinterpreted as int. A UInt32
                    // enum member equal to 0xFFFFFFFF is therefore stored as -1, and byte or
                    // ushort values stay positive.
                    return new Int32Value((int)Convert.ToUInt32((object)value));
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.Int32:
                    return new Int32Value(Convert.ToInt32((object)value));
                case TypeCode.UInt64:
                    // The cast to long is unchecked, so a value above long.MaxValue becomes
                    // negative in the integer form. GetValue still returns the original enum.
                    return new Int64Value((long)Convert.ToUInt64((object)value));
                case TypeCode.Int64:
                    return new Int64Value(Convert.ToInt64((object)value));
            }
            // Any other type code, such as Char or Boolean, has no integer mapping here and
            // throws.
            throw new InvalidOperationException();
        }

        public override uint AsUInt32()
        {
            return accessor.AsUInt32();
        }

        public override int ReadInt32()
        {
            return accessor.ReadInt32();
        }

        public override void SetValue(object value)
        {
            // A null value is rejected before the cast. A non-enum value makes the cast on the
            // next line throw InvalidCastException.
            if (value == null)
            {
                throw new ArgumentException();
            }
            enumValue = (Enum)value;
            // The enum and its integer form are replaced together, so the numeric reads always
            // reflect the most recent SetValue.
            accessor = CreateFromEnum(enumValue);
        }

        public override StackValue Unwrap()
        {
            return accessor.Unwrap();
        }

        public override object GetValue()
        {
            return enumValue;
        }

        public override long AsInt64()
        {
            return accessor.AsInt64();
        }
    }

    /// <summary>
    /// Reads values of a given type through a native address.
    /// </summary>
    private sealed partial class PointerValue : AlwaysValidWrapper
    {
        /// <summary>
        /// This is kept only so that Clone can pass it on; the reads shown here pick their width
        /// from the method called, not from this type.
        /// </summary>
        private Type ObjectType;
        private IntPtr address;

        public override int ReadInt32()
        {
            // Each call reads unmanaged memory at the address right now, so a later change to that
            // memory shows up on the next read.
            return Marshal.ReadInt32(address);
        }

        public override byte AsByte()
        {
            return Marshal.ReadByte(address);
        }

        public override StackValue Clone()
        {
            return new PointerValue(address, ObjectType);
        }

        public override sbyte AsSByte()
        {
            // The raw byte is reinterpreted as signed, so 0xFF reads as -1.
            return (sbyte)Marshal.ReadByte(address);
        }
    }
}
