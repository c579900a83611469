/*
 * Nested wrappers that expose a field, array element, method, native-sized integer or enum through
 * the shared ValueBase members for conversion, raw get and set, and copying. Most of them forward
 * numeric conversions to an inner ValueBase. The pointer and enum wrappers keep both the original
 * value and an integer ValueBase derived from it, and their setters rebuild that integer view so
 * the two stay in step. ThreadSafeAccessor places full memory fences around reads and writes of
 * the wrapped value. Field and array-element accessors write struct instances back so that field
 * changes reach the storage they came from.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;

public partial class ConvertibleValues
{
    private sealed partial class ForwardingAccessor : AccessorBase
    {
        public override void SetFieldValue(FieldInfo field, object value)
        {
            target.SetFieldValue(field, value);
        }

        public override Type ToType()
        {
            return target.ToType();
        }

        public override bool ToBoolean()
        {
            // Reports whether a target is attached. It does not forward to the target's own
            // boolean conversion.
            return target != null;
        }

        public override void SetRawValue(object value)
        {
            target.SetRawValue(value);
        }

        public ForwardingAccessor(ValueBase target)
        {
            this.target = target;
        }
    }

    /// <summary>
    /// Adds a full fence after each forwarded read and before each forwarded write. This keeps
    /// memory operations on either side from being reordered across the access to the wrapped
    /// value.
    /// </summary>
    private sealed class ThreadSafeAccessor : EmptyValue
    {
        private ValueBase target;

        public override bool ToBoolean()
        {
            bool result = target.ToBoolean();
            // The fence comes after the read, so later loads and stores by this thread cannot move
            // ahead of it.
            Thread.MemoryBarrier();
            return result;
        }

        public override float ToSingle()
        {
            float result = target.ToSingle();
            Thread.MemoryBarrier();
            return result;
        }

        public override byte ToByte()
        {
            byte result = target.ToByte();
            Thread.MemoryBarrier();
            return result;
        }

        public override short ToInt16()
        {
            short result = target.ToInt16();
            Thread.MemoryBarrier();
            return result;
        }

        public override uint ToUInt32()
        {
            uint result = target.ToUInt32();
            Thread.MemoryBarrier();
            return result;
        }

        /// <summary>
        /// Returns itself rather than the target's empty form, so callers asking for the empty view
        /// keep the fenced wrapper.
        /// </summary>
        public override EmptyValue ToEmpty()
        {
            return this;
        }

        public override object GetRawValue()
        {
            object result = target.GetRawValue();
            Thread.MemoryBarrier();
            return result;
        }

        /// <summary>
        /// Type metadata queries (type code, type, emptiness) are forwarded without a fence.
        /// </summary>
        public override TypeCode GetTypeCode()
        {
            return target.GetTypeCode();
        }

        public override ulong ToUInt64()
        {
            ulong result = target.ToUInt64();
            Thread.MemoryBarrier();
            return result;
        }

        public override void SetFieldValue(FieldInfo field, object value)
        {
            // The fence comes before the write, so earlier loads and stores cannot be moved after
            // it.
            Thread.MemoryBarrier();
            target.SetFieldValue(field, value);
        }

        public override Type ToType()
        {
            return target.ToType();
        }

        public override sbyte ToSByte()
        {
            sbyte result = target.ToSByte();
            Thread.MemoryBarrier();
            return result;
        }

        public override int ToInt322()
        {
            int result = target.ToInt322();
            Thread.MemoryBarrier();
            return result;
        }

        public override ValueBase Copy()
        {
            // Copying is refused with InvalidOperationException. Anything that copies values must
            // not be handed this wrapper.
            throw new InvalidOperationException();
        }

        public override double ToDouble()
        {
            double result = target.ToDouble();
            Thread.MemoryBarrier();
            return result;
        }

        public override bool IsEmpty()
        {
            return target.IsEmpty();
        }

        public override long ToInt642()
        {
            long result = target.ToInt642();
            Thread.MemoryBarrier();
            return result;
        }

        public override void SetRawValue(object value)
        {
            Thread.MemoryBarrier();
            target.SetRawValue(value);
        }

        public override ushort ToUInt16()
        {
            ushort result = target.ToUInt16();
            Thread.MemoryBarrier();
            return result;
        }

        public ThreadSafeAccessor(ValueBase target)
        {
            this.target = target;
        }
    }

    private sealed partial class PairAccessor : AccessorBase
    {
        /// <summary>
        /// Receives a mirror of every value written to primary. All reads come from primary only.
        /// </summary>
        private ValueBase secondary;
        private ValueBase primary;

        public override object GetRawValue()
        {
            return primary.GetRawValue();
        }

        public override Type ToType()
        {
            return primary.ToType();
        }

        public override bool ToBoolean()
        {
            // True whenever primary is set, regardless of the value it holds.
            return primary != null;
        }

        public override void SetRawValue(object value)
        {
            // Primary is written first, and secondary then gets primary's stored raw value.
            // Secondary therefore sees whatever conversion primary applied to the value, not the
            // original argument.
            primary.SetRawValue(value);
            secondary.SetRawValue(primary.GetRawValue());
        }

        public override ValueBase Copy()
        {
            // The copy shares the same primary and secondary objects, so writes through either
            // pair reach the same targets.
            return new PairAccessor(primary, secondary);
        }
    }

    private sealed partial class FieldAccessor : AccessorBase
    {
        private ValueBase target;

        private FieldInfo field;

        public override object GetRawValue()
        {
            object instance;
            // When the container is a pointer to a struct, the struct is read out of native memory
            // at that address. Reading the field from a boxed managed copy is then possible;
            // otherwise the container's raw object is used directly.
            if (target.ToType().IsPointer && field.DeclaringType.IsValueType)
            {
                // PtrToStructure produces a managed copy, so the field value reflects memory at
                // the moment of this call.
                instance = Marshal.PtrToStructure(target.ToIntPtr(), field.DeclaringType);
            }
            else
            {
                instance = target.GetRawValue();
            }

            return field.GetValue(instance);
        }

        public override Type ToType()
        {
            return field.FieldType;
        }

        public override ValueBase Copy()
        {
            // The copy refers to the same field and the same container object.
            return new FieldAccessor(field, target);
        }

        public override void SetRawValue(object value)
        {
            // The write is delegated to the container, which decides how to store it. For example,
            // an array element writes a modified struct back into its slot.
            target.SetFieldValue(field, value);
        }
    }

    private sealed class ArrayElementAccessor : AccessorBase
    {
        private int index;
        private Array array;

        public override ValueBase Copy()
        {
            return new ArrayElementAccessor(array, index);
        }

        public override void SetRawValue(object value)
        {
            // Array.SetValue rejects narrowing primitive conversions. The value is therefore
            // converted to the element type first. For example, a boxed int 65 stored into a
            // char[] becomes 'A', and a boxed int 300 stored into a byte[] makes Convert.ToByte
            // throw OverflowException. Float, double, bool and reference element types receive the
            // value unchanged.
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

        public override void SetFieldValue(FieldInfo field, object value)
        {
            // For a struct element, GetValue returns a boxed copy. SetValue changes that box, not
            // the array slot.
            object instance = GetRawValue();
            field.SetValue(instance, value);
            // Only struct elements need the box written back, through the same conversion path.
            // Class instances were changed in place by the SetValue call above.
            if (instance is ValueType)
            {
                SetRawValue(instance);
            }
        }

        public override Type ToType()
        {
            return array.GetType().GetElementType();
        }

        public override object GetRawValue()
        {
            return array.GetValue(index);
        }

        public ArrayElementAccessor(Array array, int index)
        {
            this.array = array;
            this.index = index;
        }
    }

    /// <summary>
    /// Holds a MethodBase as its value. The raw value and the type both describe the method object
    /// itself.
    /// </summary>
    private sealed class MethodAccessor : EmptyValue
    {
        private MethodBase method;

        public override object GetRawValue()
        {
            return method;
        }

        public override bool ToBoolean()
        {
            return method != null;
        }

        public override void SetRawValue(object value)
        {
            // The cast throws InvalidCastException for anything that is not a MethodBase.
            method = (MethodBase) value;
        }

        public override Type ToType()
        {
            return typeof(MethodBase);
        }

        public override IntPtr ToIntPtr()
        {
            // The native entry point comes from the method's runtime handle.
            RuntimeMethodHandle methodHandle = method.MethodHandle;
            return methodHandle.GetFunctionPointer();
        }

        public override ValueBase Copy()
        {
            return new MethodAccessor(method);
        }

        public MethodAccessor(MethodBase method)
        {
            this.method = method;
        }
    }

    private sealed partial class IntPtrArgument : EmptyValue
    {
        /// <summary>
        /// An integer view of address: Int32Value on 32-bit processes, Int64Value on 64-bit. All
        /// numeric conversions read from it.
        /// </summary>
        private ValueBase target;
        private IntPtr address;

        public override float ToSingle()
        {
            return target.ToSingle();
        }

        /// <summary>
        /// The raw value, the IntPtr form and the pointer form come from the stored address, not
        /// from the integer view.
        /// </summary>
        public override object GetRawValue()
        {
            return address;
        }

        public override IntPtr ToIntPtr()
        {
            return address;
        }

        public override TypeCode GetTypeCode()
        {
            return target.GetTypeCode();
        }

        public override uint ToUInt32()
        {
            return target.ToUInt32();
        }

        public override byte ToByte()
        {
            return target.ToByte();
        }

        public override ushort ToUInt16()
        {
            return target.ToUInt16();
        }

        public override unsafe void* ToPointer2()
        {
            return address.ToPointer();
        }

        public override object ConvertTo(Type type, bool flag)
        {
            return target.ConvertTo(type, flag);
        }

        public override ulong ToUInt64()
        {
            return target.ToUInt64();
        }

        public override UIntPtr ToUIntPtr()
        {
            return target.ToUIntPtr();
        }

        public override long ToInt642()
        {
            return target.ToInt642();
        }

        public override void SetRawValue(object value)
        {
            // Unboxes to IntPtr (a value of any other type throws InvalidCastException). It then
            // rebuilds the integer view, so conversions follow the new address.
            address = (IntPtr) value;
            target = CreateFromIntPtr(address);
        }

        public override sbyte ToSByte()
        {
            return target.ToSByte();
        }

        public override Type ToType()
        {
            return typeof(IntPtr);
        }

        public override short ToInt16()
        {
            return target.ToInt16();
        }

        public override bool ToBoolean()
        {
            // Nonzero addresses are true.
            return address != IntPtr.Zero;
        }

        public override double ToDouble()
        {
            return target.ToDouble();
        }

        public override int ToInt322()
        {
            return target.ToInt322();
        }

        public override ValueBase Copy()
        {
            return new IntPtrArgument(address);
        }

        private static ValueBase CreateFromIntPtr(IntPtr holder)
        {
            // The process word size selects the width. On a 32-bit process an address of 0x10
            // becomes Int32Value(16).
            if (IntPtr.Size == 4)
            {
                return new Int32Value(holder.ToInt32());
            }

            return new Int64Value(holder.ToInt64());
        }
    }

    private sealed class NativeUIntAccessor : EmptyValue
    {
        /// <summary>
        /// A signed integer view of address, built in the constructor and rebuilt on every set.
        /// </summary>
        private ValueBase target;
        private UIntPtr address;

        public override ValueBase Copy()
        {
            return new NativeUIntAccessor(address);
        }

        public override long ToInt642()
        {
            return target.ToInt642();
        }

        public override ushort ToUInt16()
        {
            return target.ToUInt16();
        }

        public override Type ToType()
        {
            return typeof(UIntPtr);
        }

        public override byte ToByte()
        {
            return target.ToByte();
        }

        public override double ToDouble()
        {
            return target.ToDouble();
        }

        public override object GetRawValue()
        {
            return address;
        }

        public override float ToSingle()
        {
            return target.ToSingle();
        }

        public override int ToInt322()
        {
            return target.ToInt322();
        }

        public override sbyte ToSByte()
        {
            return target.ToSByte();
        }

        public override short ToInt16()
        {
            return target.ToInt16();
        }

        public override unsafe void* ToPointer2()
        {
            return address.ToPointer();
        }

        public override uint ToUInt32()
        {
            return target.ToUInt32();
        }

        public override void SetRawValue(object value)
        {
            address = (UIntPtr) value;
            target = CreateFromUIntPtr(address);
        }

        public override IntPtr ToIntPtr()
        {
            // The signed form passes through the integer view, while ToUIntPtr returns the stored
            // address unchanged.
            return target.ToIntPtr();
        }

        public override UIntPtr ToUIntPtr()
        {
            return address;
        }

        public override TypeCode GetTypeCode()
        {
            return target.GetTypeCode();
        }

        public override object ConvertTo(Type type, bool flag)
        {
            return target.ConvertTo(type, flag);
        }

        public override bool ToBoolean()
        {
            return address != UIntPtr.Zero;
        }

        public override ulong ToUInt64()
        {
            return target.ToUInt64();
        }

        /// <summary>
        /// The unsigned value is reinterpreted as signed at the process word size. On a 32-bit
        /// process, 0xFFFFFFFF becomes Int32Value(-1). On 64-bit, values above long.MaxValue become
        /// negative.
        /// </summary>
        private static ValueBase CreateFromUIntPtr(UIntPtr holder)
        {
            if (IntPtr.Size == 4)
            {
                return new Int32Value((int) holder.ToUInt32());
            }

            return new Int64Value((long) holder.ToUInt64());
        }

        public NativeUIntAccessor(UIntPtr address)
        {
            this.address = address;
            // The view is built at construction so that conversions work before any SetRawValue
            // call.
            target = CreateFromUIntPtr(this.address);
        }
    }

    private sealed partial class EnumAccessor : EmptyValue
    {
        /// <summary>
        /// Signed integer form of enumValue. Numeric conversions and ConvertTo go through it, while
        /// the raw value and the type keep the enum itself.
        /// </summary>
        private ValueBase inner;
        private Enum enumValue;

        public override float ToSingle()
        {
            return inner.ToSingle();
        }

        public override Type ToType()
        {
            return enumValue.GetType();
        }

        public override ulong ToUInt64()
        {
            return inner.ToUInt64();
        }

        public override sbyte ToSByte()
        {
            return inner.ToSByte();
        }

        public override IntPtr ToIntPtr()
        {
            long value;
            // The width matches the process word size, and both calls read the integer view.
            if (IntPtr.Size == 4)
            {
                value = ToInt322();
            }
            else
            {
                value = ToInt642();
            }

            return new IntPtr(value);
        }

        private static ValueBase CreateFromEnum(Enum holder)
        {
            // The enum's type code is that of its underlying integer type. Types up to 32 bits get
            // an Int32Value, and 64-bit types get an Int64Value.
            switch (holder.GetTypeCode())
            {
                case TypeCode.Byte:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                    // Unsigned values are read as uint and reinterpreted as int. A uint-based
                    // value of 4000000000 becomes Int32Value(-294967296).
                    return new Int32Value((int) Convert.ToUInt32((object) holder));
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.Int32:
                    return new Int32Value(Convert.ToInt32((object) holder));
                case TypeCode.UInt64:
                    return new Int64Value((long) Convert.ToUInt64((object) holder));
                case TypeCode.Int64:
                    return new Int64Value(Convert.ToInt64((object) holder));
            }

            // Only the eight integer type codes listed above are accepted; any other code throws.
            throw new InvalidOperationException();
        }

        public override object ConvertTo(Type type, bool flag)
        {
            return inner.ConvertTo(type, flag);
        }

        public override ushort ToUInt16()
        {
            return inner.ToUInt16();
        }

        public override double ToDouble()
        {
            return inner.ToDouble();
        }

        public override object GetRawValue()
        {
            return enumValue;
        }

        public override int ToInt322()
        {
            return inner.ToInt322();
        }

        public override ValueBase Unwrap()
        {
            // Unwrapping drops the enum type and yields whatever the integer view unwraps to.
            return inner.Unwrap();
        }
    }
}
